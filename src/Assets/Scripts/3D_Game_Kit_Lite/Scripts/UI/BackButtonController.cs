using UnityEngine;

public class BackButtonController : MonoBehaviour 
{
	public GameObject targetObject;							// The object that you wish to reset
	public string backFunctionName;							// The function that will be run when Back button is pressed
	
	/// <summary>
	/// Calls the method named by backFunctionName on each script of targetObject that defines it,
	/// so that name must match a method there.
	/// </summary>
	public void TriggerBackFunction ()
	{
		targetObject.SendMessage(backFunctionName);
	}
}
