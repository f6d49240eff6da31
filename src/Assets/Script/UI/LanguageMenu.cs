/*
 * Language picker screen: it shows or hides its two cameras, applies any language saved in
 * PlayerPrefs to TranslateManager, and then runs the caller's callback or returns to the previous
 * scene. Initialize must follow TurnOnCameras, because TurnOnCameras clears the callback.
 */
using UnityEngine;
using System;

public class LanguageMenu : MonoBehaviour
{
	public Camera cameraMain;
	
	public Camera cameraUI;
	
	public GameObject backButton;

	public Action OnSelectCallback;

	public void Start ()
	{

		TurnOffCameras ();

	}
	
	public void TurnOnCameras ()
	{
		
		SceneController.Instance.cameraUI = cameraUI;
		
		if (cameraMain != null)
		{
			cameraMain.gameObject.SetActive (true);
		}
		if (cameraUI != null)
		{
			cameraUI.gameObject.SetActive (true);
		}
		
		OnSelectCallback = null;

	}
	
	public void TurnOffCameras ()
	{
		
		if (cameraUI != null)
		{
			// Half the screen height as orthographic size gives one world unit per pixel; for
			// example, 1080 px becomes 540.
			cameraUI.orthographicSize = Screen.height * 0.5f;
			cameraUI.gameObject.SetActive (false);
		}
		if (cameraMain != null)
		{
			cameraMain.gameObject.SetActive (false);
		}
		
	}

	public void Initialize (Action _callback)
	{

		OnSelectCallback = _callback;

		if (SceneController.Instance.getCurrentSceneMode () == SceneController.GameMode.SETTING)
		{
			backButton.SetActive (true);
		}
		else
		{
			backButton.SetActive (false);	
		}

		// If a language is already saved, this applies it and fires the callback or goes back
		// right away.
		CheckSelectedLanguage ();

	}

	
	public void GoBack()
	{
		SceneController.Instance.GoBackToPreviousScene();
	}

	public void CheckSelectedLanguage ()
	{

		Debug.Log ("language = " + PlayerPrefs.HasKey ("language"));
		if (PlayerPrefs.HasKey ("language"))
		{
			string language = PlayerPrefs.GetString ("language");
			SetSelectLanguage (language);
		}

	}

	public void SetSelectLanguage (string language)
	{

		switch (language)
		{

			case "english":
				TranslateManager.Instance.translate = TranslateManager.Language.English;
				break;
			case "chinese":
				TranslateManager.Instance.translate = TranslateManager.Language.Chinese;
				break;
			// Unknown values fall back to English and are stored as "english".
			default:
				TranslateManager.Instance.translate = TranslateManager.Language.English;
				language = "english";
				break;

		}

		PlayerPrefs.SetString ("language", language);

		if (OnSelectCallback != null)
		{
			OnSelectCallback ();
		}
		else
		{
			GoBack ();
		}

	}
	
}
