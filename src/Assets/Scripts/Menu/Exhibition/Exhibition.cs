/*
 * Runs the exhibition character-selection menu. TurnOnCameras shows the menu's two cameras,
 * corrects the stored player and computer character IDs, picks which side is being chosen and
 * subscribes to the selector's change callback. TurnOffCameras hides the cameras, removes that
 * subscription and clears the selection UI. GoBack and CompleteSelection move between the player
 * and opponent steps or leave the scene. UpdateSelectionMode lays out the UI for the current step,
 * and SelectedCharacterChanged writes each new pick to DataManager; the current selection mode is
 * the state they all share.
 */
using UnityEngine;

public class Exhibition : MonoBehaviour {

    public Camera cameraMain;
    public Camera cameraUI;

    public exSprite selectCharacterBox;
    public string playerSelectBoxTextureName;
    public string computerSelectBoxTextureName;
    public Transform characterInfo;
    public Transform characterBuyButton;
    public exSpriteFont selectionModeName;

    public Color playerSelectionModeColor;
    public Color computerSelectionModeColor;

    CharacterSelection characterSelectionScript;

    enum CharacterSelectionMode
    {
        Player = 0,
        Opponent = 1,
    }

    CharacterSelectionMode currentCharacterSelectionMode;

    //----------------------------------------------------

    public void Start()
    {
        // An orthographic size of half the screen height makes one UI world unit equal one screen
        // pixel, which the fixed pixel offsets in UpdateSelectionMode rely on.
        this.cameraUI.orthographicSize = Screen.height * 0.5f;
        // The menu starts hidden, and TurnOnCameras has to be called to show it and to find
        // characterSelectionScript.
        TurnOffCameras();
    }

    public void TurnOnCameras()
    {
        SceneController.Instance.cameraUI = this.cameraUI;

        this.cameraMain.gameObject.SetActive(true);
        this.cameraUI.gameObject.SetActive(true);

        // This is looked up again each time the menu is shown, and the ID checks below run only
        // when it is found.
        characterSelectionScript = this.GetComponentInChildren<CharacterSelection>();

        if (characterSelectionScript != null)
        {
            characterSelectionScript.Initialize(true);

            // An ID of 0 counts as no choice and takes the default, and a nonzero ID that is not
            // unlocked also takes the default, so afterwards the player ID is either unlocked or
            // the default.
            if (DataManager.Instance.playerCharacterID == 0)
            {
                DataManager.Instance.playerCharacterID = DataManager.Instance.defaultPlayerCharacterID;
            }
            else
            {
                if (!DataManager.Instance.IsUnlockedCharacter(DataManager.Instance.playerCharacterID))
                {
                    DataManager.Instance.playerCharacterID = DataManager.Instance.defaultPlayerCharacterID;
                }
            }

            // The computer ID gets the same check, with the computer's own default.
            if (DataManager.Instance.computerCharacterID == 0)
            {
                DataManager.Instance.computerCharacterID = DataManager.Instance.defaultComputerCharacterID;
            }
            else
            {
                if (!DataManager.Instance.IsUnlockedCharacter(DataManager.Instance.computerCharacterID))
                {
                    DataManager.Instance.computerCharacterID = DataManager.Instance.defaultComputerCharacterID;
                }
            }
        }

        // This PlayerPrefs key acts as a one-shot flag: when it is present the menu opens on the
        // opponent step, and deleting it makes the next opening start on the player step.
        if (PlayerPrefs.HasKey("ExhibitionSelectComputerCharacter"))
        {
            currentCharacterSelectionMode = CharacterSelectionMode.Opponent;

            PlayerPrefs.DeleteKey("ExhibitionSelectComputerCharacter");
        }
        else
        {
            currentCharacterSelectionMode = CharacterSelectionMode.Player;
        }

        UpdateSelectionMode();

        // TurnOffCameras removes this handler, so opening and closing the menu several times never
        // leaves more than one subscription.
        characterSelectionScript.selectCharacterScript.OnCharacterCallBack += SelectedCharacterChanged;
    }

    public void TurnOffCameras()
    {
        this.cameraMain.gameObject.SetActive(false);
        this.cameraUI.gameObject.SetActive(false);

        // The check skips teardown when the menu was never shown, as when Start calls this.
        if (characterSelectionScript != null)
        {
            characterSelectionScript.selectCharacterScript.OnCharacterCallBack -= SelectedCharacterChanged;

            characterSelectionScript.DestroyAll();
        }
    }

    /// <summary>
    /// On the player step this leaves the scene; on the opponent step it only goes back to the
    /// player step.
    /// </summary>
    public void GoBack()
    {
        if (currentCharacterSelectionMode == CharacterSelectionMode.Player)
        {
            SceneController.Instance.GoBackToPreviousScene();
        }
        else if (currentCharacterSelectionMode == CharacterSelectionMode.Opponent)
        {
            currentCharacterSelectionMode = CharacterSelectionMode.Player;

            UpdateSelectionMode();
        }
    }

    /// <summary>
    /// Tournament mode saves the pick and goes to the tournament chart with no opponent step. Other
    /// modes go from the player step to the opponent step, then to the exhibition court.
    /// </summary>
    public void CompleteSelection()
    {
        if (DataManager.Instance.GetCurrentGameMode() == DataManager.GameMode.TOURNAMENT)
        {
            DataManager.Instance.SaveCurrentCharacterSelection();

            SceneController.Instance.SelectGameMode(SceneController.GameMode.TOURNAMENT_CHART);
        }
        else
        {
            if (currentCharacterSelectionMode == CharacterSelectionMode.Player)
            {
                currentCharacterSelectionMode = CharacterSelectionMode.Opponent;

                UpdateSelectionMode();
            }
            else if (currentCharacterSelectionMode == CharacterSelectionMode.Opponent)
            {
                SceneController.Instance.SelectGameMode(SceneController.GameMode.EXHIBITION_COURT);
            }
        }
    }

    /// <summary>
    /// Back closes the top layer first: the message menu, then the unlock popup, and only then does
    /// GoBack run.
    /// </summary>
    public void ExhibitionBackButtonPressed()
    {
        if (characterSelectionScript.messageMenu.activeSelf)
        {
            characterSelectionScript.ShowFrame(false);
        }
        else if (characterSelectionScript.unlockCharacterPopup.activeSelf)
        {
            characterSelectionScript.HideUnlockCharacterDisplay();
        }
        else
        {
            GoBack();
        }
    }

    void UpdateSelectionMode()
    {
        if (currentCharacterSelectionMode == CharacterSelectionMode.Player)
        {
            if (characterInfo != null)
            {
                // The player step puts the info panel at x 0 and the buy button at x -372. The
                // opponent step moves them to 744 and 372, which mirrors the button across x 0.
                Vector3 pos = characterInfo.localPosition;
                pos.x = 0.0f;
                characterInfo.localPosition = pos;
            }

            if (characterBuyButton != null)
            {
                Vector3 pos = characterBuyButton.localPosition;

                pos.x = -372.0f;

                characterBuyButton.localPosition = pos;
            }

            if (selectionModeName != null)
            {
                // Both gradient colors get the same value, so the label shows one solid color, and
                // Commit applies the changes.
                selectionModeName.text = TranslateManager.Instance.TranslateSelectedTextOnly("PLAYER");
                selectionModeName.topColor = playerSelectionModeColor;
                selectionModeName.botColor = playerSelectionModeColor;
                selectionModeName.Commit();
            }

            if (selectCharacterBox != null)
            {
                // The box sprite is changed by finding the texture name's index in its current
                // atlas.
                selectCharacterBox.SetSprite(selectCharacterBox.atlas, selectCharacterBox.atlas.GetIndexByName(playerSelectBoxTextureName), false);
                selectCharacterBox.Commit();
            }


			// Scrolls the list to the type of the stored player ID, so the current pick is in
			// view.
			characterSelectionScript.ScrollToCharacter(CharacterDatabase.Instance.GetCharacterDataByID(
				DataManager.Instance.playerCharacterID).GetCharacterType());
        }
        else if (currentCharacterSelectionMode == CharacterSelectionMode.Opponent)
        {
            if (characterInfo != null)
            {
                Vector3 pos = characterInfo.localPosition;
                pos.x = 744.0f;
                characterInfo.localPosition = pos;
            }

            if (characterBuyButton != null)
            {
                Vector3 pos = characterBuyButton.localPosition;

                pos.x = 372.0f;

                characterBuyButton.localPosition = pos;
            }

            if (selectionModeName != null)
            {
                selectionModeName.text = TranslateManager.Instance.TranslateSelectedTextOnly("COMPUTER");
                selectionModeName.topColor = computerSelectionModeColor;
                selectionModeName.botColor = computerSelectionModeColor;
                selectionModeName.Commit();
            }

            selectCharacterBox.SetSprite(selectCharacterBox.atlas, selectCharacterBox.atlas.GetIndexByName(computerSelectBoxTextureName), false);
            selectCharacterBox.Commit();


		// Scrolls the list to the stored computer pick.
		characterSelectionScript.ScrollToCharacter(CharacterDatabase.Instance.GetCharacterDataByID(
			DataManager.Instance.computerCharacterID).GetCharacterType());
		}
	}

    /// <summary>
    /// The arguments are not used. The selected type is read from characterSelectionScript, turned
    /// into an ID, and stored in the slot for the current step.
    /// </summary>
    void SelectedCharacterChanged(string typeName, bool show)
    {
        if (characterSelectionScript != null)
        {
            if (currentCharacterSelectionMode == CharacterSelectionMode.Player)
            {
                DataManager.Instance.playerCharacterID = (CharacterDatabase.Instance.GetCharacterData(characterSelectionScript.GetSelectedCharacterType()).GetCharacterID());
            }
            else if (currentCharacterSelectionMode == CharacterSelectionMode.Opponent)
            {
                DataManager.Instance.computerCharacterID = (CharacterDatabase.Instance.GetCharacterData(characterSelectionScript.GetSelectedCharacterType()).GetCharacterID());
            }

            // Only exhibition mode saves on every change; tournament mode saves in
            // CompleteSelection.
            if (DataManager.Instance.GetCurrentGameMode() == DataManager.GameMode.EXHIBITION)
            {
                DataManager.Instance.SaveCurrentCharacterSelection();
            }
        }
    }

}
