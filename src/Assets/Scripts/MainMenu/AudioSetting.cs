/*
 * Audio settings screen. On open, each sound's toggle button is shown as selected when that sound
 * is off. The toggle methods flip the settings in SoundManager, and GoBack stores both flags in
 * PlayerPrefs before leaving; Confirm leaves without saving.
 */
using UnityEngine;

public class AudioSetting : MonoBehaviour
{
	#region Field
	public Camera cameraMain;				// The Main Camera
	public Camera cameraUI;					// 	UI camera
	public ButtonEvent backgroundMusicButton;
	public ButtonEvent soundEffectsButton;
	#endregion Field
	#region Unity Methods
	// Use this for initialization
	public void Start ()
	{
		// Change the Orthographic Size of the UI Camera
		cameraUI.orthographicSize = Screen.height * 0.5f;
		
		// Turn off cameras at the start
		TurnOffCameras();
	}
	#endregion Method
	#region Public Methods
	public void TurnOnCameras ()
	{
		// Change the current UI Camera to this scene's UI Camera
		SceneController.Instance.cameraUI = cameraUI;
		
		cameraMain.gameObject.SetActive(true);
		cameraUI.gameObject.SetActive(true);
		
		// Button state is the inverse of the setting: music on leaves the button deselected, and
		// music off selects it.
		if( SoundManager.GetInstance().GetIsBackgroundMusicOn())
			backgroundMusicButton.DeselectButton();
		else
			backgroundMusicButton.SelectButton();
		
		if( SoundManager.GetInstance().GetIsSoundEffectsOn())
			soundEffectsButton.DeselectButton();
		else
			soundEffectsButton.SelectButton();
	}
	
	public void TurnOffCameras ()
	{
		cameraMain.gameObject.SetActive(false);
		cameraUI.gameObject.SetActive(false);
	}
	
	public void Confirm ()
	{
		SceneController.Instance.GoBackToPreviousScene();
	}

	public void GoBack ()
	{
		SaveChanges();
		SceneController.Instance.GoBackToPreviousScene();
	}
	
	public void ToggleBackgroundMusic()
	{
		SoundManager.GetInstance().ToggleBackgroundMusic();
	}
	
	public void ToggleSoundEffects()
	{
		SoundManager.GetInstance().ToggleSoundEffects();
	}
	#endregion Public Methods

	#region Private Method
	/// <summary>
	/// Writes 1 for on and 0 for off under the BackgroundMusic and SoundEffect keys, reading the
	/// current SoundManager state rather than the buttons.
	/// </summary>
	public void SaveChanges()
	{
		if( SoundManager.GetInstance().GetIsBackgroundMusicOn())
			PlayerPrefs.SetInt("BackgroundMusic",1);
		else
			PlayerPrefs.SetInt("BackgroundMusic",0);
		
		if( SoundManager.GetInstance().GetIsSoundEffectsOn())
			PlayerPrefs.SetInt("SoundEffect",1);			
		else
			PlayerPrefs.SetInt("SoundEffect",0);
	}
	#endregion Private Method
}
