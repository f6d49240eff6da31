/*
 * Hides itself at Start and offers a yes/no save choice: yes asks PlayerTagsController to save,
 * and no opens either the sync menu or the training pop-up, depending on a flag that callers set
 * through SetNeedToShowMenu before the player answers. Either answer then hides the menu.
 */
using UnityEngine;

public class SaveMenu : MonoBehaviour {

	public PlayerTagsController controllerRef;
	public SyncMenu	syncMenuRef;
	
	public	exSpriteFont messageTextFont;
	
	private bool needToShowMenu;
	
	// Use this for initialization
	void Start ()
	{
		this.TurnOff ();
	}
	
	/*--------------------------------------------------------------------------------------------*/
	
	public void TurnOff()
	{
		this.gameObject.SetActive(false);
	}
	
	/*--------------------------------------------------------------------------------------------*/
	
	/*--- Save Menu Events ---*/
	
	public void ClickOnYesButton()
	{
		controllerRef.ClickSaveButton();
		this.TurnOff ();
	}
	
	public void ClickOnNoButton()
	{
		// The flag starts false, so without a SetNeedToShowMenu call, No shows the training
		// pop-up.
		if (needToShowMenu)
		{
			syncMenuRef.TurnOn();
		}
		else
		{
			controllerRef.ShowTrainingPopUp();
		}
		
		this.TurnOff ();
	}
	
	/*--------------------------------------------------------------------------------------------*/
	
	public void SetMessageText(string messageText)
	{
		messageTextFont.text = messageText;
		messageTextFont.Commit();
	}
	
	public void SetNeedToShowMenu(bool needToShowMenu)
	{
		this.needToShowMenu = needToShowMenu;
	}
}
