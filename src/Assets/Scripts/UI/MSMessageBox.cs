/*
 * Shows a text message, passes its font to the translation manager's bitmap-font change, and shows
 * at most one button; closing destroys the box's game object.
 */
using UnityEngine;

public class MSMessageBox : MonoBehaviour
{
	public enum MessageTypes
	{
		NONE,
		CONFIRM,
		CANCEL
    };
	
	public exSpriteFont messageFont;
	public GameObject confirmButtonRef;
	public GameObject cancelButtonRef;
	
	public void SetMessage(string message, MSMessageBox.MessageTypes messageType = MessageTypes.NONE)
	{
		messageFont.text = message;
		TranslateManager.Instance.ChangeBitMapFont(messageFont);
		
		// Both buttons are hidden first so a repeated call never keeps a button from an earlier
		// type; NONE leaves neither shown.
		confirmButtonRef.SetActive(false);		
		cancelButtonRef.SetActive(false);
	
		switch(messageType)
		{
			case MessageTypes.CONFIRM :
				confirmButtonRef.SetActive(true);
			break;
			case MessageTypes.CANCEL :
				cancelButtonRef.SetActive(true);
			break;
		}	
	}
	
	public void CloseMessage()
	{
		Destroy(gameObject);
	}			
}
