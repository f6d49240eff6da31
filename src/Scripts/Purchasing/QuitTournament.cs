/*
 * Shows or hides a quit-tournament panel, which starts hidden; cancelling hides it again and
 * confirming hands control to SceneController to return to the main menu.
 */
using UnityEngine;

public class QuitTournament : MonoBehaviour {

	/*--------------------------------------------------------------------------------------------
	 * 
	 * Quit Tournament Menu
	 * 
	 * ------------------------------------------------------------------------------------------*/
	
	public GameObject	quitMenu;
	
	// Use this for initialization
	void Start ()
	{
		ShowFrame (false);
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	/*--- Methods ---*/
	
	public void ShowFrame(bool show)
	{
		quitMenu.SetActive (show);
		
		// Runs on every call, including when hiding, so the panel's text is translated each time
		// it is toggled.
		TranslateManager.Instance.TranslateTextInObject(quitMenu);
	}
	
	/*--- Events ---*/
	
	public void OnQuitSelectCancel()
	{
		ShowFrame (false);
	}
	
	/*--------------------------------------------------------------------------------------------*/
	
	public void OnQuitSelectConfirm()
	{
		SceneController.Instance.QuitToMainMenu ();
	}

}
