/*
 * Lets the player choose the game speed. The choice is kept in DataManager while the screen is
 * open and stored in PlayerPrefs on the way out. TurnOnCameras shows the cameras and highlights
 * the button that matches the current DataManager speed. Each speed handler sets the new value in
 * DataManager and deselects the other two buttons. Confirm and GoBack both call SaveChanges before
 * returning to the previous scene, so leaving either way keeps the selection.
 */
using UnityEngine;

public class GameSetting : MonoBehaviour {

    public Camera cameraMain;
    public Camera cameraUI;

    public ButtonEvent buttonSpeedSlow;
    public ButtonEvent buttonSpeedMedium;
    public ButtonEvent buttonSpeedFast;

    // Use this for initialization
    public void Start()
    {
        this.cameraUI.orthographicSize = Screen.height * 0.5f;
        TurnOffCameras();
    }

    public void TurnOnCameras()
    {
        SceneController.Instance.cameraUI = this.cameraUI;

        this.cameraMain.gameObject.SetActive(true);
        this.cameraUI.gameObject.SetActive(true);

        // Highlights the saved speed when the screen opens; if the value matches none of the three
        // cases, no button is selected.
        switch (DataManager.Instance.GetSelectedGameSettingSpeedType())
        {
            case DataManager.GameSettingSpeedType.SLOW:
                buttonSpeedSlow.SelectButton();
                break;

            case DataManager.GameSettingSpeedType.MEDIUM:
                buttonSpeedMedium.SelectButton();
                break;

            case DataManager.GameSettingSpeedType.FAST:
                buttonSpeedFast.SelectButton();
                break;
        }
    }

    public void TurnOffCameras()
    {
        this.cameraMain.gameObject.SetActive(false);
        this.cameraUI.gameObject.SetActive(false);
    }

    public void Confirm()
    {
        SaveChanges();

        SceneController.Instance.GoBackToPreviousScene();
    }

    public void GoBack()
    {
        SaveChanges();

        SceneController.Instance.GoBackToPreviousScene();
    }

    /// <summary>
    /// Deselects only the other two buttons; the pressed button is expected to show its own
    /// selected state.
    /// </summary>
    public void SelectSpeed_Slow()
    {
        DataManager.Instance.SetSelectedGameSettingSpeedType(DataManager.GameSettingSpeedType.SLOW);

        buttonSpeedMedium.DeselectButton();
        buttonSpeedFast.DeselectButton();
    }

    public void SelectSpeed_Medium()
    {
        DataManager.Instance.SetSelectedGameSettingSpeedType(DataManager.GameSettingSpeedType.MEDIUM);

        buttonSpeedSlow.DeselectButton();
        buttonSpeedFast.DeselectButton();
    }

    public void SelectSpeed_Fast()
    {
        DataManager.Instance.SetSelectedGameSettingSpeedType(DataManager.GameSettingSpeedType.FAST);

        buttonSpeedSlow.DeselectButton();
        buttonSpeedMedium.DeselectButton();
    }

    /// <summary>
    /// Writes under the "GameSpeed" key with SLOW = 0, FAST = 1 and MEDIUM = 2, which is not the
    /// order of the buttons, so any code reading the key must use this same mapping.
    /// </summary>
    public void SaveChanges()
    {
        switch (DataManager.Instance.GetSelectedGameSettingSpeedType())
        {
            case DataManager.GameSettingSpeedType.SLOW:
                PlayerPrefs.SetInt("GameSpeed", 0);
            	break;

            case DataManager.GameSettingSpeedType.FAST:
                PlayerPrefs.SetInt("GameSpeed", 1);

                break;
            case DataManager.GameSettingSpeedType.MEDIUM:
                PlayerPrefs.SetInt("GameSpeed", 2);
                break;
        }
    }
}
