/*
 * Shows and hides a country-selection screen's three cameras. Start hides them, TurnOnCameras
 * shows them, hands the UI camera to SceneController and fills the scroll list, and Confirm and
 * GoBack both return to the previous scene.
 */
using UnityEngine;

public class CountrySelection : MonoBehaviour 
{
	public Camera cameraMain;
	public Camera cameraUI;
	public Camera cameraCountry;
	
	public ScrollSystem ScrollSystemRef;
	
	public void Start()
	{
		// Half the screen height makes one world unit match one pixel, so a 1080-pixel-high screen
		// gives size 540.
		cameraUI.orthographicSize = Screen.height * 0.5f;
	
		TurnOffCameras();
	}

	public void TurnOnCameras()
	{
		SceneController.Instance.cameraUI = cameraUI;
		
		cameraMain.gameObject.SetActive(true);
		cameraUI.gameObject.SetActive(true);
		cameraCountry.gameObject.SetActive(true);
		
		ScrollSystemRef.Initiate("CountryList");
	}
	
	public void TurnOffCameras()
	{
		cameraMain.gameObject.SetActive(false);
		cameraUI.gameObject.SetActive(false);
		cameraCountry.gameObject.SetActive(false);
	}

	
	public void Confirm()
	{
		SceneController.Instance.GoBackToPreviousScene();
	}
	
	public void GoBack()
	{
		SceneController.Instance.GoBackToPreviousScene();
	}
}
