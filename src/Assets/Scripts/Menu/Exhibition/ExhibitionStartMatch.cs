/*
 * Runs the screen shown just before a match starts in exhibition or tournament mode. Start hides
 * its three cameras. TurnOnCameras shows them again and hands the UI camera to SceneController. It
 * also initialises the child SelectionResult and the popup menu, and writes a translated line that
 * sums up the mode, winning score and venue. Confirm and GoBack send the player to a scene chosen
 * by platform type, and Confirm also logs analytics events. GoBack first gives an open power-up
 * frame the chance to handle the back press.
 */
using UnityEngine;

public class ExhibitionStartMatch : MonoBehaviour {

    public Camera cameraMain;
    public Camera cameraUI;
    public Camera cameraUI2;

    public GameObject exhibitionTitleRef;
    public GameObject tournamentTitleRef;

    public exSpriteFont settingDescription;

    public ButtonEvent backButtonRef;

    // Use this for initialization
    public void Start()
    {
        // An orthographic size of half the screen height makes one world unit equal one pixel,
        // e.g. a 1080-pixel screen gives 540.
        this.cameraUI.orthographicSize = Screen.height * 0.5f;
        TurnOffCameras();
    }

    public void TurnOnCameras()
    {
        SceneController.Instance.cameraUI = this.cameraUI;

        this.cameraMain.gameObject.SetActive(true);
        this.cameraUI.gameObject.SetActive(true);
        this.cameraUI2.gameObject.SetActive(true);

        SelectionResult selectionResultScript = this.GetComponentInChildren<SelectionResult>();

        if (selectionResultScript != null)
        {
            selectionResultScript.Initialize();
        }

        JsPlusPopUpMenu popupMenuScript = this.GetComponent<JsPlusPopUpMenu>();

        if (popupMenuScript != null)
        {
            popupMenuScript.Initialize();
        }

        // Stays empty for any game mode other than the two cases below, so the summary then starts
        // with a translated empty string.
        string gameModeName = string.Empty;

        switch (DataManager.Instance.GetCurrentGameMode())
        {
            case DataManager.GameMode.EXHIBITION:
                // On the KLSG platform an exhibition is shown as a tournament, and the back button
                // is hidden and stops reacting to clicks.
                if (SetupManager.Instance.selectedPlatformType == SetupManager.PlatformType.KLSG)
                {
                    gameModeName = "Survivor Gaming Tournament";

                    exhibitionTitleRef.SetActive(false);
                    tournamentTitleRef.SetActive(true);

                    backButtonRef.renderer.enabled = false;
                    backButtonRef.buttonClickMode = ButtonEvent.ClickMode.NONE;
                }
                else
                {
                    gameModeName = "Exhibition";

                    exhibitionTitleRef.SetActive(true);
                    tournamentTitleRef.SetActive(false);
                }
            	break;

            case DataManager.GameMode.TOURNAMENT:
                gameModeName = "Tournament";
                exhibitionTitleRef.SetActive(false);
                tournamentTitleRef.SetActive(true);
                break;
        }

        // This untranslated stadium name is what remains for any mode other than exhibition or
        // tournament.
        string settingString = DataManager.Instance.GetStadiumInfo(DataManager.Instance.SelectedStadiumID).stadiumName;

        if (DataManager.Instance.GetCurrentGameMode() == DataManager.GameMode.EXHIBITION)
        {
            settingString = DataManager.Instance.GetStadiumInfo(DataManager.Instance.SelectedStadiumID).stadiumName;
            settingString = TranslateManager.Instance.TranslateSelectedTextOnly(settingString, (int)TranslateManager.TextType.STADIUM_NAME);
        }
        else if (DataManager.Instance.GetCurrentGameMode() == DataManager.GameMode.TOURNAMENT)
        {
            settingString = DataManager.Instance.SelectedTournament.tournamentTitle;
            settingString = TranslateManager.Instance.TranslateSelectedTextOnly(settingString, 4);
        }

        gameModeName = TranslateManager.Instance.TranslateSelectedTextOnly(gameModeName);
        // Builds one spaced line, e.g. with a winningScore of 11: mode name, then "11" followed by
        // the translated "pt GAME", then the venue or tournament title.
        settingDescription.text = gameModeName + "            " + DataManager.Instance.winningScore.ToString() + TranslateManager.Instance.TranslateSelectedTextOnly("pt GAME") + "           " + settingString;
        TranslateManager.Instance.ChangeBitMapFont(settingDescription);
    }

    public void TurnOffCameras()
    {
        this.cameraMain.gameObject.SetActive(false);
        this.cameraUI.gameObject.SetActive(false);
        this.cameraUI2.gameObject.SetActive(false);
    }

    public void Confirm()
    {

        // KLSG goes straight into the match, while other platforms play the cinematic scene first.
        if (SetupManager.Instance.selectedPlatformType == SetupManager.PlatformType.KLSG)
        {
            SceneController.Instance.SelectGameMode(SceneController.GameMode.IN_GAME);
        }
        else
        {
            SceneController.Instance.SelectGameMode(SceneController.GameMode.CINEMATIC);
        }

        // The character log is always sent, and a mode-specific log follows only for exhibition or
        // tournament.
        FlurryLogManager.Instance.LogCharacterSelected();

        DataManager.GameMode selectedGameMode = DataManager.Instance.GetCurrentGameMode();

        if (selectedGameMode == DataManager.GameMode.EXHIBITION)
        {
            FlurryLogManager.Instance.LogExhibition();
        }
        else if (selectedGameMode == DataManager.GameMode.TOURNAMENT)
        {
            FlurryLogManager.Instance.LogTournament();
        }
    }

    public void GoBack()
    {
        JsPlusPopUpMenu popupMenuScript = gameObject.GetComponent<JsPlusPopUpMenu>();

        if (popupMenuScript != null)
        {
            // When the power-up frame is open, the back press goes to the popup's backItem and
            // returns, so the player does not leave this screen.
            if (popupMenuScript.PowerUpFrame != null)
            {
                if (popupMenuScript.PowerUpFrame.activeSelf)
                {
                    popupMenuScript.backItem();
                    return;
                }
            }
        }

        if (SetupManager.Instance.selectedPlatformType == SetupManager.PlatformType.KLSG)
        {
            SceneController.Instance.SelectGameMode(SceneController.GameMode.MAINMENU);
        }
        else
        {
            SceneController.Instance.GoBackToPreviousScene();
        }
    }
}
