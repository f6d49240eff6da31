/*
 * Shows and hides groups of pause-overlay objects during play, pausing and resuming GameManager.
 * It tracks a PauseMenuMode so that TriggerPauseMenu moves back one level: quit confirmation or
 * settings return to the main pause list, the main list resumes play, and an active tutorial is
 * closed. Overloads that take an object parse its string with bool.Parse, so values passed in as
 * objects reach the bool versions.
 */
using UnityEngine;

public class PauseScript : MonoBehaviour 
{

	/// <summary>
	/// Chooses whether SelectButtonMode quits to the main menu or reloads the training menu.
	/// </summary>
	public enum ButtonMode
	{
		EXIT_GAME = 0,
        EXIT_TRAINING
    }

    public ButtonEvent pauseButton;
    /// <summary>
    /// Groups by index: 0 to 1 for quit confirmation, 2 to 5 for the pause buttons, 6 to 8 for
    /// settings, so at least nine entries are needed.
    /// </summary>
    public GameObject[] ListObject;
    public exSpriteFont Text;

    //Setting
    public ButtonEvent backgroundMusicButton;
    public ButtonEvent soundEffectsButton;

    /// <summary>
    /// Starts as NotPaused, the enum's first value, because Start hides the menu through the bool
    /// overload, which sets no mode.
    /// </summary>
    private PauseMenuMode currentPauseMenuMode;
    private bool isGamePaused;
    private GameObject tutorialGameObject;

    enum PauseMenuMode
    {
        NotPaused,
        PausedMain,
        Settings,
        Tutorial,
        QuitConfirmation
    }


    // Use this for initialization
    void Start () 
	{
		ShowPauseMenu(false);
    }

	public void ShowQuitSelection (object show) 
	{
		// bool.Parse accepts "true" or "false" in any letter case and throws FormatException for
		// any other text.
		ShowQuitSelection(bool.Parse(show.ToString()));
    }

    /// <summary>
    /// The title text follows the game mode, e.g. TOURNAMENT with show true gives "EXIT GAME", and
    /// show false gives "PAUSE". Commit is needed for the new text to appear. The quit pair and the
    /// pause buttons are always shown the opposite way to each other.
    /// </summary>
    public void ShowQuitSelection(bool show)
    {
        TranslateManager.Instance.ChangeBitMapFont(Text);
        string _exit_game_string;        
        if (show == true)
        {
            if (DataManager.Instance.GetCurrentGameMode() == DataManager.GameMode.TOURNAMENT)
            {
                _exit_game_string = "EXIT GAME";
            }
            else if (DataManager.Instance.GetCurrentGameMode() == DataManager.GameMode.TRAINING)
            {
                _exit_game_string = "QUIT TRAINING";
            }
            else
            {
                _exit_game_string = "QUIT MATCH";
            }
        }
        else
        {
            _exit_game_string = "PAUSE";
        }

        Text.text = TranslateManager.Instance.TranslateSelectedTextOnly(_exit_game_string, 1);
        Text.Commit();

        ListObject[0].SetActive(show);
        ListObject[1].SetActive(show);
        ShowPauseSelection(!show);



        if (show == true)
        {
            currentPauseMenuMode = PauseMenuMode.QuitConfirmation;
        }
        else
        {
            currentPauseMenuMode = PauseMenuMode.PausedMain;
        }
    }

    public void ShowPauseSelection(object show)
    {
        ShowPauseSelection(bool.Parse(show.ToString()));
    }

    public void ShowPauseSelection(bool show)
    {
        ListObject[2].SetActive(show);
        ListObject[3].SetActive(show);
        ListObject[4].SetActive(show);
        ListObject[5].SetActive(show);
    }

    public void ShowSettingSelection(object show)
    {
        ShowSettingSelection(bool.Parse(show.ToString()));
    }

    /// <summary>
    /// The toggle buttons are synced to SoundManager, where a selected button means that sound is
    /// off.
    /// </summary>
    public void ShowSettingSelection(bool show)
    {
        ListObject[6].SetActive(show);
        ListObject[7].SetActive(show);
        ListObject[8].SetActive(show);

        ShowPauseSelection(!show);

        //change the initial text button async the stored text data...
        if (SoundManager.GetInstance().GetIsBackgroundMusicOn())
        {
            backgroundMusicButton.DeselectButton();
        }
        else
        {
            backgroundMusicButton.SelectButton();
        }

        if (SoundManager.GetInstance().GetIsSoundEffectsOn())
        {
            soundEffectsButton.DeselectButton();
        }
        else
        {
            soundEffectsButton.SelectButton();
        }

        if (show == true)
        {
            currentPauseMenuMode = PauseMenuMode.Settings;
        }
        else
        {
            currentPauseMenuMode = PauseMenuMode.PausedMain;
        }
    }

    /// <summary>
    /// Unlike the bool overload, this one also pauses or resumes GameManager and disables or
    /// re-enables the pause button.
    /// </summary>
    public void ShowPauseMenu(object show)
    {
        bool _boolShow = bool.Parse(show.ToString());

        if (_boolShow == true)
        {
            pauseButton.DisableButton();
            GameManager.Instance.PauseSystem(false);
        }
        else
        {
            GameManager.Instance.ResumeSystem();
            pauseButton.EnableButton();
        }

        ShowPauseMenu(_boolShow);

        if (_boolShow == true)
        {
            currentPauseMenuMode = PauseMenuMode.PausedMain;
        }
        else
        {
            currentPauseMenuMode = PauseMenuMode.NotPaused;
        }
    }

    /// <summary>
    /// Turns every entry on or off; when showing, it then hides the quit and settings groups, which
    /// also restores the pause buttons and leaves the mode at PausedMain.
    /// </summary>
    public void ShowPauseMenu(bool show)
    {
        foreach (GameObject _gameObject in ListObject)
        {
            _gameObject.SetActive(show);
        }

        if (show == true)
        {
            ShowQuitSelection(!show);
            ShowSettingSelection(!show);
        }
    }

    public void ToggleBackgroundMusic()
    {
        SoundManager.GetInstance().ToggleBackgroundMusic();
    }

    public void ToggleSoundEffects()
    {
        SoundManager.GetInstance().ToggleSoundEffects();
    }

    public void ExitGame()
    {
        // In tournament mode GetCurrentGameProgress is called before the carried items are cleared
        // and the scene is left.
        if (DataManager.Instance.GetCurrentGameMode() == DataManager.GameMode.TOURNAMENT)
        {
            GameManager.Instance.GetCurrentGameProgress();
        }
        DataManager.Instance.ClearItemCarryedList();
        SelectButtonMode(ButtonMode.EXIT_GAME);
    }

    public void ExitTraining()
    {
        SelectButtonMode(ButtonMode.EXIT_TRAINING);
    }

    public void SelectButtonMode(ButtonMode selectedButtonMode)
    {
        switch (selectedButtonMode)
        {
            case ButtonMode.EXIT_GAME:
                SceneController.Instance.QuitToMainMenu();
                break;

            case ButtonMode.EXIT_TRAINING:
                // Training exits reload the training menu instead of returning to the main menu.
                SceneController.Instance.Initialize(SceneController.GameMode.TRAININGMENU);
                break;
        }
    }


    public void ChangeScene (string sceneName) 
	{
		Application.LoadLevel(sceneName);
	}

    /// <summary>
    /// The returned tutorial object is kept so TriggerPauseMenu can close it later.
    /// </summary>
    public void CallTutorial()
    {
        currentPauseMenuMode = PauseMenuMode.Tutorial;

        tutorialGameObject = SceneController.Instance.CallTutorial();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // When the app goes to the background outside a loading screen, the object overload is
        // used so the game is actually paused.
        if ((pauseStatus == true) && (SceneController.Instance.GetIsLoadingScreenShown() == false))
        {
            ShowPauseMenu((object)true);
        }
    }

    public void TriggerPauseMenu()
    {
        switch(currentPauseMenuMode)
        {
            case PauseMenuMode.NotPaused:
                ShowPauseMenu((object)true);
                break;

            case PauseMenuMode.PausedMain:
                ShowPauseMenu((object)false);
                break;

            case PauseMenuMode.QuitConfirmation:
                ShowQuitSelection(false);
                break;

            case PauseMenuMode.Settings:
                ShowSettingSelection(false);
                break;

            case PauseMenuMode.Tutorial:

                // If the tutorial is already inactive, nothing happens and the mode stays
                // Tutorial.
                if (tutorialGameObject.activeSelf == true)
                {
                    tutorialGameObject.GetComponent<TutorialManager>().CloseTutorial();
                    currentPauseMenuMode = PauseMenuMode.PausedMain;
                }
                break;
        }
    }
}
