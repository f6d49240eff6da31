/*
 * Runs a two-player tennis match in a Unity scene. Initialize builds the stadium and characters.
 * StartNewGame, StartNewRound and the WaitToStartNewRound and RunStartingNewRound coroutines then
 * reset the court, place the server and give control back to input. During play, OnBallHit,
 * OnBallTouchingGround and OnBallFlyingOverNet record the last hitter, the landing area and the
 * ball's half, and WaitToCheckOutside turns that shared state into a point through TellWinner.
 * TellWinner, CheckWinnerInThisGame and CheckWinnerInThisMatch decide whether the rally, game or
 * match is over and chain into the next round, the next game or the result screen; public actions
 * fire at these steps for achievements, and tournament progress goes to and from PlayerPrefs so a
 * match can resume.
 */
using UnityEngine;
using System.Collections;
using System.Text;



/// <summary>
/// Description 
/// 
/// This is the main game manager for the game
/// The controlling of the two players, the ball, the court are all defined here.
/// 
/// </summary>

public class GameManager : MonoBehaviour
{
	#region Instance

    /// <summary>
    /// Set in Awake; a later duplicate destroys its own GameObject, so Instance keeps pointing at
    /// the first manager created.
    /// </summary>
    public static GameManager Instance { get; private set; }
    #endregion

	#region Reference assigned through components

	public Camera cameraMain;
	public Camera cameraUI;

	public InGame inGameReference;

	/// <summary>
	/// Trigger areas for each whole court and each service box. WaitToStartNewRound marks every
	/// tagged AreaChecker outside. CheckCharacterTurn and OnBallHit then mark only the areas where
	/// a legal ball may land as inside.
	/// </summary>
	public AreaChecker playerCourtArea;
	public AreaChecker playerServiceLeftArea;
	public AreaChecker playerServiceRightArea;
	public AreaChecker opponentCourtArea;
	public AreaChecker opponentServiceLeftArea;
	public AreaChecker opponentServiceRightArea;

	/// <summary>
	/// Serving and receiving positions; CheckCharacterTurn picks the right or left pair from the
	/// server's score parity in the current game.
	/// </summary>
	public Transform playerStartLeftPoint;
	public Transform playerStartRightPoint;
	public Transform opponentStartLeftPoint;
	public Transform opponentStartRightPoint;
	#endregion

	#region Reference assigned through inspector

	public float gameCameraFieldOfView = 40f;
	public float cinematicCameraFieldOfView = 60f;
	
	public CharacterStatus playerCharacter;
	public CharacterStatus opponentCharacter;
	public Ball ballObject;

	public exSprite blackScreenForFadingSprite;
	public GameObject ballTouchingGroundMarker;
	public GameObject serverMarker;

	public float waitingTimeToStartNewRound = 1f;
    /// <summary>
    /// Points needed to take a game; Initialize overwrites it from DataManager, and
    /// CheckWinningPoint also demands a two-point lead unless maxWinningScore is reached.
    /// </summary>
    public int winningScore = 21;
    
    /// <summary>
    /// Score that ends a game even without a two-point lead, and the number of games needed for the
    /// match; Initialize replaces both from DataManager.
    /// </summary>
    private int maxWinningScore = 30;
    private int winningGames = 2;
	/// <summary>
	/// endMatch stays true while the match runs. WinThisMatch clears it so StartNewGame stops
	/// starting rounds, and ResetGame sets it back.
	/// </summary>
	private bool endMatch = true;
	/// <summary>
	/// Selects the fade-in path in WaitToStartNewRound and the starter message in
	/// RunStartingNewRound; cleared once the first round starts and set again by Rematch.
	/// </summary>
	private bool firstRound = true;

	/// <summary>
	/// Height at which SetMarkerToPosition puts the landing marker, whatever the y of the predicted
	/// target.
	/// </summary>
	public float groundPosY = 0.03f;

	public bool isWinWithSuperShot = true;
	/// <summary>
	/// Stay true while the player returns only from one service side in the current game. OnBallHit
	/// clears them, and CheckWinnerInThisGame reads and resets them when a game ends.
	/// </summary>
	private bool onlyHitFromLeft = true;
	private bool onlyHitFromRight = true;
	
	public GameObject scoreBoard;
	public GameObject displayCurrentRound;
    
    public exSpriteFont playerNameText;
    public exSpriteFont opponentNameText;
	public exSprite serverTurn;
    public exSpriteFont[] playerScoreTextList;
    public exSpriteFont[] opponentScoreTextList;
    
	public exSprite gameMessageBar;
	
	public float restCutsceneInterval = 10;
	
	/// <summary>
	/// WinThisMatch unlocks the next character in exhibition mode only when
	/// DataManager.winningScore equals this value.
	/// </summary>
	public int unlockCharacterScore = 21;
	
	#endregion

	#region Setting

	/// <summary>
	/// Time scale applied at the end of every round setup; Initialize picks it from the speed
	/// setting, and training always uses the slow speed.
	/// </summary>
	private float gameTimeScale = 1f;
	public bool normalMode = true;

	#endregion
	
	#region Achievement
	
	/// <summary>
	/// Hooks for achievements and other listeners. Every call site in this class checks for null
	/// first, so an unassigned hook is skipped.
	/// </summary>
	public System.Action OnRoundStart;
	public System.Action OnServeBall;
	public System.Action<CharacterStatus> OnRoundEnd;
	public System.Action OnOpponentSmashBall;
	public System.Action OnWinExhibition;
	public System.Action OnLoseExhibition;
	public System.Action OnDefendSmash;
	public System.Action OnLoseTournament;
	public System.Action<int> OnWin;
	public System.Action OnWinPerfectSlow;
	public System.Action OnWinPerfectFast;
	public System.Action OnNoMove;
	public System.Action<int> OnHitBeforeDrop;
	public System.Action OnWinWithoutSmash;
	public System.Action onWinWithoutSuperShot;
	public System.Action onWinWithSuperShotForAllTheGames;
	public System.Action OnOnlyReturnFromLeft;
	public System.Action OnOnlyReturnFromRight;
	public System.Action OnTrainingComplete;
	public System.Action OnDive;
	public System.Action OnDance;
	public System.Action OnUnlockCharacter;
	
	/// <summary>
	/// Flags set from outside this class. isAlreadySmash and isAlreadySuperShot are read and
	/// cleared only when the player wins a game, and isAlreadyMove is checked at the end of every
	/// game. isDance is cleared on every rally hit and every bounce.
	/// </summary>
	public bool isAlreadyMove = false;
	public bool isDance = false;
	public bool isAlreadySmash = false;
	public bool isAlreadySuperShot = false;
	
	/// <summary>
	/// hitCount rises on each OnBallHit and returns to zero on each ground touch, so
	/// OnHitBeforeDrop gets the number of hits since the last bounce. SuperShotCount and
	/// opponentAssistScoreCount are compared with the player's score when the player wins a game,
	/// then reset.
	/// </summary>
	public int hitCount = 0;
	public int SuperShotCount = 0;
	public int opponentAssistScoreCount = 0;
	public System.Action OnNewGameStarted;
	
	#endregion
	
	#region Automatic initialization variables
	
	/// <summary>
	/// While true, OnBallTouchingGround ignores contacts, so a bounce during the round transition
	/// cannot score; StartNewRound sets it and RunStartingNewRound clears it.
	/// </summary>
	protected bool isWaitingToStartNewRound = false;

    private Transform playerTransform;
    private Transform opponentTransform;
	private CharacterDetectionArea playerDetectionArea;
	private CharacterDetectionArea opponentDetectionArea;
	private PlayerUI playerUI;
	private exSpriteFont gameMessageFont;
	
	private exAtlas spriteAtlas;
	
	protected Transform playerCharacterTransform;
	protected Transform opponentCharacterTransform;

	protected bool tutorialMode = false;
	/// <summary>
	/// True while the ball in play is the serve. It is cleared on the first return in OnBallHit and
	/// chooses the fault sound and the AI's hit chance.
	/// </summary>
	protected bool isServeBall = false;

	private bool isGameplayEnabled = true;
	
	/// <summary>
	/// Ground-contact state for the current rally. hasTouchedGround and isBallOutside are reset in
	/// WaitToStartNewRound, and WaitToCheckOutside clears hasTouchedInsideCourt.
	/// </summary>
	private bool hasTouchedGround = false;
	private bool hasTouchedInsideCourt = false;
	private bool isBallOutside = false;
	private CharacterStatus.CharacterType isOnWhoseCourt;

	/// <summary>
	/// The half the ball is recorded as being on, +1 or -1. It is taken from the ball at round
	/// start and updated by OnBallFlyingOverNet, and WaitToCheckOutside compares it with the ball's
	/// actual sign and uses it to pick the point winner.
	/// </summary>
	private int ballPositionSign = 0;
	
	/// <summary>
	/// Set once WaitToCheckOutside has awarded the point, so a second check in the same round exits
	/// early; cleared in WaitToStartNewRound.
	/// </summary>
	private bool isScoreAdded = false;
	public CharacterStatus finalWinner;

	/// <summary>
	/// Polled by WaitToStartNewMatch; Rematch sets it and ResetGame clears it.
	/// </summary>
	protected bool rematch = false;
	
	/// <summary>
	/// Time scale that ResumeSystem restores; PauseSystem stores it only when the game is not
	/// already paused.
	/// </summary>
	private float lastTimeScale;
	
	/// <summary>
	/// Seconds of play since the serve, counted in 0.1 steps by UpdateRoundTime; TellWinner uses it
	/// to pick the cheering clip.
	/// </summary>
	private float roundTime = 0;

#endregion
	
	/// <summary>
	/// Transition instance created lazily in WaitToStartNewRound and destroyed at the end of each
	/// round setup, so each later round creates a new one.
	/// </summary>
	private BlackScreen blackScreenObject;
	
	public GameObject[] moppingPrefabs;
	/// <summary>
	/// Lets the rest cutscene play once per game when a score reaches 11; StartNewGame clears it.
	/// </summary>
	public bool callMopping = false;

	protected int clickCount;

	private bool isDebugClick = false;
	
	#region KLSG
	
	public GameObject KLSGWinUI;
	public GameObject KLSGLoseUI;

	#endregion
	
#region Audio
	
	public string[] lowCheeringSoundClipNames;
	public string[] mediumCheeringSoundClipNames;
	public string[] highCheeringSoundClipNames;

#endregion

	/// <summary>
	/// Server of the current round until the serve is hit. OnBallHit then sets it to null, and
	/// every later hit counts as a rally shot.
	/// </summary>
	public CharacterStatus CurrentStarter { get; private set; }
	public CharacterStatus CurrentHitter { get; set; }
	
	/// <summary>
	/// 1 when the player serves the current round, 0 when the opponent does; it is saved into the
	/// tournament progress string and read back as tempServerTurn.
	/// </summary>
	public float serverTurnIndicator = 0;
	private string tempServerTurn;
	
	/// <summary>
	/// Pieces of the saved progress string, split by SetCurrentGameProgress. The score and item
	/// parts are flattened pairs: entry 2n holds the player's score or the item type, and entry
	/// 2n+1 holds the opponent's score or the hold value, for game or item n.
	/// </summary>
	private string[] splitPart, splitCharacterID, splitGameScore, splitJsPlusItem;
	/// <summary>
	/// Index of the current game in each CurrentScore array. It is -1 after ResetGame until
	/// StartNewGame moves it to 0, or it is restored from the save when resuming.
	/// </summary>
	private int games;
	
	private string loadData = string.Empty;
	
	//=========================================//
	
	
	void  Awake()
	{
		// A second GameManager removes itself and keeps the existing Instance.
		if(Instance)
		{
			Destroy (this.gameObject);
			return;
		}
		Instance = this;

		// These checks only log; the lines below still dereference these references.
		if(playerCharacter == null)
		{
			Debug.Log ("GameManager.cs: Please assign a game object of CharacterStatus instance in the scene as Player to the variable of Player Character in GameManager.");
		}
		if(opponentCharacter == null)
		{
			Debug.Log ("GameManager.cs: Please assign a game object of CharacterStatus instance in the scene as Opponent to the variable of Opponent Character in GameManager.");
		}
		if(ballObject == null)
		{
			Debug.Log ("GameManager.cs: Please assign a game object of Ball instance in the scene to the variable of Ball Object in GameManager.");
		}
		if(serverMarker == null)
		{
			Debug.Log ("GameManager.cs: Please assign a game object of ServerMarker in GameManager.");
		}
		
		// These cached components are used in every round, so both character objects need a
		// CharacterDetectionArea and the player object a PlayerUI.
		playerTransform = playerCharacter.transform;
		opponentTransform = opponentCharacter.transform;
		playerDetectionArea = playerCharacter.GetComponent<CharacterDetectionArea>();
		opponentDetectionArea = opponentCharacter.GetComponent<CharacterDetectionArea>();
		playerUI = playerCharacter.GetComponent<PlayerUI>();
		gameMessageFont = gameMessageBar.GetComponentInChildren<exSpriteFont>();
		
		spriteAtlas = gameMessageBar.atlas;

		// Round timing and the crowd fade use the same actions as outside listeners: sound fades
		// at round start, the timer starts on the serve and stops when the point is decided.
		OnRoundStart += FadeOutNpcChannel;
		OnServeBall += StartRoundTime;
		OnRoundEnd += StopRoundTime;
    }


	void  Start()
	{
		// Releases unreferenced assets and forces a garbage collection before the in-game
		// achievements are registered.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		AchievementEventManager.Instance.InitializeAchievements(AchievementEventManager.AchievementEventType.IN_GAME);
	}


	void  OnDestroy()
	{
		// The result music loaded in WaitToStartNewMatch is unloaded here, but only if the sound
		// manager still exists during teardown.
		if (SoundManager.HasInstance())
		{
			SoundManager.GetInstance().UnloadAudioByName("_result_music");
		}
		
		AchievementEventManager.Instance.RemoveAchievements(AchievementEventManager.AchievementEventType.IN_GAME);
		
		if (blackScreenObject != null)
		{
			Destroy(blackScreenObject.gameObject);
		}
	}
	

	public virtual void Initialize()
	{
		// Must run before the character IDs are read below. It overwrites
		// DataManager.playerCharacterID and computerCharacterID with the saved ones and sets
		// exitGameBoolean for StartNewGame.
		if(DataManager.Instance.GetCurrentGameMode() == DataManager.GameMode.TOURNAMENT)
			if(PlayerPrefs.HasKey("TournamentGameProgress"))
				SetCurrentGameProgress();
		
		lastTimeScale = 1f;
		
		cameraMain.gameObject.SetActive(true);
		cameraUI.gameObject.SetActive(true);

		SoundManager.GetInstance().StopAudio(SoundManager.GetInstance().backgroundMusicChannel);
		SoundManager.GetInstance().StopAudio(SoundManager.GetInstance().npcSoundChannel);
		SoundManager.GetInstance().StopAudio(SoundManager.GetInstance().gameBgSoundChannel);

		inGameReference.HideScoreBoardInResultPage();

		// Load stadium
		
		GameObject stadiumParent;
		DataManager.StadiumInfo stadiumInfo;

		// Training uses its own scene root and stadium; every other mode uses the selected
		// stadium.
		if (DataManager.Instance.GetCurrentGameMode() == DataManager.GameMode.TRAINING)
		{
			stadiumParent = GameObject.Find(SceneController.Instance.trainingSceneName);
			stadiumInfo = DataManager.Instance.GetTrainingStadiumInfo();
		}
		else
		{
			stadiumParent = GameObject.Find(SceneController.Instance.inGameSceneName);
			stadiumInfo = DataManager.Instance.GetStadiumInfo(DataManager.Instance.SelectedStadiumID);
		}

		if (stadiumInfo != null)
		{
			var stadiumName = stadiumInfo.stadiumNameInGame;
			inGameReference.SetStadiumName(stadiumName);
			var stadiumObject =
				((GameObject)Instantiate(Resources.Load(stadiumInfo.stadiumPrefabPath))).transform;
			stadiumObject.parent = stadiumParent.transform;
			stadiumObject.localPosition = Vector3.zero;
			stadiumObject.name = stadiumName;

			// Tournament stadiums get the tournament's ad texture, other modes get the selected
			// court texture, and the training stadium gets neither.
			if (stadiumName != "StadiumTraining")
			{
				if (DataManager.Instance.GetCurrentGameMode() == DataManager.GameMode.TOURNAMENT)
				{
					StadiumController stadiumController	= stadiumObject.GetComponentInChildren<StadiumController>();
					stadiumController.UpdateStadiumAdsTexture(DataManager.Instance.SelectedTournament.stadiumAdsTexturePath);
				}
				else
				{
					DataManager.Instance.ChangeStadiumCourtTexture(stadiumObject, stadiumInfo.GetSelectedCourtID());
				}
			}

			// Index 0 holds the male mopper prefab and index 1 the female one.
			moppingPrefabs = new GameObject[2];
			moppingPrefabs[0] = Resources.Load(stadiumInfo.maleMopperPrefabPath) as GameObject;
			moppingPrefabs[1] = Resources.Load(stadiumInfo.femaleMopperPrefabPath) as GameObject;

			stadiumObject.GetComponentInChildren<Net>().Initialize(ballObject);
		}

        //get data from the data manager
        winningScore = DataManager.Instance.winningScore;
        // Match rules come from DataManager and replace the inspector values.
        winningGames = DataManager.Instance.winningGames;
        maxWinningScore = DataManager.Instance.GetMaxWinningScore();

		// Ball flight values are set here on every Initialize whatever the speed setting; the
		// setting changes only the time scale chosen below.
		ballObject.speedChangingRateWhenGoingUp = 0.75f;
		ballObject.speedChangingRateWhenGoingDown = 1.001f;
		ballObject.ballSpeed = 520f;
		ballObject.SetCurrentBallSpeedType(Ball.BallSpeedType.SLOW);
		
		// If the speed type matches none of the three cases, gameTimeScale keeps its previous
		// value (1 on first use).
		if (DataManager.Instance.GetSelectedGameSettingSpeedType() == DataManager.GameSettingSpeedType.SLOW ||
		    DataManager.Instance.GetCurrentGameMode() == DataManager.GameMode.TRAINING)
		{
			gameTimeScale = DataManager.Instance.gameSpeedSlow;
		}
		else if (DataManager.Instance.GetSelectedGameSettingSpeedType() == DataManager.GameSettingSpeedType.MEDIUM)
		{
			gameTimeScale = DataManager.Instance.gameSpeedMedium;
		}
		else if (DataManager.Instance.GetSelectedGameSettingSpeedType() == DataManager.GameSettingSpeedType.FAST)
		{
			gameTimeScale = DataManager.Instance.gameSpeedFast;
		}

		// A score change on either character redraws the scoreboard.
		playerCharacter.OnScoreChanged += UpdateScoreBoard;
		opponentCharacter.OnScoreChanged += UpdateScoreBoard;

		var characterManager = CharacterManager.Instance;
		var characterDatabase = CharacterDatabase.Instance;

		playerCharacterTransform =
			characterManager.CreateNewCharacter(characterDatabase, DataManager.Instance.playerCharacterID, false,
			                                    playerCharacter);
		opponentCharacterTransform =
			characterManager.CreateNewCharacter(characterDatabase, DataManager.Instance.computerCharacterID, true,
			                                    opponentCharacter);

		// Both characters hide the bag, bottle and towel and show every racket group for match
		// play.
		var playerPartController = playerCharacterTransform.GetComponentInChildren<CharacterPartController>();
		playerPartController.HideParts(
			new [] { CharacterPartController.CharacterPart.Bag, CharacterPartController.CharacterPart.Bottle, CharacterPartController.CharacterPart.Towel }
		);
		playerPartController.ShowRacquetGroup(CharacterPartController.RacketGroup.All);
		playerPartController.SetCurrentCharacterStatus(playerCharacter);

		var opponentPartController = opponentCharacterTransform.GetComponentInChildren<CharacterPartController>();
		opponentPartController.HideParts(
			new [] { CharacterPartController.CharacterPart.Bag, CharacterPartController.CharacterPart.Bottle, CharacterPartController.CharacterPart.Towel }
		);
		opponentPartController.ShowRacquetGroup(CharacterPartController.RacketGroup.All);
		opponentPartController.SetCurrentCharacterStatus(opponentCharacter);
		
		var playerData = characterDatabase.GetCharacterDataByID(DataManager.Instance.playerCharacterID);
		playerCharacter.SetCharacterName(playerData.characterName);
		playerCharacter.SetCharacterHandednessType(playerData.characterHandednessType);

		var opponentData = characterDatabase.GetCharacterDataByID(DataManager.Instance.computerCharacterID);
		opponentCharacter.SetCharacterName(opponentData.characterName);
		opponentCharacter.SetCharacterHandednessType(opponentData.characterHandednessType);
		// The opponent's AI is configured from its database entry.
		opponentData.SetUpCharacterAI(opponentCharacter.GetComponent<CharacterAI>());

		Camera.main.fieldOfView = gameCameraFieldOfView;
		CameraManager.Instance.SetGameCameraView(Camera.main, CameraManager.Instance.cameraForInGame);

		// ResetGame must run before StartNewGame. It clears the scores and, unless a match is
		// resuming, sets games to -1 so StartNewGame starts at game 0.
		ResetGame();
		
		SceneController.Instance.StartCoroutine("HideLoadingScreen");
		
		// StartNewGame gives the serve to the other character, so a random pick here gives a
		// random first server; when resuming, the saved server overrides this.
		StartNewGame(Random.value >= 0.5f ? playerCharacter : opponentCharacter);

		if (KLSGLoseUI != null && KLSGWinUI != null)
			{
			KLSGLoseUI.SetActive(false);
			KLSGWinUI.SetActive(false);
		}
	}

	
	void Update()
	{
		// Debug builds only: with three or more touches, lifting the first touch on the left half
		// of the screen wins the match for the player, and on the right half for the opponent.
		if (Debug.isDebugBuild)
		{
			if (Input.touchCount >= 3)
			{
				if (Input.GetTouch(0).position.x < Screen.width * 0.5f)
				{
					if (Input.GetTouch(0).phase == TouchPhase.Ended)
					{
						StartCoroutine("WinThisMatch", playerCharacter);
					}
				}
			}

			if (Input.touchCount >= 3)
			{
				if (Input.GetTouch(0).position.x >= Screen.width * 0.5f)
				{
					if (Input.GetTouch(0).phase == TouchPhase.Ended)
					{
						StartCoroutine("WinThisMatch", opponentCharacter);
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns main's position with one axis copied from target. For example, main at (1,2,3),
	/// target at (5,6,7) and axis "y" give (1,6,3); any other axis string returns main's position
	/// unchanged.
	/// </summary>
	public Vector3 FocusAxis(GameObject main, GameObject target, string axis)
	{
		Vector3 res = main.transform.position;
		
		switch(axis)
		{
			case "x":
			res.x = target.transform.position.x;
			break;
			
			case "y":
			res.y = target.transform.position.y;
			break;
			
			case "z":
			res.z = target.transform.position.z;
			break;
			
			default:
			break;
		}
		
		return res;
		
	}

	/// <summary>
	/// Starts a game after winner took the last one, or after a random pick at match start; the
	/// other character serves first. It advances games or restores a saved tournament's scores,
	/// clears the mopping flag, and starts a round if the match is still on.
	/// </summary>
	public void StartNewGame(CharacterStatus winner)
	{
		Debug.Log(winner);

		var loser = winner == playerCharacter ? opponentCharacter : playerCharacter;
		
		// games is -1 right after ResetGame, so the first game of a match lands on index 0 here
		// rather than going through the increment.
		if (games < 0)
		{
			games = 0;
		}
		else if (DataManager.Instance.exitGameBoolean)
		{
			// When resuming, every game up to the saved index gets its scores written back to the
			// scoreboard and the CurrentScore arrays. For example, a saved "21:15,7:4" gives games
			// 1 with scores 21/15 and 7/4. The name and flag data sit inside the loop, so they are
			// set again for each game.
			int ctr;
			
			for(ctr = 0; ctr <= games; ++ctr)
			{
				playerScoreTextList[ctr].text = splitGameScore[(ctr*2)];
				playerCharacter.CurrentScore[ctr] = int.Parse(splitGameScore[(ctr*2)]);
				Debug.Log(splitGameScore[(ctr*2)]);
				
				var playerCharaData = CharacterDatabase.Instance.GetCharacterDataByID(DataManager.Instance.playerCharacterID);
				inGameReference.playerNameFontRef[0].text = playerCharaData.characterShortName;
				inGameReference.SetPlayerFlagIntoScoreBoard(playerCharaData.GetCountryTexturePath());
				inGameReference.SetPlayerFlagIntoFinalScoreBoard(playerCharaData.GetCountryTexturePath());
				inGameReference.SetPlayerCharacterData(playerCharaData);
				
				opponentScoreTextList[ctr].text = splitGameScore[(ctr*2)+1];
				opponentCharacter.CurrentScore[ctr] = int.Parse(splitGameScore[((ctr*2)+1)]);
				Debug.Log(splitGameScore[(ctr*2)+1]);
				
				var computerCharaData = CharacterDatabase.Instance.GetCharacterDataByID(DataManager.Instance.computerCharacterID);
				inGameReference.computerNameFontRef[0].text = computerCharaData.characterShortName;
				inGameReference.SetComputerFlagIntoScoreBoard(computerCharaData.GetCountryTexturePath());
				inGameReference.SetComputerFlagIntoFinalScoreBoard(computerCharaData.GetCountryTexturePath());
				inGameReference.SetComputerCharacterData(computerCharaData);
			}
			
			// A saved value of "1" makes the player the "loser" who serves; any other value gives
			// the serve to the opponent.
			if(tempServerTurn == "1")
				loser = playerCharacter;
			
			else
				loser = opponentCharacter;
		}
		else
		{
			// Normal path: the next game uses the next slot in CurrentScore.
			games++;
		}
		
		callMopping = false;
		
		// Item availability is checked against the new game index.
		if (JsPlusManager.Instance != null)
		{
			JsPlusManager.Instance.CheckItem(games);
		}
		
		// When resuming, the hold value comes from entry games*2+1 of the saved item pairs. A
		// count of zero switches to the empty-slot image and hides the amount label.
		// exitGameBoolean is then cleared so later games take the normal path.
		if(DataManager.Instance.exitGameBoolean == true)
		{
			var itemHoldValue = int.Parse(splitJsPlusItem[((games*2)+1)]);
			JsPlusManager.Instance.SetItemHoldValue(itemHoldValue);
			if(itemHoldValue == 0)
			{
				JsPlusManager.Instance.ChangeJSPlusItem("js_newSlot");
				JsPlusManager.Instance.amount.gameObject.SetActive(false);
			}
				
			else
			{
				JsPlusManager.Instance.amount.text = " X " + itemHoldValue.ToString();
			}
		
			DataManager.Instance.exitGameBoolean = false;
		}
		
		if(winner == opponentCharacter)
			Debug.Log(winner);
		else
			Debug.Log(winner);
		
		UpdateScoreBoard();
		
		// In the first round of a match, RunStartingNewRound shows the starter message instead.
		if (!firstRound)
		{
			ShowBallStarterMessage(loser);
		}

		// After WinThisMatch, endMatch is false and no round starts until ResetGame.
		if (endMatch)
		{
			StartNewRound(loser);
		}
		
		if(OnNewGameStarted != null)
		{
			OnNewGameStarted();
		}
	}

	void OnBeginningFadingOutComplete()
	{
		// Starts a round with a server chosen at random.
		StartNewRound(Random.value >= 0.5f ? playerCharacter : opponentCharacter);
	}

	/// <summary>
	/// Moves the server indicator to the starter's name row, colours the message bar blue for the
	/// player or red for the opponent, and shows the translated starter text. A null or unknown
	/// starter changes nothing.
	/// </summary>
	public void ShowBallStarterMessage(CharacterStatus ballStarter)
	{
		if (ballStarter == playerCharacter)
		{
			serverTurn.transform.position = FocusAxis(serverTurn.gameObject, playerNameText.gameObject, "y");
			ChangeSpriteTexture(gameMessageBar, spriteAtlas, "status-blue");
			ShowGameMessage(TranslateManager.Instance.TranslateSelectedTextOnly(playerCharacter.GetCharacterName(), 2) + TranslateManager.Instance.TranslateSelectedTextOnly(" starts.", 1));
		}
		else if (ballStarter == opponentCharacter)
		{
			serverTurn.transform.position = FocusAxis(serverTurn.gameObject, opponentNameText.gameObject, "y");
			ChangeSpriteTexture(gameMessageBar, spriteAtlas, "status-red");
			ShowGameMessage(TranslateManager.Instance.TranslateSelectedTextOnly(opponentCharacter.GetCharacterName(), 2) + TranslateManager.Instance.TranslateSelectedTextOnly(" starts.", 1));
		}
	}

	public virtual void StartNewRound(CharacterStatus ballStarter)
	{
		// Hides the landing marker far off the court and blocks ground checks before the setup
		// coroutine starts.
		ballTouchingGroundMarker.transform.position = new Vector3(9999f, 9999f, 9999f);
		isWaitingToStartNewRound = true;
		StartCoroutine("WaitToStartNewRound", ballStarter);
	}
	
	
	/// <summary>
	/// Sets up one round and ends by running RunStartingNewRound once the transition ends. It shows
	/// a slide transition except in the first round and in tutorials, resets ball, net and both
	/// characters, and disables input and movement. It then assigns the server, opens only the
	/// legal service box and places the ball in the server's hand.
	/// </summary>
	public System.Collections.IEnumerator WaitToStartNewRound(CharacterStatus ballStarter)
	{
		if (blackScreenObject == null)
		{
			var blackScreenGameObject = Instantiate(Resources.Load("Prefabs/Effects/TransitionPage")) as GameObject;
			blackScreenObject = blackScreenGameObject.GetComponent<BlackScreen>();
			blackScreenObject.targetCamera = cameraUI;
		}

		// Only rounds after the first slide the black screen in; the first round is revealed by
		// the fade below.
		if (!firstRound && !tutorialMode)
		{
			yield return StartCoroutine(blackScreenObject.SlideIn());

			ShowGameMessage(string.Empty);
		}

		Debug.Log("--- Start New Round ---");
		
		// Both characters drop their ball data, end any supershot and stop preparing a hit, so no
		// state from the previous rally reaches the new one.
		ballObject.targetNet.Reset();
		ballObject.Reset();

		playerCharacter.ClearBallData();
		playerCharacter.DeactivateSupershot();
		playerDetectionArea.BreakSupershot();
		playerDetectionArea.StopPreparingHittingBall();

		opponentCharacter.ClearBallData();
		opponentCharacter.DeactivateSupershot();
		opponentDetectionArea.BreakSupershot();
		opponentDetectionArea.StopPreparingHittingBall();

		playerCharacter.StopMoving();
		opponentCharacter.StopMoving();

		// Input, detection areas and movement stay off until RunStartingNewRound. The server's
		// movement stays off even then, until OnBallHit sees the serve.
		InputManager.Instance.SetIsPlayerInputEnabled(false);
		playerDetectionArea.enabled = false;
		opponentDetectionArea.enabled = false;

		playerCharacter.DisableMovement();
		opponentCharacter.DisableMovement();

		CurrentStarter = ballStarter;
		CurrentHitter = null;
		// With isScoreAdded false, WaitToCheckOutside can award exactly one point for the coming
		// rally.
		isServeBall = true;
		isScoreAdded = false;
		hasTouchedGround = false;
		isBallOutside = false;
		isOnWhoseCourt = CharacterStatus.CharacterType.NONE;

		Debug.Log("--- Setup Completed ---");

		// Every tagged area is marked outside first, so CheckCharacterTurn can mark a single
		// service box as the valid landing zone for the serve.
		var areaCheckerObjectList = GameObject.FindGameObjectsWithTag("AreaChecker");
		foreach (var areaCheckerObject in areaCheckerObjectList)
		{
			var areaCheckerComponent = areaCheckerObject.GetComponent<AreaChecker>();
			if (areaCheckerComponent != null)
			{
				areaCheckerComponent.SetIsOutside(true);
			}
		}

		CheckCharacterTurn(CurrentStarter);

		playerCharacter.AnimationControllerComponent.Idle(0.1f);
		opponentCharacter.AnimationControllerComponent.Idle(0.1f);

		if (ballObject != null)
		{
			// The server marker is parented to the server and sits 2 units above them.
			serverMarker.SetActive(true);
			serverMarker.transform.rotation = Quaternion.identity;
			serverMarker.transform.parent = CurrentStarter.transform;
			serverMarker.transform.localPosition = new Vector3(-0.025f, 2.0f, 0.15f);

			// The ball goes into the server's hand: 0.27 to the side of the racket hand, 0.6
			// forward and 1.045 up from the server, turned 90 degrees on x. A character with
			// neither handedness gets no side offset.
			var servingBallPos = CurrentStarter.transform.position;

			if (CurrentStarter.GetCharacterHandednessType() == CharacterDatabase.HandednessType.LEFT_HANDED)
			{
				servingBallPos += CurrentStarter.transform.right * 0.27f;
			}
			else if (CurrentStarter.GetCharacterHandednessType() == CharacterDatabase.HandednessType.RIGHT_HANDED)
			{
				servingBallPos -= CurrentStarter.transform.right * 0.27f;
			}
			servingBallPos += CurrentStarter.transform.forward * 0.6f;
			servingBallPos += Vector3.up * 1.045f;
			ballObject.transform.position = servingBallPos;
			ballObject.transform.eulerAngles = new Vector3(90, 0, 0);
		}

		playerUI.ShowStatusBar(true);
		CurrentStarter.OnBecameBallStarter();

		// ballPositionSign starts as the ball's half at the serve, the value WaitToCheckOutside
		// later compares with where it lands.
		ballObject.UpdatePositionSign();
		ballPositionSign = ballObject.GetPositionSign();

		gameMessageBar.enabled = false;

		// Setup finishes in one of three ways: tutorials go on at once, the first round fades in
		// from black with OnNewRoundSetupComplete as the fade callback, and later rounds wait for
		// the slide-out.
		if(tutorialMode)
		{
			OnNewRoundSetupComplete();
		}
		else if (firstRound)
		{
			FadingManager.FadeOut(blackScreenForFadingSprite, Color.black, 0.5f, OnNewRoundSetupComplete);
		}
		else
		{
			yield return StartCoroutine(blackScreenObject.SlideOut());

			OnNewRoundSetupComplete();
		}

		// The transition object is destroyed after every setup, and the null check at the top
		// creates a new one next round.
		Destroy(blackScreenObject.gameObject);

		// The game speed is applied only here, after setup, so any earlier time scale is
		// overwritten each round.
		Time.timeScale = gameTimeScale;
		
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Places both characters for the serve from the server's score parity in the current game:
	/// even serves from the right point, odd from the left, with the receiver diagonally opposite.
	/// For example, the player at 4 serves from the right and opponentServiceLeftArea opens, while
	/// the opponent at 7 stands on opponentStartRightPoint and playerServiceLeftArea opens.
	/// </summary>
	public virtual void CheckCharacterTurn(CharacterStatus CurrentStarter)
	{
		if (CurrentStarter == playerCharacter)
		{
			serverTurnIndicator = 1f;
			
			if (playerCharacter.CurrentScore[games] % 2 == 0)
			{
				playerCharacter.SetStartingPoint(playerStartRightPoint);
				opponentCharacter.SetStartingPoint(opponentStartLeftPoint);
				opponentServiceLeftArea.SetIsOutside(false);
			}
			else
			{
				playerCharacter.SetStartingPoint(playerStartLeftPoint);
				opponentCharacter.SetStartingPoint(opponentStartRightPoint);
				opponentServiceRightArea.SetIsOutside(false);
			}

			playerCharacter.AnimationControllerComponent.CurrentIdleState = AnimationController.IdleState.Serving;
			opponentCharacter.AnimationControllerComponent.CurrentIdleState = AnimationController.IdleState.Receiving;
		}
		else
		{
			serverTurnIndicator = 0f;
			
			if (opponentCharacter.CurrentScore[games] % 2 == 0)
			{
				playerCharacter.SetStartingPoint(playerStartRightPoint);
				opponentCharacter.SetStartingPoint(opponentStartLeftPoint);
				playerServiceRightArea.SetIsOutside(false);
			}
			else
			{
				playerCharacter.SetStartingPoint(playerStartLeftPoint);
				opponentCharacter.SetStartingPoint(opponentStartRightPoint);
				playerServiceLeftArea.SetIsOutside(false);
			}

			playerCharacter.AnimationControllerComponent.CurrentIdleState = AnimationController.IdleState.Receiving;
			opponentCharacter.AnimationControllerComponent.CurrentIdleState = AnimationController.IdleState.Serving;
		}

		// After placement both characters face each other.
		playerCharacterTransform.LookAt(opponentCharacterTransform);
		opponentCharacterTransform.LookAt(playerCharacterTransform);
	}

	private void OnNewRoundSetupComplete()
	{
		StartCoroutine("RunStartingNewRound");
	}


	/// <summary>
	/// Finishes the round setup. In the first round it shows the starter message for 0.8 seconds of
	/// scaled time, then enables detection and the receiver's movement, fires OnRoundStart and
	/// reopens input. Swipe input opens only when the player serves.
	/// </summary>
	public virtual System.Collections.IEnumerator RunStartingNewRound()
	{
		if(firstRound)
		{
			ShowBallStarterMessage(CurrentStarter);

			yield return new WaitForSeconds(0.8f);
			
			ShowGameMessage(string.Empty);

			gameMessageBar.enabled = false;
		}

		playerDetectionArea.enabled = true;
		opponentDetectionArea.enabled = true;
		// Enables whichever character is not serving: the player if the opponent serves, otherwise
		// the opponent.
		if(playerCharacter != CurrentStarter)
		{
			playerCharacter.EnableMovement();
		}
		else if (opponentCharacter != CurrentStarter)
		{
			opponentCharacter.EnableMovement();
		}

		if(OnRoundStart != null)
		{
			OnRoundStart();
		}

		if (firstRound)
		{
			firstRound = false;
		}

		isWaitingToStartNewRound = false;  // avoid to jump out automatically

		InputManager.Instance.SetIsPlayerInputEnabled(true);
		
		if (CurrentStarter == playerCharacter)
		{
			InputManager.Instance.EnableSwipe = true;
		}
		
		CurrentHitter = null;
	}

	/// <summary>
	/// Fires OnRoundEnd even for a null winner, which stops the round timer, and then ends. For a
	/// real winner it waits one second, shows the message and sound, and adds the point. It then
	/// either hands over to the game-end checks or plays the point cutscene and an optional rest
	/// cutscene before the next round.
	/// </summary>
	public virtual System.Collections.IEnumerator TellWinner(CharacterStatus winner)
	{
		if(OnRoundEnd != null)
		{
			OnRoundEnd(winner);
		}

		if(winner == null)
		{
			yield break;
		}

		yield return  new  WaitForSeconds(1f);

		if(winner == playerCharacter)
		{
			serverTurn.transform.position = FocusAxis(serverTurn.gameObject, playerNameText.gameObject, "y");
			ChangeSpriteTexture(gameMessageBar, spriteAtlas, "status-blue");
			ShowGameMessage(TranslateManager.Instance.TranslateSelectedTextOnly(playerCharacter.GetCharacterName(), 2) + TranslateManager.Instance.TranslateSelectedTextOnly(" wins!", 1));
			
			// Play cheering win sound, depends on how long the round lasted
			// if the round is short --- play a lower volume clip
			// if the round is long --- play a higher volume clip
			
			if (roundTime > 10)
			{
				// More than 10 seconds of play picks a random medium cheer, otherwise a random low
				// cheer; an empty clip list plays nothing.
				if (mediumCheeringSoundClipNames.Length > 0)
				{
					SoundManager.GetInstance().PlayAudio(mediumCheeringSoundClipNames[Random.Range(0, mediumCheeringSoundClipNames.Length)], 
					SoundManager.GetInstance().npcSoundChannel);
				}
			}				
			else 
			{
				if (lowCheeringSoundClipNames.Length > 0)
				{
					SoundManager.GetInstance().PlayAudio(lowCheeringSoundClipNames[Random.Range(0, lowCheeringSoundClipNames.Length)],
					SoundManager.GetInstance().npcSoundChannel);
				}
			}
		}
		else if(winner == opponentCharacter)
		{
			serverTurn.transform.position = FocusAxis(serverTurn.gameObject, opponentNameText.gameObject, "y");
			ChangeSpriteTexture(gameMessageBar, spriteAtlas, "status-red");
			ShowGameMessage(TranslateManager.Instance.TranslateSelectedTextOnly(opponentCharacter.GetCharacterName(), 2) + TranslateManager.Instance.TranslateSelectedTextOnly(" wins!", 1));

			SoundManager.GetInstance().PlayAudio("7.point_Lose", SoundManager.GetInstance().npcSoundChannel);
		}

		// The point is added at the current game index before the game-end check, which reads the
		// same index.
		winner.AddScore(games);

		playerUI.ShowStatusBar(false);

		// When the point ends the game, CheckWinnerInThisGame takes over and no round starts here;
		// the next game's first round comes through StartNewGame.
		if(!CheckWinnerInThisGame(winner))
		{
			if (winner == playerCharacter)
			{
				yield return StartCoroutine(CutsceneManager.Instance.PlayCutscene(CutsceneManager.Cutscene.PointWin));
			} 
			else 
			{
				yield return StartCoroutine(CutsceneManager.Instance.PlayCutscene(CutsceneManager.Cutscene.PointLose));
			}
			
			// The rest cutscene plays once per game, at the first point where either score equals
			// 11, before the next round begins.
			if(opponentCharacter.CurrentScore[games] == 11
			   || playerCharacter.CurrentScore[games] == 11)
			{
				if(!callMopping)
				{
					ShowGameMessage(string.Empty);

					gameMessageBar.enabled = false;
					
					callMopping = true;//!<---  prevent from casting call mopping function again and again at 11
					
					yield return StartCoroutine(CutsceneManager.Instance.PlayCutscene(CutsceneManager.Cutscene.Rest));
				}
			}
			// The point winner serves the next round.
			StartNewRound(winner);
		}
	}

	/// <summary>
	/// Returns true when winner has taken the current game. For the player it first fires the win
	/// and per-game achievement hooks. For either side it then shows the game message, adds a won
	/// game and starts the match-end or next-game sequence.
	/// </summary>
	private bool CheckWinnerInThisGame(CharacterStatus winner)
	{
		if(CheckWinningPoint(winner))
		{
			if(winner == playerCharacter)
			{
				if(OnWin != null)
				{
					OnWin(winner.CurrentScore[games]);
				}
				
				if(!isAlreadySmash)
				{
					if(OnWinWithoutSmash != null)
						OnWinWithoutSmash();
				}
				else
				{
					isAlreadySmash = false;
				}
				
				if(!isAlreadySuperShot)
				{
					if(onWinWithoutSuperShot != null)
					{
						onWinWithoutSuperShot();
					}
				}
				else
				{
					isAlreadySuperShot = false;
				}
				
				Debug.Log(SuperShotCount + " +++++++++++++++++++++++++++++ " + winner.CurrentScore[games]);
				
				// True when every point of the game came from supershots or from opponent errors
				// counted in WaitToCheckOutside. For example, 15 supershots and 6 assists meet a
				// score of 21. Both counts reset afterwards.
				if(SuperShotCount + opponentAssistScoreCount >= winner.CurrentScore[games])
				{
					if(onWinWithSuperShotForAllTheGames != null)
					{
						onWinWithSuperShotForAllTheGames();
					}
				}
				
				SuperShotCount = 0;
				opponentAssistScoreCount = 0;

				// Only a literal 21-0 counts as perfect, whatever winningScore is, and only the
				// slow and fast settings have a hook.
				if(playerCharacter.CurrentScore[games] == 21 && opponentCharacter.CurrentScore[games] == 0)
				{
					if((DataManager.Instance.GetSelectedGameSettingSpeedType() == DataManager.GameSettingSpeedType.SLOW))
					{
						if(OnWinPerfectSlow != null)
						{
							OnWinPerfectSlow();
						}
					}
					if((DataManager.Instance.GetSelectedGameSettingSpeedType() == DataManager.GameSettingSpeedType.FAST))
					{
						if(OnWinPerfectFast != null)
						{
							OnWinPerfectFast();
						}
					}
				}

				ChangeSpriteTexture(gameMessageBar, spriteAtlas, "status-blue");
				ShowGameMessage(TranslateManager.Instance.TranslateSelectedTextOnly(playerCharacter.GetCharacterName(), 2) + TranslateManager.Instance.TranslateSelectedTextOnly(" wins in this Game!", 1));
			}

			else if(winner == opponentCharacter)
			{
				ChangeSpriteTexture(gameMessageBar, spriteAtlas, "status-red");
				ShowGameMessage(TranslateManager.Instance.TranslateSelectedTextOnly(opponentCharacter.GetCharacterName(), 2) + TranslateManager.Instance.TranslateSelectedTextOnly(" wins in this Game!", 1));
			}

			// CheckWinnerInThisMatch must follow AddWinningGame, since it compares the updated
			// WinningGames with winningGames.
			winner.AddWinningGame();

			CheckWinnerInThisMatch(winner);
			
			// Runs for either winner. OnNoMove fires if the flag was never set this game;
			// otherwise the flag is reset for the next game.
			if(!isAlreadyMove && OnNoMove != null)
			{
				OnNoMove();
			}
			else
			{
				isAlreadyMove = false;
			}
			
			// A side flag that is still true fires its hook, and a cleared one is set back to true
			// for the next game.
			if (onlyHitFromLeft && OnOnlyReturnFromLeft != null)
			{
				OnOnlyReturnFromLeft();
			}
			else
			{
				onlyHitFromLeft = true;
			}
			
			if (onlyHitFromRight && OnOnlyReturnFromRight != null)
			{
				OnOnlyReturnFromRight();
			}
			else
			{
				onlyHitFromRight = true;
			}

			return true;
		} 

		return false;
	}
	


	
	/// <summary>
	/// A game is won at winningScore or more with a two-point lead, or on reaching maxWinningScore.
	/// With 21 and 30: 21-19 wins, 21-20 and 29-28 do not, and 30-29 does.
	/// </summary>
	private bool CheckWinningPoint(CharacterStatus winner)
	{
		var scoreDifference =
			Mathf.Abs(playerCharacter.CurrentScore[games] - opponentCharacter.CurrentScore[games]);
		var hasMaxWinningScore = scoreDifference >= 2 || winner.CurrentScore[games] == maxWinningScore;
		if (winner.CurrentScore[games] >= winningScore && hasMaxWinningScore)
		{
			return true;
		}
		return false;
	}
	

	/// <summary>
	/// The match ends when the winner's won games reach winningGames, for example on a second game
	/// won with winningGames 2. Otherwise the game-win cutscene leads to the next game.
	/// </summary>
	private bool CheckWinnerInThisMatch(CharacterStatus winner)
	{
		if (winner.WinningGames >= winningGames)
		{
			StartCoroutine(WinThisMatch(winner));
			return true;
		}
		else
		{
			StartCoroutine(PlayGameWinAnimation(winner));
			return false;
		}
	}
	
	
	/// <summary>
	/// Plays the point cutscene for the game winner, parks both characters at (999,999,999) away
	/// from the court, and waits for a click before starting the next game.
	/// </summary>
	private IEnumerator PlayGameWinAnimation(CharacterStatus winner)
	{
		if (winner == playerCharacter)
		{
			yield return StartCoroutine(CutsceneManager.Instance.PlayCutscene(CutsceneManager.Cutscene.PointWin));
		} 
		else 
		{
			yield return StartCoroutine(CutsceneManager.Instance.PlayCutscene(CutsceneManager.Cutscene.PointLose));
		}

		playerCharacterTransform.position = new Vector3(999f, 999f, 999f);
		opponentCharacterTransform.position = new Vector3(999f, 999f, 999f);
		
		StartCoroutine("WaitToStartNewGame", winner);
	}


	
	
	/// <summary>
	/// Polls every frame for a primary mouse press, then starts the next game with the winner, so
	/// the loser serves first.
	/// </summary>
	private System.Collections.IEnumerator WaitToStartNewGame(CharacterStatus winner)
	{
		while (!Input.GetMouseButtonDown(0))
		{
			yield return null;
		}

		StartNewGame(winner);
	}

	/// <summary>
	/// Ends the match: clears endMatch, plays the match cutscene and shows the result. It applies
	/// mode rewards, such as unlocking the next exhibition character or marking a tournament win,
	/// or fires the loss hooks. It then clears carried items, records finalWinner, triggers
	/// achievements, parks the characters and fades to black before the result screen.
	/// </summary>
	private System.Collections.IEnumerator WinThisMatch(CharacterStatus winner)
	{
		Transform cameraForScene = null;
		Transform characterForScene = null;
		var clipNameForScene = string.Empty;

		var fadeDuration = 0.2f;

		endMatch = false;
		
		ShowGameMessage(string.Empty);

		gameMessageBar.enabled = false;
		
		inGameReference.ShowPlayerStatus(false);
		if (winner == playerCharacter)
		{
			cameraForScene = CameraManager.Instance.cameraForWinningMatch;
			characterForScene = CameraManager.Instance.characterForWinningMatch;
			clipNameForScene = "champion_match_win";
			if (highCheeringSoundClipNames.Length > 0)
			{
				SoundManager.GetInstance().PlayAudio(highCheeringSoundClipNames[Random.Range(0,
				                                                                                     highCheeringSoundClipNames.Length)],
				                                       SoundManager.GetInstance().npcSoundChannel);
			}

			yield return StartCoroutine(CutsceneManager.Instance.PlayCutscene(CutsceneManager.Cutscene.MatchWin));

			// On the KLSG platform, the win panel replaces the message bar text.
			if (SetupManager.Instance.selectedPlatformType == SetupManager.PlatformType.KLSG)
			{
				if (KLSGLoseUI != null && KLSGWinUI != null)
				{
					KLSGWinUI.SetActive(true);
					KLSGLoseUI.SetActive(false);
				}
			}
			else
			{
				ChangeSpriteTexture(gameMessageBar, spriteAtlas, "status-blue");
				ShowGameMessage(TranslateManager.Instance.TranslateSelectedTextOnly(playerCharacter.GetCharacterName(), 2) + TranslateManager.Instance.TranslateSelectedTextOnly(" wins in this Match!!!", 1));
			}

			switch (DataManager.Instance.GetCurrentGameMode())
			{
				case DataManager.GameMode.EXHIBITION:
					// Unlocking needs unlocking enabled and a match played to
					// unlockCharacterScore, and a next-level ID of 0 means there is none. The
					// unlocked character becomes the next opponent and is saved. OnUnlockCharacter
					// fires only when this manager's winningScore is 21.
					if (DataManager.Instance.canUnlockCharacters && DataManager.Instance.winningScore == unlockCharacterScore)
					{
						var nextLevelCharacterID =
							CharacterDatabase.Instance.GetNextLevelCharacter(DataManager.Instance.computerCharacterID);
						if (nextLevelCharacterID != 0)
						{
							DataManager.Instance.UnlockCharacter(nextLevelCharacterID);
							DataManager.Instance.computerCharacterID = nextLevelCharacterID;
							DataManager.Instance.SaveCurrentCharacterSelection();
							DataManager.Instance.SaveCharacterToBeChallenged(nextLevelCharacterID);

							if(OnUnlockCharacter != null && winningScore == 21)
								OnUnlockCharacter();
						}
					}
				
					if(OnWinExhibition != null)
						OnWinExhibition();
					break;
				
				case DataManager.GameMode.TOURNAMENT:
					Debug.LogWarning("GameManager : GetAdvancedPlayers");
					DataManager.Instance.SetHasWonTournament(true);
					DataManager.Instance.GetIsThirdPlaceMatch();
					break;
			}
		}
		else if(winner == opponentCharacter)
		{
			yield return StartCoroutine(CutsceneManager.Instance.PlayCutscene(CutsceneManager.Cutscene.MatchLose));

			switch (DataManager.Instance.GetCurrentGameMode())
			{
				case DataManager.GameMode.EXHIBITION:
					if(OnLoseExhibition != null)
						OnLoseExhibition();
					break;
				
				case DataManager.GameMode.TOURNAMENT:
					if(OnLoseTournament != null)
						OnLoseTournament();
					break;
			}

			// On the KLSG platform, the lose panel replaces the message bar text.
			if (SetupManager.Instance.selectedPlatformType == SetupManager.PlatformType.KLSG)
			{
				if (KLSGLoseUI != null && KLSGWinUI != null)
				{
					KLSGWinUI.SetActive(false);
					KLSGLoseUI.SetActive(true);
				}
			}
			else
			{
				ChangeSpriteTexture(gameMessageBar, spriteAtlas, "status-red");
				ShowGameMessage(TranslateManager.Instance.TranslateSelectedTextOnly(opponentCharacter.GetCharacterName(), 2) + TranslateManager.Instance.TranslateSelectedTextOnly(" wins in this Match!!!", 1));
			}
		}

		DataManager.Instance.ClearItemCarryedList();
		
		// Tournament matches apply the stamina drop whichever side won.
		if (DataManager.Instance.GetCurrentGameMode() == DataManager.GameMode.TOURNAMENT)
		{
			DataManager.Instance.SetStaminaDrop();
		}
		
		finalWinner = winner;

		AchievementManager.Instance.CallAchievement();
		
		playerCharacterTransform.position = new Vector3(999f, 999f, 999f);
		opponentCharacterTransform.position = new Vector3(999f, 999f, 999f);
			
		// When the fade finishes, OnWinningMatchFadingOutComplete starts the wait for a rematch.
		FadingManager.FadeOut(blackScreenForFadingSprite, Color.black, fadeDuration, OnWinningMatchFadingOutComplete);
	}

	private void OnWinningMatchFadingOutComplete()
	{
		StartCoroutine("WaitToStartNewMatch");
	}

	/// <summary>
	/// Shows the result UI, plays looping result music at full volume and polls each frame until
	/// Rematch sets rematch. The match then restarts with fresh scores and a random first server.
	/// </summary>
	private System.Collections.IEnumerator WaitToStartNewMatch()
	{
		scoreBoard.SetActive(false);

		inGameReference.ShowFinishMatchUI(true);
		
		if (JumpSmashChartboostManager.Instance != null)
		{
			JumpSmashChartboostManager.Instance.ShowChartboost();
		}
		
		SoundManager.GetInstance().LoadAudioByPath("BackgroundMusic/_result_music");
		SoundManager.GetInstance().PlayAudio("_result_music", SoundManager.GetInstance().gameBgSoundChannel, true);
		SoundManager.GetInstance().AudioVolume(SoundManager.GetInstance().gameBgSoundChannel, 1f);

		while (!rematch)
		{
			yield return null;
		}

		// Reset Score, and Game Records
		ResetGame();
		StartNewGame(Random.value >= 0.5f ? playerCharacter : opponentCharacter);
	}
	
	/// <summary>
	/// Resets the result UI and firstRound so the next match opens with the fade-in, then releases
	/// WaitToStartNewMatch.
	/// </summary>
	public void Rematch()
	{
		ShowGameMessage(string.Empty);

		inGameReference.HideScoreBoardInResultPage();
		inGameReference.ShowPlayerStatus(true);
		firstRound = true;
		rematch = true;
	}

	/// <summary>
	/// Runs for every hit. It records the hitter, counts hits since the last bounce, tracks the
	/// player's service side and tells the serve apart from rally shots. When the player hits it
	/// lets the AI plan a return, then moves the landing marker to the ball's predicted target.
	/// </summary>
	public virtual void OnBallHit(CharacterStatus hitter)
	{
		CurrentHitter = hitter;

		++hitCount;
		
		if(hitter.characterType == CharacterStatus.CharacterType.PLAYER)
		{
			RaycastHit hit;
			hit = new RaycastHit();
			// Casts 500 units straight down from the ball's local position against layer 15 only.
			// Over the player's left service area it clears onlyHitFromRight, and over the right
			// one it clears onlyHitFromLeft.
			var layerMask = 1 << 15;
			if (Physics.Raycast (Instance.ballObject.transform.localPosition, -Vector3.up, out hit, 500, layerMask))
			{
				Debug.Log(hit.transform.name);

				if (hit.transform.name == "Area_PlayerServiceLeft")
				{
					onlyHitFromRight = false;
				}
       		
				if (hit.transform.name == "Area_PlayerServiceRight")
				{
					onlyHitFromLeft = false;
				}
			}
		}
		
		if (OnHitBeforeDrop != null)
		{
			OnHitBeforeDrop(hitCount);
		}

        // The server's first hit is the serve: the marker hides, the server may move, and
        // CurrentStarter becomes null so every later hit takes the rally branch. That branch opens
        // the whole court on both sides as inside.
        if (CurrentHitter == CurrentStarter)
        {
			serverMarker.SetActive(false);
            CurrentStarter.EnableMovement();
            CurrentStarter = null;

			playerCharacter.AnimationControllerComponent.CurrentIdleState = AnimationController.IdleState.Normal;
			opponentCharacter.AnimationControllerComponent.CurrentIdleState = AnimationController.IdleState.Normal;

			if (OnServeBall != null)
			{
				OnServeBall();
			}

            isServeBall = true;
        }
        else
        {
			isServeBall = false;
			isDance = false;
			playerCourtArea.SetIsOutside(false);
			opponentCourtArea.SetIsOutside(false);
		}

		// OnDance can only fire on the serve, because the rally branch above clears isDance.
		if (isServeBall && isDance)
		{
			if (OnDance != null)
			{
				OnDance();
			}
		}

		hitter.TriggerCharacterHitBall();

		// After a player hit, the AI either prepares a return and reports a planned smash, or
		// moves behind the ball target. Swipe input stays closed until the opponent hits back.
		if (hitter == playerCharacter)
		{
			var opponentAI = opponentCharacter.GetComponent<CharacterAI>();
			if (!opponentAI.CheckChanceToHitBall(isServeBall))
			{
				opponentAI.MoveBehindBallTarget();
			}
			else
			{
				opponentAI.GenerateHitBallData();
				if (opponentAI.GetHasSmashBall())
				{
					if (OnOpponentSmashBall != null)
						OnOpponentSmashBall();
				}
			}

			InputManager.Instance.EnableSwipe = false;
		}
		else if(hitter == opponentCharacter)
		{
			InputManager.Instance.EnableSwipe = true;	
		}

		Debug.Log("ballObject.GetTargetPosition() = " + ballObject.GetTargetPosition());
        SetMarkerToPosition(ballObject.GetTargetPosition());
	}

    /// <summary>
    /// Called for each ground contact with the area's in/out status, owning side and name. The
    /// first contact of the round locks input, clears ball data, starts the referee animation and
    /// schedules WaitToCheckOutside. Any inside report before that check runs sets the ball as in.
    /// </summary>
    public virtual void OnBallTouchingGround(bool isOutside, CharacterStatus.CharacterType ownerType, string courtName)
    {
        if (isWaitingToStartNewRound)
        {
            return;
        }

		if (!isGameplayEnabled)
		{
			return;
		}
		
		if (courtName == "Area_InsideCourt")
		{
			hasTouchedInsideCourt = true;
		}

        // hasTouchedGround is reset only in WaitToStartNewRound, so this block runs once per
        // round.
        if (!hasTouchedGround)
        {
			if (playerCharacter.GetIsSupershotActivated())
			{
				playerCharacter.StopSupershot();
			}
			
            InputManager.Instance.SetIsPlayerInputEnabled(false);
			InputManager.Instance.EnableSwipe = false;
            playerCharacter.ClearBallData();
            opponentCharacter.ClearBallData();
            // Out is assumed until an inside report arrives; the check waits one frame, so reports
            // from the same landing can still clear it.
            isBallOutside = true;
            hasTouchedGround = true;
            
			inGameReference.CallRefereeAnimation(courtName, isOutside, isServeBall);
			
            // Stopping by name first keeps only one pending check.
            StopCoroutine("WaitToCheckOutside");
			StartCoroutine("WaitToCheckOutside");
        }

		Debug.Log(isOutside + " " + isServeBall);
        if (!isOutside)
        {
            isBallOutside = false;
            isOnWhoseCourt = ownerType;
        }
		
		// Each bounce clears isDance and resets the hit count reported by OnHitBeforeDrop.
		isDance = false;
		hitCount = 0;
    }

    /// <summary>
    /// Decides the point one frame after the first bounce. An out ball, or a ball whose recorded
    /// half differs from its actual half, loses the point for the last hitter, and with no hitter
    /// recorded the player wins. Otherwise a net touch gives the point to the other side, and a
    /// clean landing is scored by the recorded half: +1 for the player, -1 for the opponent.
    /// </summary>
    private System.Collections.IEnumerator WaitToCheckOutside()
    {
        yield return null;

		// A point already awarded this round ends the check.
		if (isScoreAdded)
		{
			yield break;
		}
		
		playerCharacter.StopMoving();
		opponentCharacter.StopMoving();

		Debug.LogWarning("ballPositionSign = " + ballPositionSign + " ballObject.GetPositionSign() = " + ballObject.GetPositionSign());
		if (isBallOutside || ballPositionSign != ballObject.GetPositionSign())
		{			
			// A fault sound plays on a serve, an out sound in a rally.
			if (isBallOutside)
			{
				if(!isServeBall)
				{
					SoundManager.GetInstance().PlayAudio("JS_OUT", SoundManager.GetInstance().npcSoundChannel, 0.2f);
				}
				else
				{
					SoundManager.GetInstance().PlayAudio("JS_FAULT", SoundManager.GetInstance().npcSoundChannel, 0.2f);
				}
			}
			
			Debug.Log(CurrentHitter);
			if (CurrentHitter == playerCharacter)
			{
				if(ballObject.GetIsSmashing() && isBallOutside)
				{
					if(ballObject.OnSmashOutside != null)
					{
						ballObject.OnSmashOutside();
					}
				}
				
				StartCoroutine(TellWinner(opponentCharacter));
			}
			else
			{
				Debug.Log("CALL++++1");
				// Points the player gets from the opponent's out or net errors count toward the
				// all-supershot check in CheckWinnerInThisGame.
				opponentAssistScoreCount++;
				StartCoroutine(TellWinner(playerCharacter));
				
				if(ballObject.OnNoReturnAtOutsideArea != null)
				{
					ballObject.OnNoReturnAtOutsideArea();
				}
			}
		}
        else
        {
			Debug.Log("normalMode: " + normalMode);
            // A landing inside the court clears the flag and skips the in sound. The in sound
            // plays only in normal mode, with no net touch, and with the ball at +1 after a player
            // shot or -1 after an opponent shot.
            if (hasTouchedInsideCourt)
            {
                hasTouchedInsideCourt = false;
            }
			else if(normalMode && !ballObject.GetHasHitNet())
			{
				if((CurrentHitter == playerCharacter && ballObject.GetPositionSign() == 1) || (CurrentHitter == opponentCharacter && ballObject.GetPositionSign() == -1))
				{
					SoundManager.GetInstance().PlayAudio("JS_IN", SoundManager.GetInstance().npcSoundChannel, 0.2f);
				}
			}
            
            var netHitter = ballObject.targetNet.GetHitter();

            if (netHitter == null)
            {
                // With no net touch, any sign other than +1 or -1 awards no point.
                if (ballPositionSign == 1)
				{
					StartCoroutine(TellWinner(playerCharacter));
				} 
				else if (ballPositionSign == -1)
				{
					StartCoroutine(TellWinner(opponentCharacter));
				}
			} 
			else if (netHitter == playerCharacter)
			{
				StartCoroutine(TellWinner(opponentCharacter));
			} 
			else if (netHitter == opponentCharacter)
			{
				Debug.Log("CALL++++2");
				opponentAssistScoreCount++;
				StartCoroutine(TellWinner(playerCharacter));
			}
			
			
			

        }

		// Whichever branch ran, the smash flag is cleared and the round is marked as scored.
		ballObject.setIsSmashing(false);
		
        isScoreAdded = true;
    }

    /// <summary>
    /// Called as the ball crosses the net, with the new half's sign, which WaitToCheckOutside uses
    /// as the expected landing half.
    /// </summary>
    public void OnBallFlyingOverNet(int positionSign)
    {
        ballPositionSign = positionSign;
    }

	public void OnSupershotActivated(float gameSpeedRate)
	{

	}

	#region UI

	/// <summary>
	/// Enables the bar and commits the text. An empty string leaves the bar shown but blank, so
	/// callers that hide it also disable the bar.
	/// </summary>
	public void ShowGameMessage(string messageText)
    {		
        if (gameMessageBar != null)
        {
            gameMessageBar.enabled = true;
            TranslateManager.Instance.ChangeBitMapFont(gameMessageFont);
            gameMessageFont.text = messageText;
            gameMessageFont.Commit();
        }
    }

	#endregion

	#region Setter & Getter

	public void SetWinningScore(int winningScore)
	{
		this.winningScore = winningScore;
	}
	public int GetWinningScore()
	{
		return winningScore;
	}
	public int GetWinningGames()
	{
		return winningGames;
	}
	public bool GetIsWaitingToStartNewRound()
	{
	    return isWaitingToStartNewRound;
	}
	public bool GetHasTouchedGround()
	{
		return hasTouchedGround;
	}
	public bool GetIsScoreAdded()
	{
		return isScoreAdded;
	}

	#endregion

	#region Event

	/// <summary>
	/// Resets both characters, shows the scoreboard, hides the finish UI and blanks the first three
	/// score slots, so each score text list needs at least three entries. games goes to -1 unless a
	/// saved tournament is resuming, rematch is cleared and endMatch is restored.
	/// </summary>
	public void ResetGame()
	{
		playerCharacter.Reset();
		opponentCharacter.Reset();
		
		scoreBoard.SetActive(true);
		
		gameMessageBar.transform.parent.SendMessage("ShowFinishMatchUI", false);
		
		int ctr;
		for(ctr = 0; ctr < 3; ++ctr)
		{
			if (playerScoreTextList[ctr] != null)
					playerScoreTextList[ctr].text = string.Empty;
			
			if (opponentScoreTextList[ctr] != null)
					opponentScoreTextList[ctr].text = string.Empty;
		}
		
		if(DataManager.Instance.exitGameBoolean == false)
			games = -1;

		rematch = false;
		endMatch = true;
	}
	
	/// <summary>
	/// Redraws score slots 0 through games. Finished games stay white with their text kept, and the
	/// current game turns black with its live score. The round marker moves to the current game's x
	/// position, and with games at -1 nothing is drawn.
	/// </summary>
	public void UpdateScoreBoard()
	{
		Vector3 tmpPos = Vector3.zero;
		
		if(displayCurrentRound != null)
			tmpPos = displayCurrentRound.transform.position;
		
		for(int ctr = 0; ctr <= games; ctr++)
		{
			if(ctr < games)
			{
				if(playerScoreTextList[ctr] != null && playerCharacter.CurrentScore != null)
				{
					playerScoreTextList[ctr].topColor = Color.white;
					playerScoreTextList[ctr].botColor = Color.white;
				}
			
				if(opponentScoreTextList[ctr] != null && opponentCharacter.CurrentScore != null)
				{
					opponentScoreTextList[ctr].topColor = Color.white;
					opponentScoreTextList[ctr].botColor = Color.white;
				}
			}
			
			else
			{		
				if(playerScoreTextList[ctr] != null && playerCharacter.CurrentScore != null)
				{
					tmpPos.x = playerScoreTextList[ctr].transform.position.x;
					
					playerScoreTextList[ctr].text = playerCharacter.CurrentScore[ctr].ToString();
					playerScoreTextList[ctr].topColor = Color.black;
					playerScoreTextList[ctr].botColor = Color.black;
				}
			
				if(opponentScoreTextList[ctr] != null && opponentCharacter.CurrentScore != null)
				{
					opponentScoreTextList[ctr].text = opponentCharacter.CurrentScore[ctr].ToString();
					opponentScoreTextList[ctr].topColor = Color.black;
					opponentScoreTextList[ctr].botColor = Color.black;
				}
			}	
		}
		
		if(displayCurrentRound != null)
			displayCurrentRound.transform.position = tmpPos;
	}
	
	/// <summary>
	/// Looks up the named sprite in the atlas and applies it by index.
	/// </summary>
	private void ChangeSpriteTexture(exSprite sprite, exAtlas atlas, string name)
	{
		var clipIndex = atlas.GetIndexByName(name);
		sprite.SetSprite(atlas, clipIndex, false);
	}

	/// <summary>
	/// Shows the landing marker at the predicted target, flattened to groundPosY.
	/// </summary>
	public void SetMarkerToPosition(Vector3 pos)
	{
		ballTouchingGroundMarker.GetComponent<exSprite>().color = Color.white;
		
        pos.y = Instance.groundPosY;
		ballTouchingGroundMarker.transform.position = pos;
	}
	
	/// <summary>
	/// Hides the marker by moving it far off the court, as StartNewRound does.
	/// </summary>
	public void HideMarkerToPosition()
	{
		ballTouchingGroundMarker.transform.position = new Vector3 (9999, 9999, 9999);
	}

	/// <summary>
	/// To Pause the system.
	/// </summary>
	public void PauseSystem(bool control)
	{
		// The control value goes straight to player input, so PauseSystem(false) also blocks
		// input. Time runs at 0.00001 instead of stopping, and the previous scale is saved only
		// when not already at that value, so pausing twice still resumes to the real speed.
		InputManager.Instance.SetIsPlayerInputEnabled(control);
		if(Time.timeScale != 0.00001f)
		{
			lastTimeScale = Time.timeScale;
		}
		Time.timeScale = 0.00001f;
	}

	public void ResumeSystem()
	{
		// Restores the scale saved by the last pause and always re-enables input.
		Time.timeScale = lastTimeScale;
		InputManager.Instance.SetIsPlayerInputEnabled(true);
	}

	/// <summary>
	/// Hides the in-game UI and the result boards, plays the award cutscene, then opens the
	/// tournament chart.
	/// </summary>
	public void PlayerGetAward()
	{
		inGameReference.gameObject.SetActiveRecursively(false);
		
		inGameReference.ShowFinishMatchUI(false);

		inGameReference.HideScoreBoardInResultPage();

		StartCoroutine(PlayerGetAwardCoroutine());
	}

	IEnumerator PlayerGetAwardCoroutine()
	{
		yield return StartCoroutine(CutsceneManager.Instance.PlayCutscene(CutsceneManager.Cutscene.GetAward));
		
		OnPlayerGettingAwardComplete();
	}
	
	private void OnPlayerGettingAwardComplete()
	{
		SceneController.Instance.Initialize(SceneController.GameMode.TOURNAMENT_CHART);
	}
	

	#endregion
	
	private void FadeOutNpcChannel()
	{
		SoundManager.GetInstance().FadeOutAudio(SoundManager.GetInstance().npcSoundChannel, 2.0f);
	}

	/// <summary>
	/// Restarts the timer on each serve. UpdateRoundTime adds 0.1 for every 0.1 seconds of scaled
	/// time until StopRoundTime cancels it when the point is decided.
	/// </summary>
	private void StartRoundTime()
	{
		roundTime = 0;
		InvokeRepeating("UpdateRoundTime", 0.01f, 0.1f);
	}


	private void StopRoundTime(CharacterStatus winner)
	{	
		CancelInvoke("UpdateRoundTime");
	}

	private void UpdateRoundTime()
	{
		roundTime += 0.1f;
	}


	public void SetIsServeBall(bool isServeBall)
	{
		this.isServeBall = isServeBall;
	}

	public void ToggleGamePlay(bool enabled)
	{
		// With gameplay disabled, OnBallTouchingGround ignores every contact.
		isGameplayEnabled = enabled;
	}

	public void CancelAIAction()
	{
		// check if AI is going to hit the ball
		opponentDetectionArea.StopPreparingHittingBall();
	}

	/// <summary>
	/// Stores the match as
	/// "playerID,computerID|serverTurn|p0:o0,p1:o1,...|item0:hold,item1:hold,...", with one score
	/// pair per game up to the current one and one pair per carried item. Player 3 against 5,
	/// player serving, games 21-15 and 7-4 and one item give "3,5|1|21:15,7:4|type:hold". Every
	/// item pair uses the same current hold value, and the first item entry needs at least one
	/// carried item.
	/// </summary>
	public void GetCurrentGameProgress()
	{
		var characterIDListString =
			DataManager.Instance.playerCharacterID + "," + DataManager.Instance.computerCharacterID;

		var gameScoreString = playerCharacter.CurrentScore[0] + ":" + opponentCharacter.CurrentScore[0];
		var jsPlusItemString = ItemDatabase.Instance.GetJsPlusItemTypeID(DataManager.Instance.ItemCarryed[0]) + ":" +
		                       JsPlusManager.Instance.GetItemHoldValue();

		for (var game = 1; game <= games; ++game)
		{
			gameScoreString = gameScoreString + "," + playerCharacter.CurrentScore[game] + ":" +
			                  opponentCharacter.CurrentScore[game];
		}

		for (var game = 1; game < DataManager.Instance.ItemCarryed.Count; ++game)
		{
			jsPlusItemString = jsPlusItemString + "," + ItemDatabase.Instance.GetJsPlusItemTypeID(DataManager.Instance.ItemCarryed[game]) + ":" +
			                       JsPlusManager.Instance.GetItemHoldValue();
		}
		PlayerPrefs.SetString("TournamentGameProgress", characterIDListString + "|" + serverTurnIndicator + "|" + gameScoreString + "|" + jsPlusItemString);
	}

	/// <summary>
	/// Parses the string from GetCurrentGameProgress and restores the character IDs, the current
	/// game index and each carried item's type. It sets exitGameBoolean so StartNewGame rebuilds
	/// the scoreboard, then deletes the key so the save is used once.
	/// </summary>
	public void SetCurrentGameProgress()
	{
		loadData = PlayerPrefs.GetString("TournamentGameProgress");
		splitPart = loadData.Split('|');
		splitCharacterID = splitPart[0].Split(',');
		tempServerTurn = splitPart[1];
		splitGameScore = splitPart[2].Split(',', ':');
		splitJsPlusItem = splitPart[3].Split(',', ':');
		
		DataManager.Instance.playerCharacterID = int.Parse(splitCharacterID[0]);
		DataManager.Instance.computerCharacterID = int.Parse(splitCharacterID[1]);
		// "21:15,7:4" splits into four entries, giving games = 1.
		games = (splitGameScore.Length / 2) - 1;
		
		for(var itemCount = 0; itemCount < DataManager.Instance.ItemCarryed.Count; itemCount++)
		{	
			// Item types sit at the even indexes of the flattened item list.
			DataManager.Instance.ItemCarryed[itemCount] = ItemDatabase.Instance.GetJsPlusItemType(splitJsPlusItem[itemCount*2]);
		}
		
		DataManager.Instance.exitGameBoolean = true;
		PlayerPrefs.DeleteKey("TournamentGameProgress");
	}
		
	private void OnApplicationQuit()
	{
		// Tournament progress is saved only when the application quits.
		if(DataManager.Instance.GetCurrentGameMode() == DataManager.GameMode.TOURNAMENT)
			GameManager.Instance.GetCurrentGameProgress();
	}
}
