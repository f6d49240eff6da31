/*
 * Drives the settings screen. Start sizes the UI camera and hides both cameras, TurnOnCameras
 * shows them and registers the UI camera with SceneController, and the other methods hand
 * navigation to SceneController. A one-time label stays visible until the PlayerPrefs key
 * HasClickedButtonGame exists, and SelectGameSetting is what writes that key.
 */
using UnityEngine;

public class Setting : MonoBehaviour {
	public Camera cameraMain;
	public Camera cameraUI;
	// Use this for initialization
	
	public exSprite newLabelForButtonGame;
	
	public void Start () {
		// Half the screen height as orthographic size makes one world unit match one screen pixel
		// vertically.
		cameraUI.orthographicSize = Screen.height * 0.5F;
		TurnOffCameras();
	}
	
	public void TurnOnCameras(){
		SceneController.Instance.cameraUI = cameraUI;
		
		cameraMain.gameObject.SetActive(true);
		cameraUI.gameObject.SetActive(true);
		
		// Only for the single time
		if(newLabelForButtonGame != null){
			// If the user hasn't press this button
			if(!PlayerPrefs.HasKey("HasClickedButtonGame")){
				newLabelForButtonGame.gameObject.SetActive(true);
			}
			else {
				newLabelForButtonGame.gameObject.SetActive(false);
			}
		}
	}
	
	public void TurnOffCameras(){
		cameraMain.gameObject.SetActive(false);
		cameraUI.gameObject.SetActive(false);
	}
	
	public void SelectGameSetting(){
		
		// Only for the single time
		if(!PlayerPrefs.HasKey("HasClickedButtonGame")){
			PlayerPrefs.SetInt("HasClickedButtonGame", 1);
		}
		
		SceneController.Instance.SelectGameMode(SceneController.GameMode.GAME_SETTING);
	}
	
	public void SelectAudioSetting(){
		SceneController.Instance.SelectGameMode(SceneController.GameMode.AUDIO_SETTING);
	}
	
	public void SelectLanguageSetting(){
		SceneController.Instance.SelectGameMode(SceneController.GameMode.LANGUAGE_SETTING);
	}
	
	public void GoToCountrySelection(){
		SceneController.Instance.SelectGameMode(SceneController.GameMode.COUNTRY_SELECTION);
	}
	
	public void GoBack(){
		SceneController.Instance.GoBackToPreviousScene();	
	}
	
	public void BackButtonPressed(){
		// An open tutorial menu takes the back press, and only when none is shown does the scene
		// go back.
		if(SceneController.Instance.IsTutorialMenuShown()){
			SceneController.Instance.HideTutorialMenu();	
		}
		else {
			GoBack();
		}
	}
}
