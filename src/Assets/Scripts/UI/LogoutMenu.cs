/*
 * Starts hidden; a logout click has the controller save before logging out, then hides the panel
 * again.
 */
using UnityEngine;

public class LogoutMenu : MonoBehaviour 
{
	
	public PlayerTagsController controllerRef;

	void Start () 
	{
		TurnOff();
	}
	
	public void TurnOff()
	{
		gameObject.SetActive(false);
	}
	
	public void ClickOnLogoutButton()
	{
		controllerRef.ProceedSavingBeforeLogOut();
		TurnOff();			
	}		
}
