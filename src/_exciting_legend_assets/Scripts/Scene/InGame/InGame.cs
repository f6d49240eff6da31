/*
 * Drives the in-match and result-screen UI for one match. Awake reads the winning score and both
 * characters' data from the singletons and collects the result-page score labels; Start then fills
 * names and flags, hides the result panels and sizes the UI camera. When the match ends,
 * ShowFinishMatchUI opens the panel for the current game mode, credits exhibition cash and shows
 * the per-set scoreboard, which ScoreHighlight fills. CallRefereeAnimation turns a court-area name
 * into linesman animations found under the stadium root set by SetStadiumName, and QuitGame picks
 * the next scene and tournament result from mode, winner and stored stage.
 */
using UnityEngine;
using System.Collections.Generic;

public class InGame : MonoBehaviour {
	public Camera cameraUI;
    public GameObject FinishMatchUI;
    public GameObject FinishMatchUI_Tournament;
    public GameObject Setting;
    public Transform MessageBar;
    public GameObject scoreBoardInResultPage;
    public JcashScript cashMenu;
    /// <summary>
    /// Index 0 is the label on the in-match scoreboard and index 1 the one on the result page;
    /// Start and ShowScoreBoardInResultPage rely on at least two entries each.
    /// </summary>
    public exSpriteFont[] playerNameFontRef;
    public exSprite playerFlagSpriteRef;
    public exSprite playerFlagInResultSpriteRef;
    public exSpriteFont[] computerNameFontRef;
    public exSprite computerFlagSpriteRef;
    public exSprite computerFlagInResultSpriteRef;
    public GameObject[] inGameUIObjectList;
    public GameObject playerStatusObject;
    GameObject thisGameObject;
    exAtlas playerFlagAtlas;
    exAtlas playerFlagInResultAtlas;
    exAtlas computerFlagAtlas;
    exAtlas computerFlagInResultAtlas;
    public List<exSpriteFont> playerScoreList;
    public List<exSpriteFont> enemyScoreList;
    public CharacterStatus playerCharacter;
    public CharacterStatus opponentCharacter;
    CharacterData playerCharacterData;
    CharacterData computerCharacterData;
    int TotalScore;

    public float JCashMultiplier = 0.5f;
    string stadiumName = string.Empty;

    // Use this for initialization
    void Awake()
    {
        // Awake runs before Start, so the character data loaded here is ready when Start writes
        // names and flags.
        thisGameObject = gameObject;
        TotalScore = DataManager.Instance.winningScore;
        playerCharacterData = CharacterDatabase.Instance.GetCharacterDataByID(DataManager.Instance.playerCharacterID);
        computerCharacterData = CharacterDatabase.Instance.GetCharacterDataByID(DataManager.Instance.computerCharacterID);

        if (scoreBoardInResultPage != null)
        {
            // Iterating a Transform visits only direct children in hierarchy order, so the order
            // of matching children fixes which list index, and therefore which set in
            // ScoreHighlight, each label shows.
            foreach (Transform t in scoreBoardInResultPage.transform) 
            {
                if (t.name.Contains("Player_Score")) { playerScoreList.Add(t.GetComponent<exSpriteFont>());}
                if (t.name.Contains("Computer_Score")) { enemyScoreList.Add(t.GetComponent<exSpriteFont>()); }
            }
        }
    }
	
	// Use this for initialization
	void Start () 
    {
        // Initialized before FinishMatchUI is checked, because the cash menu is then hidden
        // together with the finish panel.
        cashMenu.Init();

        // Half the screen height as orthographic size makes one world unit match one screen pixel,
        // so UI placed in pixel units fits any resolution.
        cameraUI.orthographicSize = Screen.height * 0.5f;

        if (FinishMatchUI != null)
        {
            cashMenu.gameObject.SetActive(false);
            FinishMatchUI.SetActive(false);
        }

        if (FinishMatchUI_Tournament != null)
        {
            FinishMatchUI_Tournament.SetActive(false);
        }

        playerNameFontRef[0].text = TranslateManager.Instance.TranslateSelectedTextOnly(playerCharacterData.characterShortName, 2);
        TranslateManager.Instance.ChangeBitMapFont(playerNameFontRef[0]);

        string playerCountryTexturePath = playerCharacterData.GetCountryTexturePath();
        // The same country texture path is used for both the in-match flag and the result-page
        // flag; the result flag is set only when its sprite is assigned.
        SetPlayerFlagIntoScoreBoard(playerCountryTexturePath);
        if (playerFlagInResultSpriteRef != null)
        {
            SetPlayerFlagIntoFinalScoreBoard(playerCountryTexturePath);
        }


        computerNameFontRef[0].text = TranslateManager.Instance.TranslateSelectedTextOnly(computerCharacterData.characterShortName, 2);
        TranslateManager.Instance.ChangeBitMapFont(computerNameFontRef[0]);

        string computerCountryTexturePath = computerCharacterData.GetCountryTexturePath();
        SetComputerFlagIntoScoreBoard(computerCountryTexturePath);
        if (computerFlagInResultSpriteRef != null)
        {
            SetComputerFlagIntoFinalScoreBoard(computerCountryTexturePath);
        }

        if (MyAdBuddizManager.Instance != null)
        {
            MyAdBuddizManager.Instance.SetCanShowAdBuddiz(true);
        }
	}

    /// <summary>
    /// Keeps the sprite's current atlas and only switches the element, looked up by name;
    /// texturePath must match an element name in that atlas.
    /// </summary>
    public void SetPlayerFlagIntoScoreBoard(string texturePath)
    {
        exAtlas atlas = playerFlagSpriteRef.atlas;
        playerFlagSpriteRef.SetSprite(atlas, atlas.GetIndexByName(texturePath), false);
    }

    public void SetComputerFlagIntoScoreBoard(string texturePath)
    {
        exAtlas atlas = computerFlagSpriteRef.atlas;
        computerFlagSpriteRef.SetSprite(atlas, atlas.GetIndexByName(texturePath), false);
    }

    public void SetPlayerFlagIntoFinalScoreBoard(string texturePath)
    {
        exAtlas atlas = playerFlagInResultSpriteRef.atlas;
        playerFlagInResultSpriteRef.SetSprite(atlas, atlas.GetIndexByName(texturePath), false);
    }

    public void SetComputerFlagIntoFinalScoreBoard(string texturePath)
    {
        exAtlas atlas = computerFlagInResultSpriteRef.atlas;
        computerFlagInResultSpriteRef.SetSprite(atlas, atlas.GetIndexByName(texturePath), false);
    }

    /// <summary>
    /// Start reads the character data once, so data set here reaches the in-match labels only if it
    /// is set before Start; ShowScoreBoardInResultPage reads it later and always sees the latest
    /// value.
    /// </summary>
    public void SetPlayerCharacterData(CharacterData playerData)
    {
        playerCharacterData = playerData;
    }

    public void SetComputerCharacterData(CharacterData computerData)
    {
        computerCharacterData = computerData;
    }

	public void ShowFinishMatchUI(object obj)
	{
		// bool.Parse accepts "True" or "False" in any letter case, so obj may be a bool or its
		// string form; any other text throws a FormatException before anything is shown.
		bool returnedBool = bool.Parse(obj.ToString());

        if (DataManager.Instance.GetCurrentGameMode() == DataManager.GameMode.TOURNAMENT)
        {
            FinishMatchUI_Tournament.SetActive(returnedBool);
            TranslateManager.Instance.TranslateTextInObject(FinishMatchUI_Tournament);
        }
        else
        {
            FinishMatchUI.SetActive(returnedBool);
            TranslateManager.Instance.TranslateTextInObject(FinishMatchUI);
            cashMenu.gameObject.SetActive(returnedBool);
        }

		// The settings control is hidden while a result panel is open and shown again when it is
		// closed.
		Setting.SetActive( !returnedBool);
		
		if(returnedBool)
		{
			if(DataManager.Instance.GetCurrentGameMode() == DataManager.GameMode.EXHIBITION)
			{
				bool isPlayerWin = (GameManager.Instance.finalWinner == GameManager.Instance.playerCharacter);
				
				// The balance is read before the reward is added so the cash menu can count from
				// the old amount up to the new one.
				int startingCash = DataManager.Instance.GetPlayerCash();
				// Worked example: a reward of 1000 with multiplier 0.5 gives 500; Mathf.RoundToInt
				// sends a halfway value to the even integer, so 2.5 becomes 2.
				int playerCash = Mathf.RoundToInt(computerCharacterData.winningReward * DataManager.Instance.GetExhibitionCashMultiplier(isPlayerWin));
				
                if (SetupManager.Instance.selectedPlatformType != SetupManager.PlatformType.CYNOTOR)
                {
                    DataManager.Instance.AddPlayerCash(playerCash);
                    // The last two arguments name this object and its TransactionComplete method
                    // as the target to call back once the count finishes.
                    cashMenu.SetAmount(startingCash, DataManager.Instance.GetPlayerCash(), this.gameObject, "TransactionComplete");
                }
                else
                {
                    // On the CYNOTOR platform no cash is credited and the cash menu stays hidden.
                    cashMenu.gameObject.SetActive(false);
                }
			}
			
            // Runs for every game mode once the result is shown, so tournament results also get
            // the per-set scoreboard except on CYNOTOR.
            if (SetupManager.Instance.selectedPlatformType == SetupManager.PlatformType.CYNOTOR)
            {
                HideScoreBoardInResultPage();
            }
            else
            {
                ShowScoreBoardInResultPage();
            }
		}
	}
	
	public void TransactionComplete()
	{
	}
	
    /// <summary>
    /// Writes each set score into the matched labels and lights the child sprite of the side that
    /// won that set.
    /// </summary>
    public void ScoreHighlight()
    {
        if (playerCharacter.CurrentScore!=null || opponentCharacter.CurrentScore != null)
        {
            // The loop stops one short of the CurrentScore length, so the last array entry is
            // never written to the labels.
            for (int i = 0; i < playerCharacter.CurrentScore.Length - 1; i++)
            {
                playerScoreList[i].text = playerCharacter.CurrentScore[i].ToString();
                enemyScoreList[i].text = opponentCharacter.CurrentScore[i].ToString();
                // A 0-0 set lights neither side; any other case not won by the player, including
                // an equal nonzero score, lights the opponent. Example: 6 against 4 lights the
                // player's sprite.
                if (playerCharacter.CurrentScore[i] == 0 && opponentCharacter.CurrentScore[i]==0) 
                {
                    playerScoreList[i].GetComponentInChildren<exSprite>().enabled = false;
                    enemyScoreList[i].GetComponentInChildren<exSprite>().enabled = false;
                }
                else if (playerCharacter.CurrentScore[i] > opponentCharacter.CurrentScore[i])
                {
                    playerScoreList[i].GetComponentInChildren<exSprite>().enabled = true;
                    enemyScoreList[i].GetComponentInChildren<exSprite>().enabled = false;
                }
                else
                {
                    playerScoreList[i].GetComponentInChildren<exSprite>().enabled = false;
                    enemyScoreList[i].GetComponentInChildren<exSprite>().enabled = true;
                }
            }
        }
        else
        {
            // Clears every highlight sprite, pairing enemyScoreList entries by the player list's
            // count.
            for (int i = 0; i < playerScoreList.Count; i++) 
            {
                playerScoreList[i].GetComponentInChildren<exSprite>().enabled = false;
                enemyScoreList[i].GetComponentInChildren<exSprite>().enabled = false;
            }
        }

    }
	
	public void TurnOn()
	{
		thisGameObject.SetActive(true);
	}
	
	/// <summary>
	/// Deactivates this object and parks each listed GUI object far off-screen; those objects stay
	/// active, and TurnOn does not put them back.
	/// </summary>
	public void TurnOff()
	{
		thisGameObject.SetActive(false);
		
		// move away all GUI
		foreach (GameObject obj in inGameUIObjectList) 
		{
			obj.transform.position = new Vector3(9999, 9999, 9999);
		}
	}

    public void ShowScoreBoardInResultPage()
    {
        // Activated before ScoreHighlight runs, since GetComponentInChildren without
        // includeInactive only returns components on active objects.
        scoreBoardInResultPage.SetActive(true);
        ScoreHighlight();

        playerNameFontRef[1].text = TranslateManager.Instance.TranslateSelectedTextOnly(playerCharacterData.characterShortName, 2);
        TranslateManager.Instance.ChangeBitMapFont(playerNameFontRef[1]);

        computerNameFontRef[1].text = TranslateManager.Instance.TranslateSelectedTextOnly(computerCharacterData.characterShortName, 2);
        TranslateManager.Instance.ChangeBitMapFont(computerNameFontRef[1]);

        // After both name labels are set, this pass translates the remaining text in the result
        // scoreboard.
        TranslateManager.Instance.TranslateTextInObject(scoreBoardInResultPage);
    }

    public void HideScoreBoardInResultPage()
    {
        scoreBoardInResultPage.SetActive(false);
    }

    public void ShowPlayerStatus(bool isShown)
    {
        // SetActiveRecursively is Unity's legacy call that sets the object and all of its children
        // to the same state.
        playerStatusObject.SetActiveRecursively(isShown);
    }

    /// <summary>
    /// Training matches return before any animation. Each case names linesman suffixes and the
    /// animation to play; start selects between two sets of calls for the service areas and the
    /// opponent court. Area names not listed, the south outside area and the player's areas play
    /// nothing.
    /// </summary>
    public void CallRefereeAnimation(string courtname, bool outside, bool start) 
    {
        if (DataManager.Instance.GetCurrentGameMode() == DataManager.GameMode.TRAINING)
            return;

        Debug.Log(courtname);

        switch (courtname)
        {
            case "Area_OpponentServiceLeft":
                if (start)
                {
                    if (outside)
                    {
                        PlayRefereeAnimation("FC_O_01", "OUT-action");
                        PlayRefereeAnimation("ML_O_01", "OUT-action");
                    }
                    else
                    {
                        PlayRefereeAnimation("FC_O_01", "IN-action");
                        PlayRefereeAnimation("ML_O_01", "IN-action");
                        PlayRefereeAnimation("MR_O_03", "IN-action");
                    }
                }
                else
                {
                    PlayRefereeAnimation("FL_O_03", "IN-action");
                    PlayRefereeAnimation("ML_O_01", "IN-action");
                    PlayRefereeAnimation("MR_O_03", "IN-action");
                }
                break;
            case "Area_OpponentServiceRight":
                if (start)
                {
                    if (outside)
                    {
                        PlayRefereeAnimation("FC_O_01", "OUT-action");
                        PlayRefereeAnimation("MR_O_03", "OUT-action");
                    }
                    else
                    {
                        PlayRefereeAnimation("FC_O_01", "IN-action");
                        PlayRefereeAnimation("ML_O_01", "IN-action");
                        PlayRefereeAnimation("MR_O_03", "IN-action");
                    }
                }
                else
                {
                    PlayRefereeAnimation("FR_O_03", "IN-action");
                    PlayRefereeAnimation("ML_O_01", "IN-action");
                    PlayRefereeAnimation("MR_O_03", "IN-action");
                }
                break;
            case "Area_OutsideEast":
                PlayRefereeAnimation("FR_O_03", "OUT-action");
                break;
            case "Area_OutsideNorth":
                PlayRefereeAnimation("MR_O_03", "OUT-action");
                break;
            case "Area_OutsideWest":
                PlayRefereeAnimation("FL_O_03", "OUT-action");
                break;
            case "Area_OutsideSouth":
                break;
            case "Area_OpponentCourt":
                if (start)
                {
                    PlayRefereeAnimation("FC_O_01", "OUT-action");
                    PlayRefereeAnimation("ML_O_01", "OUT-action");
                    PlayRefereeAnimation("MR_O_03", "OUT-action");
                }
                else
                {
                    PlayRefereeAnimation("FL_O_03", "IN-action");
                    PlayRefereeAnimation("FR_O_03", "IN-action");
                    PlayRefereeAnimation("ML_O_01", "IN-action");
                    PlayRefereeAnimation("MR_O_03", "IN-action");
                }
                break;
            case "Area_PlayerServiceLeft":
                break;
            case "Area_PlayerServiceRight":
                break;
            case "Area_PlayerCourt":
                break;
        }
    }

    private void PlayRefereeAnimation(string refereeName, string animationName)
    {
        // Example: stadium "S1" and referee "FC_O_01" give the path
        // "S1/Stadium/Stadium_NPC/Stadium_linesman_FC_O_01", so SetStadiumName must be called
        // first for the lookup to match.
        string path = stadiumName + "/Stadium/Stadium_NPC/Stadium_linesman_" + refereeName;
        GameObject go = GameObject.Find(path);
        // GameObject.Find returns only active objects, so a linesman that is missing or inactive
        // is skipped with no animation.
        if (go != null)
        {
            Animation animation = go.GetComponent<Animation>();
            animation.Play(animationName);
        }
    }

    public void SetStadiumName(string stadiumName)
    {
        this.stadiumName = stadiumName;
    }

    /// <summary>
    /// Tournament mode first records the win or loss, then reads the stage number stored under
    /// "CurrentStage", where PlayerPrefs gives 0 if the key was never saved.
    /// </summary>
    public void QuitGame()
    {
        if (DataManager.Instance.GetCurrentGameMode() == DataManager.GameMode.TOURNAMENT)
        {
            if (GameManager.Instance.finalWinner == GameManager.Instance.playerCharacter)
            {
                DataManager.Instance.UpdateTournamentScore(true);
                // Only when the match counts as the tournament's final does the stage number
                // choose the result: stage 4 gives GOLD and the award sequence instead of a scene
                // change, stage 3 gives BRONZE, and any other stage gives NONE.
                if (DataManager.Instance.GetIsFinalInTournament())
                {
                    DataManager.Instance.SetHasCompletedTournament(true);
                    int stage = PlayerPrefs.GetInt("CurrentStage");
                    if (stage == 4) // Final
                    {
                        DataManager.Instance.SetTournamentResult(DataManager.TOURNAMENTRESULT.GOLD);
                        GameManager.Instance.PlayerGetAward();
                    }
                    else if (stage == 3)
                    {
                        DataManager.Instance.SetTournamentResult(DataManager.TOURNAMENTRESULT.BRONZE);
                        SceneController.Instance.Initialize(SceneController.GameMode.TOURNAMENT_CHART);
                    }
                    else
                    {
                        DataManager.Instance.SetTournamentResult(DataManager.TOURNAMENTRESULT.NONE);
                        SceneController.Instance.Initialize(SceneController.GameMode.TOURNAMENT_CHART);
                    }
                }
                else
                {
                    SceneController.Instance.Initialize(SceneController.GameMode.TOURNAMENT_CHART);
                }
            }
            else
            {
                DataManager.Instance.UpdateTournamentScore(false);
                // A stage-3 loss leads into the third-place match once; a later stage-3 loss, when
                // the flag is already set, falls through to leaving and resetting the tournament.
                if (PlayerPrefs.GetInt("CurrentStage") == 3 && !DataManager.Instance.GetIsThirdPlaceMatch())
                {
                    DataManager.Instance.SetIsThirdPlaceMatch(true);
                    SceneController.Instance.Initialize(SceneController.GameMode.TOURNAMENT_CHART);
                }
                else if (PlayerPrefs.GetInt("CurrentStage") == 4)
                {
                    // A stage-4 loss completes the tournament with SILVER.
                    DataManager.Instance.SetHasCompletedTournament(true);
                    DataManager.Instance.SetTournamentResult(DataManager.TOURNAMENTRESULT.SILVER);
                    SceneController.Instance.Initialize(SceneController.GameMode.TOURNAMENT_CHART);
                }
                else
                {
                    SceneController.Instance.QuitToTournament();
                    DataManager.Instance.ResetTournament();
                }
            }
        }
        else
        {
            // Outside tournaments, CYNOTOR goes back to the exhibition match-start scene and every
            // other platform goes to the main menu.
            if (SetupManager.Instance.selectedPlatformType == SetupManager.PlatformType.CYNOTOR)
            {
                SceneController.Instance.Initialize(SceneController.GameMode.EXHIBITION_START_MATCH);
            }
            else
            {
                SceneController.Instance.QuitToMainMenu();
            }
        }
    }
}
