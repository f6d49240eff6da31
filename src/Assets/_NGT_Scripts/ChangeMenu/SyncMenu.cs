/*
 * Shows a sync panel that compares the local save slot with the copy on the server. TurnOn fills
 * both titles and stamps the save side with the current local date and time. It then asks the
 * server for the logged-in user's last_update_time, and OnGetDataComplete writes the reply to the
 * load side. The save and load buttons open their menus with different prompt and flag settings,
 * translate them and then hide this panel.
 */
using UnityEngine;
using System;
using Galretix.Framework.Network;
using System.Collections.Generic;

public class SyncMenu : MonoBehaviour 
{
	#region Variables
	public PlayerTagsController controllerRef;
	
	public GameObject loadMenuRef;
	public GameObject saveMenuRef;

	public exSpriteFont loadFileTitleRef;
	public exSpriteFont loadFileDateRef;
	public exSpriteFont loadFileTimeRef;
	
	public exSpriteFont saveFileTitleRef;
	public exSpriteFont saveFileDateRef;
	public exSpriteFont saveFileTimeRef;
	#endregion
	
	#region Virtual Function
	#endregion
	
	#region Custom Function
	public void TurnOn()
	{
		gameObject.SetActive(true);
		
		loadFileTitleRef.text = "JS Legend";
		saveFileTitleRef.text = "JS Legend";
		
		// Save labels show the device's current local time, while the load labels wait for the
		// server reply.
		DateTime timeStamp = DateTime.Now;
		saveFileDateRef.text = timeStamp.ToString("dd/MM/yyyy");
		saveFileTimeRef.text = timeStamp.ToString ("HH:mm:ss");
		
		JumpSmashServerManager.DoGetData(JumpSmashServerManager.Instance.GetLoggedInUsername(), "last_update_time", OnGetDataComplete);		
		// Runs after the titles are set so that they are included in the translation.
		TranslateManager.Instance.TranslateTextInObject(gameObject);
	}
	
	public void TurnOff()
	{
		gameObject.SetActive(false);
	}
	
	public void ClickOnSaveButton()
	{
		saveMenuRef.SetActive(true);
		
		SaveMenu saveMenu = saveMenuRef.GetComponent<SaveMenu>();
		if (saveMenu != null) 
		{
			// Text is set before TranslateTextInObject below so the prompt gets translated;
			// ClickOnSaveButton2 differs only in its prompt and in passing false to
			// SetNeedToShowMenu.
			saveMenu.SetMessageText("Overwrite the previous progress?");
			saveMenu.SetNeedToShowMenu(true);
		}
		
		TranslateManager.Instance.TranslateTextInObject(saveMenuRef);
		TurnOff();
	}
	
	public void ClickOnSaveButton2()
	{
		saveMenuRef.SetActive(true);
		
		SaveMenu saveMenu = saveMenuRef.GetComponent<SaveMenu>();
		if (saveMenu != null) 
		{
			saveMenu.SetMessageText("Save the current progress?");
			saveMenu.SetNeedToShowMenu(false);
		}

		TranslateManager.Instance.TranslateTextInObject(saveMenuRef);
		TurnOff();
	}
	
	public void ClickOnLoadButton()
	{
		loadMenuRef.SetActive(true);
		
		LoadMenu loadMenu = loadMenuRef.GetComponent<LoadMenu>();
		if (loadMenu != null)
		{
			// ClickOnLoadButton2 is the same except that it passes false here.
			loadMenu.SetNeedToShowMenu(true);
		}
		
		TranslateManager.Instance.TranslateTextInObject(loadMenuRef);
		TurnOff();
	}
	
	public void ClickOnLoadButton2()
	{
		loadMenuRef.SetActive(true);
		
		LoadMenu loadMenu = loadMenuRef.GetComponent<LoadMenu>();
		if (loadMenu != null)
		{
			loadMenu.SetNeedToShowMenu(false);
		}
		
		TranslateManager.Instance.TranslateTextInObject(loadMenuRef);
		TurnOff();
	}
	
	public void ClickOnCloseButton()
	{
		// Closing shows the training pop-up through the tags controller before hiding this panel.
		ShowTrainingPopUp();
		TurnOff();
	}
	
	private void OnGetDataComplete(ServerStatus resultStatus, string resultMessage, Dictionary<string, System.Object> resultData)
	{
		Debug.Log("Status = " + resultStatus.ToString());
		Debug.Log("Message = " + resultMessage);
		
		switch (resultStatus) 
		{
		case ServerStatus.SUCCESS:
			string lastTimeString = resultData["last_update_time"].ToString();
			Debug.Log("last time = " + lastTimeString);
			// An empty stored time means there is no server save, shown as dash placeholders.
			if (lastTimeString == string.Empty)
			{
				loadFileDateRef.text = "--/--/----";
				loadFileTimeRef.text = "--:--:--";
			}
			else
			{

				// Cuts off the trailing UTC offset: everything from the last '+' is dropped, or
				// from the last '-' when there is no '+', as with a negative offset; the date's
				// own hyphens come earlier, so they are not picked while an offset is present.
				int timeZoneIndex = lastTimeString.LastIndexOf('+');
				if (timeZoneIndex == -1)
				{
					timeZoneIndex = lastTimeString.LastIndexOf('-');
				}
				lastTimeString = lastTimeString.Substring(0, timeZoneIndex);
				Debug.Log("last time (UTC) = " + lastTimeString);

				// With the offset gone, Parse gives an unspecified kind, which ToLocalTime treats
				// as UTC, so the shown time is in the device's zone.
				DateTime lastTimeFormatted = DateTime.Parse(lastTimeString);
				lastTimeFormatted = lastTimeFormatted.ToLocalTime();
				loadFileDateRef.text = lastTimeFormatted.ToString("dd/MM/yyyy");
				loadFileTimeRef.text = lastTimeFormatted.ToString("HH:mm:ss");
			}
			break;
		// On either failure status the load labels keep the text they already had.
		case ServerStatus.FAILED:
			break;
		case ServerStatus.FAILED_NETWORK:
			break;
		}
	}
	
	public void ShowTrainingPopUp()
	{
		controllerRef.ShowTrainingPopUp();
	}
	#endregion
}
