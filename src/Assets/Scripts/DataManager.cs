/*
 * Keeps the game's player progress and session choices in one scene singleton and mirrors most of
 * it to PlayerPrefs under fixed string keys. Initialize runs from Start. It reads cash, unlocked
 * characters, selections, stadiums, universal items, sound and speed settings and tournament
 * results, writes defaults for missing keys, and then applies per-platform overrides through
 * several other managers' Instance properties. Persistent changes such as cash, character unlocks
 * and tournament best results are written back as soon as they are made. Bracket data, game mode
 * and login details live only in memory. The nested StadiumInfo and TournamentInfo pair inspector
 * defaults with private runtime state that the load methods rebuild.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;  

public class DataManager : MonoBehaviour {
	/// <summary>
	/// Set by the first DataManager to run Awake; later copies destroy themselves, so every caller
	/// shares this one object.
	/// </summary>
	public static DataManager Instance { get; private set; }
	
	/// <summary>
	/// Starting cash, written to PlayerPrefs the first time Initialize finds no PlayerCash key.
	/// </summary>
	public int defaultPlayerCash;
	/// <summary>
	/// Used only when no UnlockedCharacterIDs key exists, and zero entries are skipped. Its first
	/// element also seeds the challenge-character walk in Initialize, so the array must not be
	/// empty.
	/// </summary>
	public int[] defaultUnlockedCharacterIDList;
	public int[] defaultUnlockedStadiumIDList;
	/// <summary>
	/// Fallback for playerCharacterID and CharacterDisplay whenever they are zero after loading,
	/// because zero means no selection in this class.
	/// </summary>
	public int defaultPlayerCharacterID;
	public int defaultComputerCharacterID;
	/// <summary>
	/// Saved only by SaveCurrentCharacterSelection in exhibition mode; in tournament mode the value
	/// is copied to PlayerTournamentCharacterID instead.
	/// </summary>
	public int playerCharacterID { get; set; }
	public int computerCharacterID { get; set; }
	/// <summary>
	/// Not saved. Initialize sets it to defaultPlayerCharacterID while it is zero, and
	/// UnequipByNewItemType uses it as the character whose items it saves.
	/// </summary>
	public int CharacterDisplay { get; set; }

	public int SelectedStadiumID;
	/// <summary>
	/// Points needed to win a game. GetExhibitionCashMultiplier recognises only 8, 15 and 21 and
	/// returns 0 for any other value.
	/// </summary>
	public int winningScore { get; set; }
	public int winningGames { get; set; }
	public int SelectTraining { get; set; }
	
	/// <summary>
	/// Chosen by winningScore in GetExhibitionCashMultiplier; the lose factor then multiplies the
	/// result, e.g. a 21-point loss gives 1 × 0.5 = 0.5.
	/// </summary>
	public float ExhibitionWinCashMultiplier_8Points = 0.5f;
	public float ExhibitionWinCashMultiplier_15Points = 0.75f;
	public float ExhibitionWinCashMultiplier_21Points = 1f;
	public float ExhibitionLoseCashMultiplier = 0.5f;
	/// <summary>
	/// Returned by GetTournamentWinningScore and GetTournamentWinningGames for every platform type
	/// except the road-show one.
	/// </summary>
	public int tournamentWinningScore = 21;
	public int tournamentWinningGames = 2;
	
	/// <summary>
	/// Used instead of the general tournament values when the platform type is the road-show one;
	/// the max value is read by GetMaxWinningScore.
	/// </summary>
	public int dalnoNorTournamentWinningScore = 5;
	public int dalnoNorTournamentWinningGames = 1;
	public int dalnoNorTournamentMaxWinningScore = 10;
	
	/// <summary>
	/// Applied by SetCYNOTORGameData, and the max value is read by GetMaxWinningScore for the
	/// matching platform type.
	/// </summary>
	public int CYNOTORWinningScore = 8;
	public int CYNOTORWinningGames = 1;
	public int CYNOTORMaxWinningScore = 8;
	
	/// <summary>
	/// InitializePlatformSpecificData clears all three for some platform types; no other shown code
	/// sets them.
	/// </summary>
	public bool canUnlockCharacters;
	public bool canUnlockTournaments;
	public bool canUnlockStadiums;
	
	public int GoldArchievementCash = 8000;
	public int SilverArchievementCash = 2000;
	public int BronzeArchievementCash = 500;
	public int AdBoosterCash = 1000;
	public int ArchievementCash = 30;
	
	// 含金量
	public int GameCenterWinScore = 3;
	public int GameCenterLoseScore = 1;
	/// <summary>
	/// Running leaderboard total. It is loaded in Initialize (0 on first run), raised by
	/// UpdateTournamentScore and saved again on every change.
	/// </summary>
	private int gameCenterPoint;
	
	/// <summary>
	/// SaveTournamentInsurance stores this as 1 or 0, and LoadTournamentInsurance sets both it and
	/// showCashBack from the stored value.
	/// </summary>
	public bool insuranceToggle = false;
	public bool showIsContinue = false;
	public bool exitGameBoolean = false;
	public bool showCashBack = false;
	/// <summary>
	/// Initialize sets both to the first entry of the visible category lists, so those lists must
	/// hold at least one entry.
	/// </summary>
	public ItemDatabase.CategoryData CurrentSelectedCategory { get; set; }
	public ItemDatabase.JsPlusCategoryData CurrentSelectedJSPlusCategory { get; set; }
	
	public List<string> itemPurchased = new List<string>();
	public List<ItemDatabase.ItemSaveData> itemsPurchasedData = new List<ItemDatabase.ItemSaveData>();
	/// <summary>
	/// Stock of universal items as id/amount pairs; LoadStorageList rebuilds it and SaveStorageList
	/// writes it under PurchasedUniversalItems.
	/// </summary>
	public List<ItemDatabase.UniversalItemSaveData> UniversalItemList = new List<ItemDatabase.UniversalItemSaveData>();
	/// <summary>
	/// The 3 is only the initial capacity, so Count starts at zero; ClearItemCarryedList resets the
	/// existing slots to NONE without changing Count.
	/// </summary>
	public List<ItemDatabase.JsPlusItemType> ItemCarryed = new List<ItemDatabase.JsPlusItemType>(3);
	public StadiumInfo stadiumTraining;
	/// <summary>
	/// Inspector list searched linearly by ID. Platform setup changes its isVisible flags, and the
	/// load methods set each entry's lock and court state.
	/// </summary>
	public List<StadiumInfo> listOfStadiums;
	public List<CourtInfo> listOfStadiumCourt;
	/// <summary>
	/// Each entry's text before the first '_' is compared with stadium IDs by CheckStadiumCourt.
	/// </summary>
	public List<String> StadiumCourtSavedData;
	public string savedCurrentCourtData = "";
	/// <summary>
	/// Order matters: the Select…VisibleTournament methods step through it by index, and platform
	/// setup falls back to entry 0.
	/// </summary>
	public List<TournamentInfo> listOfTournaments;

	/// <summary>
	/// Returns the first stadium whose ID matches, or null. LoadPurchasedStadiumList and
	/// InitializePlatformSpecificData use the result directly, so the IDs they pass must be present
	/// in listOfStadiums.
	/// </summary>
	public StadiumInfo GetStadiumInfo(int stadiumID)
	{
		foreach(StadiumInfo item in listOfStadiums)
		{
			if(item.ID == stadiumID)
				return item;
		}
		return null;
	}

	public StadiumInfo GetTrainingStadiumInfo()
	{
		return stadiumTraining;
	}
	
	/// <summary>
	/// Same linear search over court data: the first match or null.
	/// </summary>
	public CourtInfo GetCourtInfo(int courtID)
	{
		foreach(CourtInfo item in listOfStadiumCourt)
		{
			if(item.ID == courtID)
				return item;
		}
		return null;
	}

	/// <summary>
	/// Inspector stadium data. The public fields are fixed data and defaults. The private fields
	/// hold runtime lock and court state, which Unity does not serialize because they are private
	/// without SerializeField; LoadPurchasedStadiumList fills them from save data or from the
	/// defaults.
	/// </summary>
	[Serializable]
    public class StadiumInfo {
		public int ID;
		public string stadiumName = "";
		public string stadiumChineseName = "";
		public string texturePathInShop = "";
		public string texturePathInExhibition = "";
		public string texturePathInTournament = "";
		public string stadiumNameInGame = "";
		public string stadiumPrefabPath = "";
		public string maleMopperPrefabPath = "";
		public string femaleMopperPrefabPath = "";
		public int price;
		public CinematicManager.CinematicWalkInMode walkInMode = CinematicManager.CinematicWalkInMode.LEFT;
		// save data
		public bool defaultIsLocked;
		/// <summary>
		/// Starting court state, applied only when no PurchasedStadiums key exists.
		/// </summary>
		public List<int> defaultUnlockedCourtIDs;
		public int defaultSelectedCourtID;
		public bool isVisible = true;
  
		private bool isLocked;
		private List<int> unlockedCourtIDs = new List<int>();
		private int selectedCourtID;

		public void SetIsLocked(bool isLocked)
		{
			this.isLocked = isLocked;
		}

		public bool GetIsLocked()
		{
			return this.isLocked;
		}

		/// <summary>
		/// Keeps the given list reference itself, so later AddUnlockedCourtID calls also change the
		/// caller's list.
		/// </summary>
		public void SetUnlockedCourtIDs(List<int> unlockedCourtIDs)
		{
			this.unlockedCourtIDs = unlockedCourtIDs;
		}

		public List<int> GetUnlockedCourtIDs()
		{
			return this.unlockedCourtIDs;
		}

		public void SetSelectedCourtID(int selectedCourtID)
		{
			this.selectedCourtID = selectedCourtID;
		}

		public int GetSelectedCourtID()
		{
			return this.selectedCourtID;
		}
		
		/// <summary>
		/// Appends the ID as given; duplicates are not filtered.
		/// </summary>
		public void AddUnlockedCourtID(int courtID)
		{
			unlockedCourtIDs.Add(courtID);
		}
		
		/// <summary>
		/// The null check covers a null list passed to SetUnlockedCourtIDs, which replaces the list
		/// reference.
		/// </summary>
		public void ClearUnlockedCourtIDs()
		{
			if(unlockedCourtIDs != null)
			{
				unlockedCourtIDs.Clear();
			}
		}
    }
	
	/// <summary>
	/// Static court data, found by ID through GetCourtInfo.
	/// </summary>
	[Serializable]
    public class CourtInfo {
		public int ID;
		public string courtTextureFileName = "";
		public string textureInShop = "";
		public string textureInExhibition = "";
		public string courtName = "";
		public string courtChineseName = "";
		public int price = 0;		
	}
			
	/// <summary>
	/// Inspector tournament data. Only bestResult is saved; isLocked is worked out again on each
	/// load from defaultIsLocked plus GOLD results, through Reset and CheckAndUnlockNextTournament.
	/// </summary>
	[Serializable]
	public class TournamentInfo {
		public int ID;
		public string tournamentTitle = "";
		public string tournamentLogoName = "";
		public string tournamentChineseName = "";
   		public AnimationController.AwardAnimationType awardAnimation;
		public PropsManager.Props awardProp;
		public string stadiumAdsTexturePath = "";
		public int tournamentCost;
		public int tournamentStadiumID;
		public int tournamentFirstReward;
		public int tournamentSecondReward;
		public int tournamentThirdReward;
		public bool defaultIsLocked;
		/// <summary>
		/// After a GOLD best result, CheckAndUnlockNextTournament unlocks the tournament with this
		/// ID and the stadium unlockStadiumID. An ID with no match unlocks neither.
		/// </summary>
		public int unlockNextTournamentID;
		public int unlockStadiumID;
		public TournamentType tournamentType= TournamentType.BWF;
		public bool isVisible = true;
		
		//save data
		
		private bool isLocked;
   		private TOURNAMENTRESULT bestResult;

		public void SetIsLocked(bool isLocked)
		{
			this.isLocked = isLocked;
		}

		public bool GetIsLocked()
		{
			return isLocked;
		}

		public void SetBestResult(TOURNAMENTRESULT bestResult)
		{
			this.bestResult = bestResult;
		}

		public TOURNAMENTRESULT GetBestResult()
		{
			return bestResult;
		}
		
		/// <summary>
		/// Restores the inspector lock state and clears the best result; LoadTournamentSaveData
		/// calls it on every tournament before applying saved results.
		/// </summary>
		public void Reset()
		{
			SetIsLocked(defaultIsLocked);
			SetBestResult(TOURNAMENTRESULT.NONE);
		}
	}
	
	public class StadiumSettings {
		public bool isLocked;
		public List<int> unlockedCourtIDs;
		public int selectedCourtID;
	}
	
	//Type of the tournament, will decide the type of the stadium ads
	public enum TournamentType{
		BWF = 1,
		THOMAS = 2,
		OLYMPIC = 3
	}
	
    /// <summary>
    /// A lower non-zero value is a better result: SetTournamentBestResult keeps a new result when
    /// its value is smaller, so GOLD 1 replaces SILVER 2. NONE 0 marks no result. These numbers are
    /// what TournamentSaveData stores.
    /// </summary>
    public enum TOURNAMENTRESULT {
        GOLD = 1,
        SILVER = 2,
        BRONZE = 3,
		NONE = 0
    }
	
	/// <summary>
	/// Picks the target points for tournament games from the platform type. The road-show type has
	/// its own field; every other type, including the one with its own case, gets
	/// tournamentWinningScore.
	/// </summary>
	public int GetTournamentWinningScore()
	{
		int winningScore = 0;
		switch(SetupManager.Instance.selectedPlatformType)
		{
			case SetupManager.PlatformType.DALNONOR_ROAD_SHOW: {
				winningScore = dalnoNorTournamentWinningScore;
				break;
			}
			
			case SetupManager.PlatformType.SAMSUNG_STORE: {
				winningScore = tournamentWinningScore;
				break;
			}
			
			default: {
				winningScore = tournamentWinningScore;
				break;
			}
		}
		
		return winningScore;
	}
	
	/// <summary>
	/// Same selection as GetTournamentWinningScore, for the number of games needed.
	/// </summary>
	public int GetTournamentWinningGames()
	{
		int winningGames = 0;
		switch(SetupManager.Instance.selectedPlatformType)
		{
			case SetupManager.PlatformType.DALNONOR_ROAD_SHOW: {
				winningGames = dalnoNorTournamentWinningGames;
				break;
			}
			
			case SetupManager.PlatformType.SAMSUNG_STORE: {
				winningGames = tournamentWinningGames;
				break;
			}
			
			default: {
				winningGames = tournamentWinningGames;
				break;
			}
		}
		
		return winningGames;
	}
	
	/// <summary>
	/// Keeps the first instance. A later copy destroys its whole GameObject and returns before
	/// assigning Instance; Destroy only takes effect at the end of the frame, so without the return
	/// the copy would replace the singleton.
	/// </summary>
	void Awake()
	{
		if(Instance)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
	}
	
	/// <summary>
	/// Unity calls Start after Awake has run on every object in the loaded scene, so the singletons
	/// that Initialize reads are set by then.
	/// </summary>
	void Start()
	{
		Initialize();
	}
	
	/// <summary>
	/// Rebuilds all in-memory state from PlayerPrefs, writing defaults for missing keys;
	/// DeleteAllProgress calls it again after removing keys. Order matters here: unlocked
	/// characters are loaded before the purchasable list and the challenge walk, and tournament
	/// results before platform setup chooses SelectedTournament.
	/// </summary>
	public void Initialize(){
		// Only ever sets the flag to true; a zero or missing LoginStatus leaves the field as it
		// was.
		if(PlayerPrefs.HasKey("LoginStatus") && PlayerPrefs.GetInt("LoginStatus") != 0)
		{
			SetIsPlayerLoggedIn(true);
		}
		
		// load player cash
		if(PlayerPrefs.HasKey("PlayerCash"))
		{
			playerCurrentCash = PlayerPrefs.GetInt("PlayerCash");
		}
		else
		{
			// On first run the default is stored, so the next launch takes the saved branch.
			playerCurrentCash = defaultPlayerCash;
			PlayerPrefs.SetInt("PlayerCash", playerCurrentCash);
		} 
		
		// Both lists are created anew on each call, so a second Initialize keeps no IDs from the
		// first.
		currentPurchasebleCharacterIDList = new List<int>();
		currentUnlockedCharacterIDList = new List<int>();
		
		// The road-show platform type unlocks every visible character in memory only; this branch
		// saves nothing under UnlockedCharacterIDs.
		if(SetupManager.Instance.selectedPlatformType == SetupManager.PlatformType.DALNONOR_ROAD_SHOW)
		{
			List<CharacterData> characterDataList = CharacterDatabase.Instance.GetCharacterDataList(false);
			foreach(CharacterData item in characterDataList)
			{
				currentUnlockedCharacterIDList.Add(item.characterID);
			}
		}
		else
		{
			// load unlocked character
			if(PlayerPrefs.HasKey("UnlockedCharacterIDs"))
			{
				string unlockedCharacterIDString = PlayerPrefs.GetString("UnlockedCharacterIDs");
				
				// The saved form is IDs joined by '|', e.g. "1|4|6". Entries that fail to parse or
				// parse to 0 are skipped, so an empty string gives an empty list.
				string[] unlockedCharacterIDStringArray = unlockedCharacterIDString.Split('|');
				foreach(string item in unlockedCharacterIDStringArray)
				{
					int characterID = 0;
					if(int.TryParse(item, out characterID))
					{
						if(characterID != 0)
						{
							currentUnlockedCharacterIDList.Add(characterID);
						}
					}
				}
			}
			else
			{
				foreach(int item in defaultUnlockedCharacterIDList)
				{
					if(item != 0)
					{
						currentUnlockedCharacterIDList.Add(item);
					}
				}
				// Writes the defaults back in the same '|' format.
				PlayerPrefs.SetString("UnlockedCharacterIDs", GetUnlockedCharacterIDListString());
			}
		}
		
		// A character is purchasable when its price is positive and it is not already unlocked. A
		// free character that is not unlocked is in neither list.
		List<CharacterData> visibleCharacterDataList = CharacterDatabase.Instance.GetCharacterDataList(false);
		foreach(CharacterData item in visibleCharacterDataList)
		{
			if(item.price > 0)
			{
				if(!currentUnlockedCharacterIDList.Contains(item.GetCharacterID()))
				{
					currentPurchasebleCharacterIDList.Add(item.GetCharacterID());
				}
			}
		}

		// load selected character
		if(PlayerPrefs.HasKey("PlayerSelectedCharacterID"))
		{
			playerCharacterID = PlayerPrefs.GetInt("PlayerSelectedCharacterID");
		}
		// Zero stands for no selection, so a stored 0 is replaced by the default just as a missing
		// key is.
		if(playerCharacterID == 0)
		{
			playerCharacterID = defaultPlayerCharacterID;
		}
		
		if(PlayerPrefs.HasKey("ComputerSelectedCharacterID"))
		{
			computerCharacterID = PlayerPrefs.GetInt("ComputerSelectedCharacterID");
		}
		if(computerCharacterID == 0)
		{
			computerCharacterID = defaultComputerCharacterID;
		}
		
		// load Training mode stage
		if(PlayerPrefs.HasKey("TrainStage"))
		{
			// Without the key TrainingStageIndex keeps its initial -1.
			TrainingStageIndex = PlayerPrefs.GetInt("TrainStage");	
		}
		
		// CharacterDisplay is never saved, so it gets the default only while it is still zero.
		if(CharacterDisplay == 0)
		{
			CharacterDisplay = defaultPlayerCharacterID;
		}

		// load GameCenterPoint
		if(PlayerPrefs.HasKey("GameCenterPoint"))
		{
			gameCenterPoint = PlayerPrefs.GetInt("GameCenterPoint");	
		}
		else
		{
			gameCenterPoint = 0;
			PlayerPrefs.SetInt("GameCenterPoint", gameCenterPoint);
		}

		//show character unlock
		if(!PlayerPrefs.HasKey("UnlockCharacterKey"))
		{
			// 0 means no character-unlock popup is pending; SetShowCharacterUnlockData writes an
			// ID here later.
			PlayerPrefs.SetInt("UnlockCharacterKey", 0);
		}
		
		if(PlayerPrefs.HasKey("CurrentTournamentID"))
		{
			// A stored -1 is handled like a missing key: all tournament state is reset.
			if(PlayerPrefs.GetInt("CurrentTournamentID") != -1)
			{
				if(PlayerPrefs.HasKey("ThirdPlaceMatch"))
				{
					int isThirdPlaceMatch = PlayerPrefs.GetInt("ThirdPlaceMatch");
					if(isThirdPlaceMatch == 0)
						thirdPlaceMatch = false;
					else
						thirdPlaceMatch = true;
				}
				else
				{
					PlayerPrefs.SetInt("ThirdPlaceMatch", 0);
					thirdPlaceMatch = false;
				}
			}
			else
			{
				ResetTournament();
			}
		}
		else
		{
			ResetTournament();
		}

		//initialize character database
		CharacterDatabase.Instance.InitCharacterDataList();
		
		//load purchased stadium data        
        LoadPurchasedStadiumList();
		//load pruchased item data
        LoadStorageList();
	
		//initialize achievements
		AchievementDataList.Instance.Initialize();
		
		//initialize SoundManager
		bool isSoundEffectOn = false;
		bool isBackgroundMusicOn = false;
		
		// Music and effects default to on and store 1; any stored value other than 1 reads as off.
		if(PlayerPrefs.HasKey("BackgroundMusic"))
		{
			isBackgroundMusicOn = PlayerPrefs.GetInt("BackgroundMusic") == 1;
		}
		else
		{
			isBackgroundMusicOn = true;
			PlayerPrefs.SetInt("BackgroundMusic", 1);
		}
		
		if(PlayerPrefs.HasKey("SoundEffect"))
		{
			isSoundEffectOn = PlayerPrefs.GetInt("SoundEffect") == 1;
		}
		else
		{
			isSoundEffectOn = true;
			PlayerPrefs.SetInt("SoundEffect", 1);
		}
		
		SoundManager.GetInstance().SetIsBackgroundMusicOn(isBackgroundMusicOn);
		SoundManager.GetInstance().SetIsSoundEffectsOn(isSoundEffectOn);

		// Stored values map 0 to SLOW, 1 to FAST and 2 to MEDIUM, the enum's declaration order.
		// Any other value leaves selectedGameSettingSpeedType unchanged.
		int gameSpeedInt = 0;
		if(PlayerPrefs.HasKey("GameSpeed")) {
			gameSpeedInt = PlayerPrefs.GetInt("GameSpeed");
		} else {
			PlayerPrefs.SetInt("GameSpeed", 0);
		}
		
		switch (gameSpeedInt) {
		case 0: selectedGameSettingSpeedType = GameSettingSpeedType.SLOW; break;
		case 1: selectedGameSettingSpeedType = GameSettingSpeedType.FAST; break;
		case 2: selectedGameSettingSpeedType = GameSettingSpeedType.MEDIUM; break;
		}
		
		//initialize TournamentData
		LoadTournamentSaveData();
		Debug.Log("challenge --> "+ PlayerPrefs.HasKey("CharacterToBeChallenged"));
		// Walks the level chain from the first default character for as long as the next character
		// is already unlocked. Example: default 1, chain 1→2→3, unlocked {1, 2}: the walk steps
		// past 2 and saves 3 as the character to challenge. If the first next character is locked,
		// nothing is saved. A next value of 0 ends the walk.
		int nextCharacter = CharacterDatabase.Instance.GetNextLevelCharacter(defaultUnlockedCharacterIDList[0]);
		bool firstUnlock =false;
		while(IsUnlockedCharacter(nextCharacter))
		{
			if(nextCharacter != 0)
			{
				firstUnlock = true;
				nextCharacter = CharacterDatabase.Instance.GetNextLevelCharacter(nextCharacter);
				continue;
			}
			break;
		}
		
		if(firstUnlock)
		{
			Debug.Log("unlock?");
			Instance.SaveCharacterToBeChallenged(nextCharacter);
		}
		
		// Index 0 means both visible category lists must be non-empty.
		CurrentSelectedCategory = ItemDatabase.Instance.GetVisibleCategoryList()[0];
		CurrentSelectedJSPlusCategory = ItemDatabase.Instance.GetVisibleJsPlusCategoryList()[0];
		
		//clear whatever was left in the data
		ClearTournamentData();
		
		// Runs after tournament data is loaded because it chooses SelectedTournament and may hide
		// stadiums and tournaments.
		InitializePlatformSpecificData();
		
		// Achievement hooks are registered last, once cash, characters and tournaments are in
		// place; OnDestroy removes the same DATA group.
		AchievementEventManager.Instance.InitializeAchievements(AchievementEventManager.AchievementEventType.DATA);
	}
	
	void OnDestroy()
	{
		AchievementEventManager.Instance.RemoveAchievements(AchievementEventManager.AchievementEventType.DATA);
	}
	
	/// <summary>
	/// Applies the amount as given and saves at once, so PlayerPrefs always matches the field.
	/// </summary>
	public void AddPlayerCash(int cashAmount)
	{
		playerCurrentCash += cashAmount;
		PlayerPrefs.SetInt("PlayerCash", playerCurrentCash);
	}
	
	/// <summary>
	/// Subtracts and saves the amount as given; this method does not compare it with the balance.
	/// </summary>
	public void MinusPlayerCash(int cashAmount)
	{
		playerCurrentCash -= cashAmount;
		PlayerPrefs.SetInt("PlayerCash", playerCurrentCash);
	}
	
	public int GetPlayerCash()
	{
		return playerCurrentCash;
	}
	
	/// <summary>
	/// Enum.Parse is case-sensitive and throws on a null or unknown name; the catch turns any
	/// failure into UNKNOWN. A numeric string such as "5" parses even when no member has that
	/// value.
	/// </summary>
	public CharacterDatabase.CharacterType GetCharacterType(string characterDataString)
	{
		CharacterDatabase.CharacterType characterType = CharacterDatabase.CharacterType.UNKNOWN;
		try
		{
			characterType = (CharacterDatabase.CharacterType)Enum.Parse(typeof(CharacterDatabase.CharacterType), characterDataString);
		}
		catch
		{
			characterType = CharacterDatabase.CharacterType.UNKNOWN;
		}
		return characterType;
	}
	
	/// <summary>
	/// Enum.GetName returns null rather than throwing for a value the enum does not define, so such
	/// a value gives null here, not an empty string.
	/// </summary>
	public string GetCharacterTypeString(CharacterDatabase.CharacterType selectedCharacterType)
	{
		string characterTypeString = string.Empty;
		try
		{
			characterTypeString = Enum.GetName(typeof(CharacterDatabase.CharacterType), selectedCharacterType);
		}
		catch
		{
			characterTypeString = string.Empty;
		}
		return characterTypeString;
	}
	
	/// <summary>
	/// The name goes through GetCharacterType, so an unrecognised name is looked up as UNKNOWN.
	/// </summary>
	public string GetImageString(string characterType)
	{
		CharacterData characterData = CharacterDatabase.Instance.GetCharacterData(GetCharacterType(characterType));
		return characterData.avatarTexturePath;
	}
	
	public string GetAvatarIconString(string characterType)
	{
		CharacterData characterData = CharacterDatabase.Instance.GetCharacterData(GetCharacterType(characterType));
		return characterData.iconTexturePath;
	}
	
	/// <summary>
	/// Applies per-platform settings after data is loaded. Some types turn off unlocking, hide
	/// every stadium and tournament except one chosen by fixed ID, and select that tournament; the
	/// road-show type also sets that tournament's cost to 0. Types without their own branch select
	/// the first tournament. The fixed IDs are used without null checks, so they must exist in the
	/// lists.
	/// </summary>
	private void InitializePlatformSpecificData()
	{	
		switch(SetupManager.Instance.selectedPlatformType)
		{
			case SetupManager.PlatformType.DEFAULT: {
				SelectedTournament = listOfTournaments[0];
				break;
			}
			
			case SetupManager.PlatformType.DALNONOR: {
				canUnlockCharacters = false;
				canUnlockStadiums = false;
				canUnlockTournaments = false;
	
				foreach(StadiumInfo item in listOfStadiums)
				{
					item.isVisible = false;	
				}
				GetStadiumInfo(4).isVisible = true;
				
				foreach(TournamentInfo item in listOfTournaments)
				{
					item.isVisible = false;
				}
				GetTournamentInfoByID(4).isVisible = true;
				
				SelectedTournament = Instance.GetTournamentInfoByID(4);
				break;
			}
			
			case SetupManager.PlatformType.DALNONOR_ROAD_SHOW: {
				foreach(TournamentInfo item in listOfTournaments)
				{
					item.isVisible = false;
				}
				GetTournamentInfoByID(4).isVisible = true;
				GetTournamentInfoByID(4).tournamentCost = 0;
				
				SelectedTournament = Instance.GetTournamentInfoByID(4);
				break;
			}
			
			case SetupManager.PlatformType.CYNOTOR: {
				JumpSmashChartboostManager.Instance.isShowingChartboost = false;
				break;
			}
			
			case SetupManager.PlatformType.SAMSUNG_STORE: {
				canUnlockCharacters = false;
				canUnlockStadiums = false;
				canUnlockTournaments = false;
	
				foreach(StadiumInfo item in listOfStadiums)
				{
					item.isVisible = false;	
				}
				GetStadiumInfo(7).isVisible = true;
				
				foreach(TournamentInfo item in listOfTournaments)
				{
					item.isVisible = false;
				}
				GetTournamentInfoByID(5).isVisible = true;
				
				SelectedTournament = Instance.GetTournamentInfoByID(5);
				break;
			}
			
			case SetupManager.PlatformType.TESTING:
			{
				SelectedTournament = listOfTournaments[0];
				break;
			}
			
			default: {
				SelectedTournament = listOfTournaments[0];
				JumpSmashChartboostManager.Instance.isShowingChartboost = true;
				break;
			}
		}
	}
	
	/// <summary>
	/// Upper limit for the score setting: two platform types have their own fields, and every other
	/// type gets 30.
	/// </summary>
	public int GetMaxWinningScore()
	{
		int maxWinningScore = 0;
		
		switch(SetupManager.Instance.selectedPlatformType)
		{
			case SetupManager.PlatformType.DALNONOR_ROAD_SHOW: {
				maxWinningScore = dalnoNorTournamentMaxWinningScore;
				break;
			}
			
			case SetupManager.PlatformType.CYNOTOR: {
				maxWinningScore = CYNOTORMaxWinningScore;
				break;
			}
			
			default: {
				maxWinningScore = 30;
				break;
			}
		}
		
		return maxWinningScore;
	}
	
	/// <summary>
	/// Saves one string per unlocked stadium in the form ID_selectedCourt_courts, with court IDs
	/// joined by commas. Stadium 3 with court 2 selected and courts 1 and 2 unlocked gives
	/// "3_2_1,2"; with no unlocked courts it gives "3_2_". Locked stadiums are not written, so
	/// their court state is not kept.
	/// </summary>
	public void SavePurchasedStadiumList(){
        List<string> stadiumSettingsStringDataList = new List<string>();
        foreach(DataManager.StadiumInfo item in listOfStadiums)
        {
            if(item.GetIsLocked() == false)
            {
                int _id = item.ID;
				int _selectedCourtID = item.GetSelectedCourtID();
				string _unlockedCourtIDString = string.Empty;
				List<int> unlockedCourtIDs = item.GetUnlockedCourtIDs();
				int unlockedCourtIDCount = unlockedCourtIDs.Count;
				for(int i = 0; i < unlockedCourtIDCount; i++)
				{
					string unlockedCourtID = unlockedCourtIDs[i].ToString();
					if(i == 0)
					{
						_unlockedCourtIDString = unlockedCourtID;
					}
					else
					{
						_unlockedCourtIDString = _unlockedCourtIDString + "," + unlockedCourtID;
					}
				}
	
				string stadiumSettingsString = _id.ToString()+"_"+_selectedCourtID+"_"+_unlockedCourtIDString;
                stadiumSettingsStringDataList.Add(stadiumSettingsString);
            }
        }
        PlayerPrefsX.SetStringArray("PurchasedStadiums", stadiumSettingsStringDataList.ToArray());
    }
    
	/// <summary>
	/// With saved data, every stadium is locked first and only the listed IDs are unlocked, so a
	/// stadium missing from the save stays locked. Without saved data the inspector defaults apply.
	/// </summary>
	public void LoadPurchasedStadiumList(){
		Debug.Log ("HAS [ PurchasedStadiums ] = " + PlayerPrefs.HasKey ("PurchasedStadiums"));

        if(PlayerPrefs.HasKey("PurchasedStadiums")){
            string[] savedStadiumDataArray = PlayerPrefsX.GetStringArray("PurchasedStadiums");
            
            foreach(DataManager.StadiumInfo item in listOfStadiums)
            {
                item.SetIsLocked(true);
            }
        
            foreach(string item in savedStadiumDataArray)
            {
                // "_"[0] is the char '_'. The third part exists even when empty because the saver
                // always writes two underscores.
                string[] tmpArray = item.Split("_"[0]);
                int stadiumID = int.Parse(tmpArray[0]);
                DataManager.StadiumInfo stadiumInfo = GetStadiumInfo(stadiumID);
                stadiumInfo.SetIsLocked(false);

				int selectedCourtID= int.Parse(tmpArray[1]);				
				stadiumInfo.SetSelectedCourtID(selectedCourtID);
				
				string unlockedCourtIDsString = tmpArray[2];
				stadiumInfo.ClearUnlockedCourtIDs();
				// An empty court part leaves the stadium with no unlocked courts after the clear
				// above.
				if(unlockedCourtIDsString != string.Empty)
				{
					string[] unlockedCourtIDsStringArray = unlockedCourtIDsString.Split(","[0]);
					foreach(string item2 in unlockedCourtIDsStringArray)
					{
						stadiumInfo.AddUnlockedCourtID(int.Parse(item2));
					}
				}
            }
        }else{
            foreach(DataManager.StadiumInfo item in listOfStadiums)
            {
                item.SetIsLocked(item.defaultIsLocked);
				// A new list is made so that AddUnlockedCourtID changes the copy, not the
				// inspector's default list.
				item.SetUnlockedCourtIDs(new List<int>(item.defaultUnlockedCourtIDs));
				item.SetSelectedCourtID(item.defaultSelectedCourtID);
            }
        }
    }
	
	/// <summary>
	/// Logs the saved stadium strings joined by '|' on one line.
	/// </summary>
	private void DisplayPurchasedStadiumList()
	{
		if(PlayerPrefs.HasKey("PurchasedStadiums"))
		{
			string logMessage = "===== SAVED DATA [ PurchasedStadiums ] : ";
            string[] purchasedItemDataArray = PlayerPrefsX.GetStringArray("PurchasedStadiums");
			int count = purchasedItemDataArray.Length;
			
            for(int i = 0; i < count; i++){
				string item = purchasedItemDataArray[i];
				if(i == 0)
				{
					logMessage += item;
				}
				else
				{
					logMessage = logMessage + "|" + item;
				}
            }
            logMessage += " =====";
            Debug.Log (logMessage);
		}
	}
		
	/// <summary>
	/// Starts from a Clone of the character's default parts and calls EquipItem for each equipped
	/// entry, in list order. Passing a list skips the PlayerPrefs read; null loads the list from
	/// the PurchasedItems_Chr_&lt;id&gt; key. Entries whose item ID is not found in their category
	/// are skipped.
	/// </summary>
	public CharacterPartController.CharacterPartData GetCharacterEquippedPartData(int characterID, List<ItemDatabase.ItemSaveData> characterItemsPurchasedData = null)
	{
		CharacterPartController.CharacterPartData characterEquippedPiecePartData = CharacterDatabase.Instance.GetCharacterDataByID(characterID).defaultPartDataList.Clone();
		if(characterItemsPurchasedData == null)
		{
			characterItemsPurchasedData = GetCharacterItemsPurchasedData(characterID);
		}
		
		foreach (ItemDatabase.ItemSaveData itemSaveData in characterItemsPurchasedData)
        {
			if(itemSaveData.isEquipped)
			{
				ItemDatabase.CategoryData categoryData = ItemDatabase.Instance.GetCategoryDataByCategoryID(itemSaveData.categoryID);
				ItemDatabase.IItemData itemData = categoryData.GetItemDataByItemID(itemSaveData.itemID);
				if(itemData != null)
				{
					itemData.EquipItem(characterEquippedPiecePartData, characterID);
				}
			}
        }
        return characterEquippedPiecePartData;
	}
	
	/// <summary>
	/// Parses the saved string with rgxPurchasedItems. For example "catA,item1,1|catB,item2,0"
	/// gives two entries, the first equipped. Text that does not match the pattern is skipped
	/// rather than failing, and a missing key gives an empty list.
	/// </summary>
	public List<ItemDatabase.ItemSaveData> GetCharacterItemsPurchasedData(int characterID)
	{
		List<ItemDatabase.ItemSaveData> characterItemsPurchasedData = new List<ItemDatabase.ItemSaveData>();
		
		string key = "PurchasedItems_Chr_" + characterID.ToString();
		string dataString = string.Empty;
		if(PlayerPrefs.HasKey(key))
		{
			dataString = PlayerPrefs.GetString(key);
			
			MatchCollection matches = rgxPurchasedItems.Matches(dataString);
		    foreach (Match match in matches)
		    {
				ItemDatabase.ItemSaveData itemData = new ItemDatabase.ItemSaveData(match.Groups["category"].Value
													, match.Groups["item"].Value
													, MyMath.IntToBool(int.Parse(match.Groups["equip"].Value)));
				characterItemsPurchasedData.Add(itemData);
		    }
		}
		
		return characterItemsPurchasedData;
	}
	
	public void UpdateCurrentCharacterPurchasedItems()
	{
		
	}
	
	/// <summary>
	/// Joins each entry's ToSaveString with '|' under the per-character key. An empty list writes
	/// nothing, so any earlier stored string stays in place.
	/// </summary>
	public static void SetCharacterItemsPurchasedData(int characterID, List<ItemDatabase.ItemSaveData> itemsPurchasedDataList)
	{
		string key = "PurchasedItems_Chr_" + characterID.ToString();
		
		string dataString = string.Empty;

		string dataSeparator = "|";
		System.Text.StringBuilder saveStringBuilder = new System.Text.StringBuilder();
        foreach (ItemDatabase.ItemSaveData itemData in itemsPurchasedDataList)
        {
			if(saveStringBuilder.Length > 0)
			{
				saveStringBuilder.Append(dataSeparator);
			}
			saveStringBuilder.Append(itemData.ToSaveString());
        }
		Debug.Log("---- Purchased items === "+saveStringBuilder.ToString());
		if(saveStringBuilder.Length > 0)
		{
			PlayerPrefs.SetString(key, saveStringBuilder.ToString());
		}
	}
	
	/// <summary>
	/// Returns a new list holding only the equipped entries, in input order.
	/// </summary>
	public List<ItemDatabase.ItemSaveData> GetCharacterItemsEquippedData(List<ItemDatabase.ItemSaveData> characterItemsData)
	{
	    List<ItemDatabase.ItemSaveData> result = new List<ItemDatabase.ItemSaveData>();
        foreach (ItemDatabase.ItemSaveData itemData in characterItemsData)
        {
			if(itemData.isEquipped)
			{
				result.Add(itemData);
			}
        }
        return result;
	}
	
	/// <summary>
	/// Matches both category and item ID and returns the first match, or null.
	/// </summary>
	public ItemDatabase.ItemSaveData FindPurchasedItem(List<ItemDatabase.ItemSaveData> itemSaveDataList, string categoryID, string itemID)
	{
		foreach(ItemDatabase.ItemSaveData item in itemSaveDataList)
		{
			if(item.categoryID == categoryID && item.itemID == itemID)
			{
				return item;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Compares the item ID only, ignoring category, so equal item IDs in two categories count as
	/// the same item.
	/// </summary>
	public bool IsPurchasedItem(List<ItemDatabase.ItemSaveData> itemSaveDataList, ItemDatabase.IItemData selectedItemData)
	{
		foreach(ItemDatabase.ItemSaveData item in itemSaveDataList)
		{
			if(item.itemID == selectedItemData.GetItemID())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// For each equipped entry, sets isEquipped to what CheckUnequipItem returns for newItemType.
	/// When an entry from an ItemSet category comes off, default items for the character in
	/// CharacterDisplay are re-equipped if they are in the list and their type is not in the
	/// conflict group of newItemType. The list is then saved under that character.
	/// </summary>
	public static void UnequipByNewItemType(List<ItemDatabase.ItemSaveData> itemSaveDataList, ItemDatabase.ItemType newItemType, bool isItemSet)
	{
		foreach(ItemDatabase.ItemSaveData itemSaveData in itemSaveDataList)
		{
			if(itemSaveData.isEquipped)
			{
				ItemDatabase.CategoryData categoryData = ItemDatabase.Instance.GetCategoryDataByCategoryID(itemSaveData.categoryID);
				if(categoryData != null)
				{
					ItemDatabase.IItemData itemData = categoryData.GetItemDataByItemID(itemSaveData.itemID);
					if(itemData != null)
					{
				        itemSaveData.isEquipped = itemData.CheckUnequipItem(newItemType);
					}
			        // When itemData is null the flag keeps its earlier value, which is true inside
			        // this branch, so the item-set handling is skipped.
			        if(!itemSaveData.isEquipped)
			        {
						ItemDatabase.CategoryData checkCategoryData = ItemDatabase.Instance.GetCategoryDataByCategoryID(itemSaveData.categoryID);
						Debug.Log("===== category " + checkCategoryData.categoryItemType);
						if(checkCategoryData.categoryItemType == ItemDatabase.ItemType.ItemSet)
						{
							foreach(ItemDatabase.CategoryData categoryItem in ItemDatabase.Instance.categoryList)
							{
								foreach(ItemDatabase.IItemData itemDataList in categoryItem.GetAllItemList())
								{
									if(itemDataList.IsDefaultItemForCharacter(CharacterDatabase.Instance.GetCharacterDataByID(DataManager.Instance.CharacterDisplay)))
									{
										foreach(ItemDatabase.ItemSaveData item in itemSaveDataList)
										{
											if(!GetConflictedItemTypes(newItemType).Contains(itemDataList.GetItemType()) && item.itemID == itemDataList.GetItemID())
											{
												Debug.Log("set to default");
												item.isEquipped = true;
											}
										}
									}
								}
							// Runs once per category scanned and keys the save by
							// CharacterDisplay, so the list passed in must belong to that
							// character.
							SetCharacterItemsPurchasedData(DataManager.Instance.CharacterDisplay, itemSaveDataList);
							}
						}
			        }
				}
			}
		}
	}
	
	/// <summary>
	/// Sets a fixed match setup from a mode name: the name picks the opponent ID and speed, and
	/// every call also sets the player ID, the stadium and the CYNOTOR score targets. An
	/// unrecognised name leaves opponent and speed as they were.
	/// </summary>
	public void SetCYNOTORGameData(string _type)
	{
		switch(_type)
		{
			case "NormalFast": {
				computerCharacterID = 3;
				selectedGameSettingSpeedType = GameSettingSpeedType.FAST;
				break;
			}
			
			case "NormalSlow": {
				computerCharacterID = 3;
				selectedGameSettingSpeedType = GameSettingSpeedType.SLOW;
				break;
			}
			
			case "FinalFast": {
				computerCharacterID = 7;
				selectedGameSettingSpeedType = GameSettingSpeedType.FAST;
				break;
			}
			
			case "FinalSlow": {
				computerCharacterID = 7;
				selectedGameSettingSpeedType = GameSettingSpeedType.SLOW;
				break;
			}
		}
		
		playerCharacterID = 8;
		SelectedStadiumID = 5;
		winningScore = CYNOTORWinningScore;
			winningGames = CYNOTORWinningGames;
	}

	/// <summary>
	/// Returns false when the worn item would clash with newItemType. The three shirt types clash
	/// with each other, the two shoe types clash with each other, and any other type clashes only
	/// with itself. A null item returns true. The groups are the same as in GetConflictedItemTypes.
	/// </summary>
	public static bool CheckEquipByNewItemType(ItemDatabase.ItemData itemData, ItemDatabase.ItemType newItemType)
	{
		bool result = true;
		
		if(itemData != null)
		{
		    switch(newItemType)
		    {
		        case ItemDatabase.ItemType.Jersey:
		        {
		            if(itemData.itemType == ItemDatabase.ItemType.Jersey || itemData.itemType == ItemDatabase.ItemType.Singlet ||itemData.itemType == ItemDatabase.ItemType.XmasShirt)
		            {
		                result = false;
		            }
		            break;
		        }
		        case ItemDatabase.ItemType.Singlet:
		        {
		            if(itemData.itemType == ItemDatabase.ItemType.Jersey || itemData.itemType == ItemDatabase.ItemType.Singlet ||itemData.itemType == ItemDatabase.ItemType.XmasShirt)
		            {
		                result = false;
		            }
		            break;
		        }
		        case ItemDatabase.ItemType.XmasShirt:
		        {
		            if(itemData.itemType == ItemDatabase.ItemType.Jersey || itemData.itemType == ItemDatabase.ItemType.Singlet ||itemData.itemType == ItemDatabase.ItemType.XmasShirt)
		            {
		                result = false;
		            }
		            break;
		        }
		        case ItemDatabase.ItemType.Shoes:
		        {
		            if(itemData.itemType == ItemDatabase.ItemType.Shoes || itemData.itemType == ItemDatabase.ItemType.XmasShoes)
		            {
		                result = false;                    
		            }
		            break;
		        }
		        case ItemDatabase.ItemType.XmasShoes:
		        {
		            if(itemData.itemType == ItemDatabase.ItemType.Shoes || itemData.itemType == ItemDatabase.ItemType.XmasShoes)
		            {
		                result = false;                    
		            }
		            break;
		        }
				default:
				{
		            if(itemData.itemType == newItemType)
		            {
		                result = false;                    
		            }
		            break;
				}
		    }
		}

        return result;
	}
	
	/// <summary>
	/// Lists every type that cannot be worn together with itemType, itemType included; e.g. Singlet
	/// gives Jersey, Singlet and XmasShirt, and a type outside both groups gives only itself.
	/// </summary>
	public static List<ItemDatabase.ItemType> GetConflictedItemTypes(ItemDatabase.ItemType itemType)
	{
		List<ItemDatabase.ItemType> result = new List<ItemDatabase.ItemType>();
		
        switch(itemType)
        {
            case ItemDatabase.ItemType.Jersey:
            case ItemDatabase.ItemType.Singlet:
            case ItemDatabase.ItemType.XmasShirt:
            {
				result.Add(ItemDatabase.ItemType.Jersey);
				result.Add(ItemDatabase.ItemType.Singlet);
				result.Add(ItemDatabase.ItemType.XmasShirt);
                break;
            }
            case ItemDatabase.ItemType.Shoes:
            case ItemDatabase.ItemType.XmasShoes:
            {
				result.Add(ItemDatabase.ItemType.Shoes);
				result.Add(ItemDatabase.ItemType.XmasShoes);
                break;
            }
			default:
			{
				result.Add(itemType);
				break;
			}
        }
        
        return result;		
	}

    /// <summary>
    /// Loads universal item stock, or seeds it on first run; either way it ends by saving, so the
    /// key exists afterwards.
    /// </summary>
    public void LoadStorageList() {
        if (PlayerPrefs.HasKey("PurchasedUniversalItems")) {
            String tmp = PlayerPrefs.GetString("PurchasedUniversalItems");
            // An empty stored string leaves UniversalItemList as it was.
            if (tmp != string.Empty) {
                String[] tmpArray = tmp.Split(',','|');
                UniversalItemList.Clear();
                // Entries are read in pairs from the flat array: "idA,3|idB,0" splits on both
                // separators into idA, 3, idB, 0, which gives idA with 3 and idB with 0.
                for (int i = 0; i < tmpArray.Length; i += 2) {
                    ItemDatabase.UniversalItemSaveData data =
                        new ItemDatabase.UniversalItemSaveData();
                    data.itemID = tmpArray[i];
                    data.amount = int.Parse(tmpArray[i + 1]);
                    UniversalItemList.Add(data);
                }
            }
        } else {
            UniversalItemList.Clear();
			
			// First run: one zero-amount entry per jsPlus category, using the first item of each
			// category, so every category needs at least one item.
			for(int i=0;i<ItemDatabase.Instance.jsPlusCategoryList.Count;i++)
			{
	            ItemDatabase.UniversalItemSaveData data =
	                new ItemDatabase.UniversalItemSaveData();
	            data.itemID = ItemDatabase.Instance.jsPlusCategoryList[i].itemList[0].GetItemID();
	            data.amount = 0;
	            UniversalItemList.Add(data);
			}
        }
        SaveStorageList();
    }

    /// <summary>
    /// Joins entries with '|' and no trailing separator. LoadStorageList splits on both ',' and '|'
    /// and reads pairs, so each ToSaveString must yield exactly an id and an amount.
    /// </summary>
    public void SaveStorageList() {                
        String tmp = String.Empty;
        for (int i = 0; i < UniversalItemList.Count; i++) {            
            tmp += UniversalItemList[i].ToSaveString();
            if (i < UniversalItemList.Count - 1) {
                tmp += "|";
            }
        }        
        PlayerPrefs.SetString("PurchasedUniversalItems", tmp);
    }
	
	public void SetStaminaDrop(){
		
	}
	
	public void SetDroppedStamina(float staminaValue){
		dropedStamina = staminaValue;
	}
	
	/// <summary>
	/// Deleting the key means the next reader finds no stored stamina.
	/// </summary>
	public void ResetStaminaDrop(){
		if(PlayerPrefs.HasKey("Stamina"))
			PlayerPrefs.DeleteKey("Stamina");
	}

	/// <summary>
	/// Deletes only the tournament-progress keys; insurance, game progress and best-result keys are
	/// left as they are. ResetTournament calls this last.
	/// </summary>
	public void ResetTournamentPlayerprefs()
	{
		Debug.Log( " DATAMANAGER info: Deleting Tournament Data" );
		PlayerPrefs.DeleteKey("CurrentTournamentID");
		PlayerPrefs.DeleteKey("PlayerTournamentCharacterID");
		PlayerPrefs.DeleteKey("CurrentStage");
		PlayerPrefs.DeleteKey("CurrentAmountOfPlayers");
		PlayerPrefs.DeleteKey("ThirdPlaceMatch");
	}
	
	/// <summary>
	/// Adds the win or lose points times the stage number, which is CurrentStage + 1 (1 when the
	/// key is missing). Example: CurrentStage 2 and a win with GameCenterWinScore 3 adds 3 × 3 = 9;
	/// a loss adds 1 × 3 = 3. The new total is saved and passed to SendScore.
	/// </summary>
	public void UpdateTournamentScore(bool win) {
		int stage = PlayerPrefs.GetInt("CurrentStage")+1;
		int scoreType;
		int currentScore = 0;
		if(win) {
			scoreType = GameCenterWinScore;
		} else {
			scoreType = GameCenterLoseScore;
		}
		currentScore = scoreType * stage;
		
		gameCenterPoint += currentScore;
		PlayerPrefs.SetInt("GameCenterPoint", gameCenterPoint);
		Debug.Log("Tournament Win Score is : " + gameCenterPoint);
		
		GameCenterManager.Instance.SendScore(gameCenterPoint);
	}
	
	/// <summary>
	/// GetComponentInChildren also checks courtPath itself, so the controller may sit on that
	/// object or on any child.
	/// </summary>
	public void ChangeStadiumCourtTexture(Transform courtPath, int courtID)
	{
		StadiumController stadiumController = courtPath.GetComponentInChildren<StadiumController>();	
		stadiumController.UpdateCourt(courtID);
	}
	
	/// <summary>
	/// Splits on spaces and starts a new line before a word when the built string's length, less
	/// index × newLineIndex, would exceed newLineIndex. Example with newLineIndex 8 and a
	/// one-character NewLine: "Win the first match" becomes "Win the", then 13 &gt; 8 breaks before
	/// "first", then 19 − 8 = 11 &gt; 8 breaks before "match". A single word comes back unchanged.
	/// </summary>
	public string SetStringIntoSeveralLine(string objName, int newLineIndex)
	{
		string[] condition = objName.Split(' ');
										
		int index = 0;
		string tmp = condition[0];
		for(int i=1;i<condition.Length;i++)
		{
			int firstCount = tmp.Length + condition[i].Length +1;
			if(firstCount-index*newLineIndex > newLineIndex)
			{
				tmp = tmp + System.Environment.NewLine + condition[i];
				index++;
			}
			else
			{
				tmp = tmp + " " + condition[i];
			}
		}
		
		return tmp;
	}
	
	public void SetIsPlayerLoggedIn(bool isPlayerLoggedIn)
	{
		this.isPlayerLoggedIn = isPlayerLoggedIn;
	}
	
	public bool GetIsPlayerLoggedIn()
	{
		return isPlayerLoggedIn;
	}
	
	public void SetHasPoppedUpLogInUi(bool hasPoppedUpLogInUi)
	{
		this.hasPoppedUpLogInUi = hasPoppedUpLogInUi;
	}
	
	public bool GetHasPoppedUpLogInUi()
	{
		return hasPoppedUpLogInUi;
	}
	
	public void SetPlayerProfilePicture(string profilePictureUrl, Texture playerProfilePicture)
	{
		this.profilePictureUrl = profilePictureUrl;
		this.playerProfilePicture = playerProfilePicture;
	}
	
	public string GetProfilePictureUrl()
	{
		return profilePictureUrl;
	}
	
	public Texture GetPlayerProfilePicture()
	{
		return playerProfilePicture;
	}

    /// <summary>
    /// Deletes the progress keys, including each visible character's item key, then calls
    /// Initialize so defaults are written again. Sound, game speed, training stage, login and
    /// character-selection keys are not in the list, so they stay.
    /// </summary>
    public void DeleteAllProgress()
    {
        PlayerPrefs.DeleteKey("PlayerCash");
        PlayerPrefs.DeleteKey("UnlockedCharacterIDs");
        PlayerPrefs.DeleteKey("GameCenterPoint");
		PlayerPrefs.DeleteKey("UnlockCharacterKey");
        PlayerPrefs.DeleteKey("CurrentTournamentID");
		PlayerPrefs.DeleteKey("PlayerTournamentCharacterID");
		PlayerPrefs.DeleteKey("CurrentStage");
		PlayerPrefs.DeleteKey("CurrentAmountOfPlayers");
		PlayerPrefs.DeleteKey("ThirdPlaceMatch");
		PlayerPrefs.DeleteKey("TournamentInsurance");
		PlayerPrefs.DeleteKey("TournamentGameProgress");
		PlayerPrefs.DeleteKey("TournamentSaveData");
        
		List<CharacterData> characterDataList = CharacterDatabase.Instance.GetCharacterDataList(false);
        foreach (CharacterData item in characterDataList)
        {
            string key = "PurchasedItems_Chr_" + item.GetCharacterID().ToString();
            PlayerPrefs.DeleteKey(key);
        }
		
        PlayerPrefs.DeleteKey("PurchasedStadiums");
		PlayerPrefs.DeleteKey("PurchasedUniversalItems");
		PlayerPrefs.DeleteKey("AchievementSavedData");
		PlayerPrefs.DeleteKey("CharacterToBeChallenged");
		Initialize();
    }
	
	// action pack
	public ActionPackData GetEquippedActionPackData(int characterID)
	{
		// Returns the data for the first equipped action pack found in category order, loading its
		// prefab from Resources by itemPrefabPath; returns null when none is equipped.
		List<ItemDatabase.ItemSaveData> characterItemsPurchasedData = GetCharacterItemsPurchasedData(characterID);
		ItemDatabase.CategoryData actionPackCategory = ItemDatabase.Instance.GetCategoryDataByItemType(ItemDatabase.ItemType.ActionPack);
		foreach(ItemDatabase.IItemData itemData in actionPackCategory.GetAllItemList())
		{
			ItemDatabase.ItemSaveData itemSaveData = FindPurchasedItem(characterItemsPurchasedData, actionPackCategory.categoryID, itemData.GetItemID());
			if(itemSaveData != null && itemSaveData.isEquipped)
			{
				ItemDatabase.ItemData actionPackItemData = itemData as ItemDatabase.ItemData;
				ActionPack actionPack = Resources.Load(actionPackItemData.itemPrefabPath) as ActionPack;
				return actionPack.GetActionPackDataByCharacterID(characterID);
			}
		}
		return null;
	}
	
	//insurance
	public void SaveTournamentInsurance() {
		// Stored as 1 or 0; LoadTournamentInsurance treats only 1 as on.
		int boolConvertTool = insuranceToggle ? 1 : 0;
		PlayerPrefs.SetInt("TournamentInsurance", boolConvertTool);
	}
	
	public void LoadTournamentInsurance() {
		// GetInt gives 0 for a missing key, so no saved value means insurance off.
		int boolConvertTool = PlayerPrefs.GetInt("TournamentInsurance");
		if(boolConvertTool == 1) {
			showCashBack = true;
			insuranceToggle = true;
		} else {
			showCashBack = false;
			insuranceToggle = false;
		}
	}

	/// <summary>
	/// Shows the translated sentence in spriteFont and places highLight over the translated
	/// highlight text. Placement runs only when the split gives exactly two parts, that is, when
	/// the highlight occurs once. The highlight is hidden when its text is absent from the sentence
	/// or translates to an empty string. beginHighLight is the same object as highLight and is used
	/// to measure the text before the highlight.
	/// </summary>
	public void HighlightSelectedText(exSpriteFont spriteFont, exSpriteFont highLight,string sentence, string highLightName, int searchType, int multipleLineIndex = 0)
	{
		exSpriteFont beginHighLight = highLight;

		//Transalte the selected text
		string highLightTranslatedText = TranslateManager.Instance.TranslateSelectedTextOnly(highLightName,searchType);

		string translatedText = TranslateManager.Instance.TranslateSelectedTextOnly(sentence,1);
		string [] splitTranslatedText = translatedText.Split(new string[]{highLightTranslatedText},StringSplitOptions.None);

		//Prepare for placement
		highLight.gameObject.SetActive(true);
		spriteFont.text = translatedText;
		spriteFont.Commit();
		Debug.Log(translatedText + "++++++++++++++++++++++++++++++++++" + sentence);
		//Change the font font type
		TranslateManager.Instance.ChangeBitMapFont(spriteFont);


		//Start placement
		if(splitTranslatedText.Length == 2)
		{
			beginHighLight.text = splitTranslatedText[0];
			TranslateManager.Instance.ChangeBitMapFont(beginHighLight);
			highLight.text = highLightTranslatedText;
			// x is the sentence's left edge plus the measured width; y moves down half the
			// highlight height plus one full height per multipleLineIndex; z is fixed at -50.
			Vector3 newBounds = new Vector3(spriteFont.boundingRect.xMin + beginHighLight.boundingRect.width,-spriteFont.boundingRect.yMin-highLight.boundingRect.height/2-highLight.boundingRect.height*multipleLineIndex,-50);
			highLight.transform.localPosition = newBounds;
			highLight.Commit();
		}
		
		if(!translatedText.Contains(highLightTranslatedText)||highLightTranslatedText==string.Empty)
		{
			highLight.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Finds category,item,flag triples: category and item are runs of characters other than ','
	/// and '|', spaces are allowed around the commas, and the flag must be 0 or 1. The '|' between
	/// triples is not required; each match becomes one entry.
	/// </summary>
	private Regex rgxPurchasedItems = new Regex(@"(?<category>[^,|]+)\s*,\s*(?<item>[^,|]+)\s*,\s*(?<equip>[01])");

	/// <summary>
	/// GetFilteredCharacterIdList and SaveCurrentCharacterSelection handle only EXHIBITION and
	/// TOURNAMENT; for the other modes they do nothing.
	/// </summary>
	public enum GameMode
	{
		EXHIBITION,
		TOURNAMENT,
		TRAINING,
		SCORE
	}
	
	/// <summary>
	/// The int stored under GameSpeed is this enum's value.
	/// </summary>
	public enum GameSettingSpeedType
	{
		SLOW,
		FAST,
		MEDIUM
	}
	
	/// <summary>
	/// Resets existing slots only; the number of slots stays the same.
	/// </summary>
	public void ClearItemCarryedList()
	{
		for(int i=0;i<ItemCarryed.Count;i++)
		{
			ItemCarryed[i] = ItemDatabase.JsPlusItemType.NONE;	
		}
	}
	
	/// <summary>
	/// -1 means no stage is saved yet; SetTrainingStageIndex only ever raises it.
	/// </summary>
	private int TrainingStageIndex = -1;
	
	public float gameSpeedSlow = 1.0f;
	public float gameSpeedMedium = 1.2f;
	public float gameSpeedFast = 1.4f;

	/// <summary>
	/// Visible priced characters that are not yet unlocked; built in Initialize and shortened by
	/// UnlockCharacter.
	/// </summary>
	public List<int> currentPurchasebleCharacterIDList;
	private List<int> currentUnlockedCharacterIDList;
	private GameMode currentGameMode;
	private TournamentInfo currentTournament;
	private int playerCurrentCash;
	/// <summary>
	/// 0 means no tournament character; the property keeps this field in step with the
	/// PlayerTournamentCharacterID key.
	/// </summary>
	private int playerTournamentCharacterID = 0;
	private int rankLevel = 0;
	private bool hasTournamentData = false;
	/// <summary>
	/// Bracket state set by SaveTournamentData and kept only in memory.
	/// </summary>
	private List<List<string>> listOfPlayers;
	private string[] remainingWinners;
	private bool hasWonTournament = false;
	private bool hasCompletedTournament = false;
	private bool isFinalInTournament = false;
	private bool thirdPlaceMatch = false;
	private GameSettingSpeedType selectedGameSettingSpeedType;
	private int showCharacterUnlock = 0;
    public TOURNAMENTRESULT tournamentResult = TOURNAMENTRESULT.NONE;
	
	public Action OnPurchaseCourt;
	public Action OnPurchaseStadium;
	public Action OnPurchaseCharacter;
	public Action OnFirstTimePurchaseWithRealMoney;
	public Action OnFirstTimePurchase;
	public Action OnSpend5000InSingle;
	public Action OnWinTournament;
	public Action OnWinTournamentFirst;
	public Action OnWinTournamentSecond;
	public Action OnWinTournamentThird;
	
	public float dropedStamina;
	public bool canBeInjured;
	
	/// <summary>
	/// On the first read after a reset, the tournament is restored from CurrentTournamentID. An ID
	/// with no matching tournament resets all tournament state, and the getter then returns null.
	/// Setting null also resets; any other value is stored and its ID saved.
	/// </summary>
	public TournamentInfo CurrentTournament
	{	
		get {
			Debug.Log("currentTournament : " + currentTournament);
			if(currentTournament == null && PlayerPrefs.HasKey("CurrentTournamentID"))
			{
				TournamentInfo findTournament = GetTournamentInfoByID(PlayerPrefs.GetInt("CurrentTournamentID"));
				Debug.Log("tournament : " + currentTournament);
				if(findTournament != null)
				{
					currentTournament = findTournament;
				}
				else
				{
					ResetTournament();	
				}
			}
			return currentTournament;
		}
		set {
			if(value == null)
			{
				ResetTournament();				
			}
			else
			{
				currentTournament = value;
				PlayerPrefs.SetInt("CurrentTournamentID",currentTournament.ID);
			}
		}
	}
	
	/// <summary>
	/// Reads fall back to PlayerPrefs while the field is 0. Writing 0 deletes the key and any other
	/// value saves it, so 0 is never stored.
	/// </summary>
	public int PlayerTournamentCharacterID
	{
		get {
			Debug.Log("PlayerPrefs.HasKey : " +PlayerPrefs.HasKey("PlayerTournamentCharacterID"));
			if(playerTournamentCharacterID == 0 && PlayerPrefs.HasKey("PlayerTournamentCharacterID"))
			{
				Debug.Log("PlayerPrefs : " +PlayerPrefs.GetInt("PlayerTournamentCharacterID"));
				playerTournamentCharacterID = PlayerPrefs.GetInt("PlayerTournamentCharacterID");
			}
			return playerTournamentCharacterID;
		}
		set {
			playerTournamentCharacterID = value;
			Debug.Log("PlayerTournamentCharacterID : " +playerTournamentCharacterID);
			if(playerTournamentCharacterID == 0)
			{
				PlayerPrefs.DeleteKey("PlayerTournamentCharacterID");
			}
			else
			{
				PlayerPrefs.SetInt("PlayerTournamentCharacterID", playerTournamentCharacterID);
			}
		}
	}
	
	/// <summary>
	/// Not saved and separate from CurrentTournament; set by platform setup and by the
	/// Select…VisibleTournament methods.
	/// </summary>
	public TournamentInfo SelectedTournament { get; set; }
	
	public List<int> GetCurrentPurchasebleCharacterIDList()
	{
		return currentPurchasebleCharacterIDList;
	}

	/// <summary>
	/// True while the ID is still in the purchasable list, that is, a priced character that is not
	/// yet unlocked.
	/// </summary>
	public bool IsPurchasedCharacter(int selectedCharacterID)
	{
		return currentPurchasebleCharacterIDList.Contains(selectedCharacterID);
	}
	
	public List<int> GetCurrentUnlockedCharacterIDList()
	{
		return currentUnlockedCharacterIDList;
	}
	
	public bool IsUnlockedCharacter(int selectedCharacterID)
	{
		return currentUnlockedCharacterIDList.Contains(selectedCharacterID);
	}
	
	/// <summary>
	/// Ignores 0 and IDs already unlocked. A purchasable ID is taken off the purchasable list; any
	/// other ID is recorded for the unlock popup. The ID is then added to the unlocked list, and
	/// the whole list is saved.
	/// </summary>
	public void UnlockCharacter(int selectedCharacterID)
	{
		if(selectedCharacterID != 0 && !IsUnlockedCharacter(selectedCharacterID))
		{
			if(IsPurchasedCharacter(selectedCharacterID))
			{
				currentPurchasebleCharacterIDList.Remove(selectedCharacterID);
			}else{
				//Add unlocked character data for pop up window
				SetShowCharacterUnlockData(selectedCharacterID);
			}
			currentUnlockedCharacterIDList.Add(selectedCharacterID);
			SaveCurrentUnlockedCharacterList();
		}
	}
	
	/// <summary>
	/// Joins the unlocked IDs with '|', e.g. [1, 4, 6] gives "1|4|6"; an empty list gives an empty
	/// string.
	/// </summary>
	public string GetUnlockedCharacterIDListString()
	{
		string result = string.Empty;
		int count = 0;
		foreach(int item in currentUnlockedCharacterIDList)
		{
			if(count > 0)
			{
				result += "|";
			}
			result += item.ToString();
			
			count++;
		}
		return result;
	}
	
	/// <summary>
	/// Returns the IDs of characters that are not available in the current mode; modes other than
	/// the two handled give an empty list.
	/// </summary>
	public List<int> GetFilteredCharacterIdList()
	{
		List<CharacterData> characterDataList = CharacterDatabase.Instance.GetCharacterDataList(false);
		List<int> filteredCharacterIdList = new List<int>();
		foreach(CharacterData item in characterDataList)
		{
			switch(Instance.GetCurrentGameMode())
			{
				case GameMode.EXHIBITION: {
					if(!item.isAvailableInExhibition)
					{
						filteredCharacterIdList.Add(item.GetCharacterID());
					}
					break;
				}
				
				case GameMode.TOURNAMENT: {
					if(!item.isAvailableInTournament)
					{
						filteredCharacterIdList.Add(item.GetCharacterID());
					}
					break;
				}
			}

		}
		return filteredCharacterIdList;
	}
	
	public void SaveCurrentUnlockedCharacterList()
	{
		PlayerPrefs.SetString("UnlockedCharacterIDs", GetUnlockedCharacterIDListString());
	}
	
	/// <summary>
	/// Exhibition mode writes both selected IDs to their keys. Tournament mode saves only the
	/// player ID, through the PlayerTournamentCharacterID property. Other modes save nothing.
	/// </summary>
	public void SaveCurrentCharacterSelection()
	{
		Debug.Log("Save character selection");
		switch(currentGameMode)
		{
			case GameMode.EXHIBITION:
			{
				PlayerPrefs.SetInt("PlayerSelectedCharacterID", playerCharacterID);
				PlayerPrefs.SetInt("ComputerSelectedCharacterID", computerCharacterID);
				break;
			}
			case GameMode.TOURNAMENT:
			{
				PlayerTournamentCharacterID = playerCharacterID;
				break;
			}
		}
	}
	
	// unlock challenge character
	public void SaveCharacterToBeChallenged(int selectedCharacterID)
	{
		// Initialize writes here after its level-chain walk finds the next character to challenge.
		PlayerPrefs.SetInt("CharacterToBeChallenged", selectedCharacterID);
	}
	
	public void SetCurrentGameMode(GameMode selectedGameMode)
	{
		this.currentGameMode = selectedGameMode;
	}
	
	public GameMode GetCurrentGameMode()
	{
		return currentGameMode;
	}
	
	/// <summary>
	/// Stores references to the caller's collections, not copies, and only in memory;
	/// ClearTournamentData replaces them.
	/// </summary>
	public void SaveTournamentData(List<List<string>> listOfPlayers, string[] remainingWinners, int rankLevel)
	{
		this.listOfPlayers = listOfPlayers;
		this.remainingWinners = remainingWinners;
		this.rankLevel = rankLevel;
		this.hasTournamentData = true;
	}

	public void call()
	{
		for(int i = 0; i < listOfPlayers.Count; i++) 
		{
			for(int j = 0; j < listOfPlayers[i].Count; j++)
			{
				Debug.Log(listOfPlayers[i][j]+ " " + i + " " + j);
			}
		}
	}
	
	/// <summary>
	/// Uses empty collections rather than null, so readers can iterate without a null check.
	/// </summary>
	public void ClearTournamentData()
	{
		this.listOfPlayers = new List<List<string>>();
		this.remainingWinners = new string[]{};
		this.rankLevel = 0;
		this.hasTournamentData = false;
	}
	
	public bool GetHasTournamentData()
	{
		return hasTournamentData;
	}
	
	public List<List<string>> GetListOfPlayers()
	{
		return listOfPlayers;
	}
	
	public string[] GetRemainingWinners()
	{
		return remainingWinners;
	}
	
	public int GetRankLevel()
	{
		return rankLevel;
	}
	
	public void SetHasWonTournament(bool hasWonTournament)
	{
		this.hasWonTournament = hasWonTournament;
	}
	
	public bool GetHasWonTournament()
	{
		return hasWonTournament;
	}
	
	public void SetHasCompletedTournament(bool hasCompletedTournament)
	{
		this.hasCompletedTournament = hasCompletedTournament;
	}
	
	public bool GetHasCompletedTournament()
	{
		return hasCompletedTournament;
	}
	
	public void SetIsFinalInTournament(bool isFinalInTournament)
	{
		this.isFinalInTournament = isFinalInTournament;
	}
	
	public bool GetIsFinalInTournament()
	{
		return isFinalInTournament;
	}
	
	/// <summary>
	/// Only raises the stored stage: with index 2 held, SetTrainingStageIndex(1, true) does
	/// nothing, while (3, true) sets 3 and saves it. needToSave false changes memory only.
	/// </summary>
	public void SetTrainingStageIndex(int stageIndex, bool needToSave)
	{
		if(stageIndex > TrainingStageIndex)
		{
			TrainingStageIndex = stageIndex;
			if(needToSave)
			{
				PlayerPrefs.SetInt("TrainStage", TrainingStageIndex);
			}
		}
	}
	
	public int GetTrainingStageIndex()
	{
		return TrainingStageIndex;
	}
	
	public bool HasPlayerTournamentCharacter()
	{
		return (PlayerTournamentCharacterID != 0);
	}
	
	/// <summary>
	/// Setting the property to 0 also deletes its PlayerPrefs key.
	/// </summary>
	private void ResetTournamentProperties()
	{
		currentTournament = null;
		PlayerTournamentCharacterID = 0;
		tournamentResult = TOURNAMENTRESULT.NONE;
	}
	
	/// <summary>
	/// Clears the bracket, then the in-memory tournament fields, then the tournament keys.
	/// </summary>
	public void ResetTournament()
	{
		ClearTournamentData();
		ResetTournamentProperties();
		ResetTournamentPlayerprefs();
	}
	
	/// <summary>
	/// Reads PlayerPrefs on every call; a missing key is created as 0 through SetIsThirdPlaceMatch.
	/// </summary>
	public bool GetIsThirdPlaceMatch()
	{
		if(PlayerPrefs.HasKey("ThirdPlaceMatch"))
		{
			int isThirdPlaceMatch = PlayerPrefs.GetInt("ThirdPlaceMatch");
			if(isThirdPlaceMatch == 0)
				thirdPlaceMatch = false;
			else
				thirdPlaceMatch = true;
		}
		else
		{
			SetIsThirdPlaceMatch(false);
		}
		return thirdPlaceMatch;
	}
	
	public void SetIsThirdPlaceMatch(bool val)
	{
		thirdPlaceMatch = val;
		
		if(val)
		{
			PlayerPrefs.SetInt("ThirdPlaceMatch", 1);
		}
		else
		{
			PlayerPrefs.SetInt("ThirdPlaceMatch", 0);
		}
	}
	
	public void SetSelectedGameSettingSpeedType(GameSettingSpeedType selectedGameSettingSpeedType)
	{
		this.selectedGameSettingSpeedType = selectedGameSettingSpeedType;
	}
	
	public GameSettingSpeedType GetSelectedGameSettingSpeedType()
	{
		return this.selectedGameSettingSpeedType;
	}
	
	public void SetTournamentResult(TOURNAMENTRESULT result) {
        tournamentResult = result;
	}

    public TOURNAMENTRESULT GetTournamentResult() {
        return tournamentResult;
    }
	
	// show character unlock 
	public void SetShowCharacterUnlockData(int unlockCharacterID)
	{
		// Holds one pending ID, so a new unlock overwrites any earlier one.
		PlayerPrefs.SetInt("UnlockCharacterKey", unlockCharacterID);
		Debug.Log("DATAMANAGER info : " + PlayerPrefs.GetInt("UnlockCharacterKey"));
	}

	/// <summary>
	/// Returns 0 when the key is missing, the same value Initialize stores for no pending unlock.
	/// </summary>
	public int GetUnlockCharacter()
	{
		if(PlayerPrefs.HasKey("UnlockCharacterKey"))
		{
			return PlayerPrefs.GetInt("UnlockCharacterKey");	
		}
		
		return 0;
	}

	/// <summary>
	/// Reads the reward for tournamentResult from CurrentTournament; NONE or any other value gives
	/// 0.
	/// </summary>
	public int GetTournamentReward() {
		
		int reward = 0;
		
		switch(tournamentResult) {
			case TOURNAMENTRESULT.GOLD: {
				reward = Instance.CurrentTournament.tournamentFirstReward;
				break;
			}
			case TOURNAMENTRESULT.SILVER: {
				reward = Instance.CurrentTournament.tournamentSecondReward;
				break;
			}
			case TOURNAMENTRESULT.BRONZE: {
				reward = Instance.CurrentTournament.tournamentThirdReward;
				break;
			}
			default: {
				Debug.Log("DATAMANAGER info: Something wrong with the tournament result!");
				reward = 0;
				break;
			}
		}
		
		return reward;
	}
	
	/// <summary>
	/// Example: winningScore 15 and a loss give 0.75 × 0.5 = 0.375. A score other than 8, 15 or 21
	/// gives 0, whatever the outcome.
	/// </summary>
	public float GetExhibitionCashMultiplier(bool isPlayerWinner) {
		float cashMultiplier = 0.0f;
		
		switch(winningScore) {
		case 8: {
			cashMultiplier = ExhibitionWinCashMultiplier_8Points;
			break;
		}
		case 15: {
			cashMultiplier = ExhibitionWinCashMultiplier_15Points;
			break;
		}
		case 21: {
			cashMultiplier = ExhibitionWinCashMultiplier_21Points;
			break;
		}
		}
		if(!isPlayerWinner)
		{
			cashMultiplier *= ExhibitionLoseCashMultiplier;
		}
		
		return cashMultiplier;
	}
	
	/// <summary>
	/// Returns false as soon as a saved entry's text before '_' equals the stadium's ID, e.g. "3_…"
	/// for ID 3, and true when no entry matches.
	/// </summary>
	public bool CheckStadiumCourt(StadiumInfo info)
	{
		foreach (string item in StadiumCourtSavedData)
		{
			string[] tmpArray = item.Split('_');
			if(tmpArray[0] == info.ID.ToString())
				return false;
		}
		
		return true;
	}
	
	public void SaveStadiumSavedData(StadiumInfo stadium)
	{
		
	}

	private void LoadTournamentSaveData()
	{
		// Without saved data every tournament is reset and the method stops; no results exist, so
		// nothing can unlock.
		if(!PlayerPrefs.HasKey("TournamentSaveData"))
		{
			foreach(TournamentInfo item in listOfTournaments)
			{
				item.Reset();
			}
			return;
		}
		
		foreach(TournamentInfo item in listOfTournaments)
		{
			item.Reset();
		}
		
		// Saved form is id:result pairs joined by '|', e.g. "1:1|2:0" is tournament 1 with GOLD
		// and tournament 2 with NONE. Entries whose parts do not parse, or whose ID has no
		// tournament, are skipped.
		string[] savedTournamentData = PlayerPrefsX.GetStringArray("TournamentSaveData", '|');
		for(int i = 0; i < savedTournamentData.Length; i++)
		{
			string[] tmpArray = savedTournamentData[i].Split(':');
			
			int id;
			if(int.TryParse(tmpArray[0], out id))
			{
				int bestResult;
				if(int.TryParse(tmpArray[1], out bestResult))
				{
					TournamentInfo tournament = GetTournamentInfoByID(id);
					if(tournament != null)
					{
						tournament.SetBestResult((TOURNAMENTRESULT)bestResult);
					}
				}
			}
		}
		
		//if a better version of existing data is saved, another tournament might be unlocked, need to check whether it is unlocked
		CheckAndUnlockAllTournament();
	}
	
	private void SaveTournamentSaveData()
	{
		// Writes every tournament, including those with no result, which are stored as 0.
		string[] savedTournamentData = new string[listOfTournaments.Count];
		for(int i = 0; i < listOfTournaments.Count; i++)
		{
			savedTournamentData[i] = listOfTournaments[i].ID.ToString() + ":" + ((int)listOfTournaments[i].GetBestResult()).ToString();
		}
		Debug.Log("[ Tournament Save Data ] = " + savedTournamentData);
		PlayerPrefsX.SetStringArray("TournamentSaveData", '|', savedTournamentData);
	}
	
	public TournamentInfo GetTournamentInfoByID(int id)
	{
		foreach(TournamentInfo item in listOfTournaments)
		{
			if(item.ID == id)
			{
				return item;
			}
		}
		return null;
	}
	
	public void SetTournamentBestResult(int tournamentID, TOURNAMENTRESULT result)
	{
		// Looks the tournament up by ID; the overload below reads it directly, so the ID must
		// exist.
		TournamentInfo tournament = GetTournamentInfoByID(tournamentID);
		SetTournamentBestResult(tournament, result);
	}
	
	public void SetTournamentBestResult(TournamentInfo tournament, TOURNAMENTRESULT result)
	{
		// Keeps the new result only when none is stored or its value is smaller: a stored SILVER 2
		// is replaced by GOLD 1 but kept against BRONZE 3. Unlocking and saving happen only on a
		// change.
		if(tournament.GetBestResult() == TOURNAMENTRESULT.NONE || tournament.GetBestResult() > result)
		{
			tournament.SetBestResult(result);
			
			CheckAndUnlockNextTournament(tournament);			
			SaveTournamentSaveData();
		}
	}
	
	private void CheckAndUnlockAllTournament()
	{
		// Lock state is not saved, so every tournament's unlocks are applied again after loading.
		for(int i = 0; i < listOfTournaments.Count; i++)
		{
			CheckAndUnlockNextTournament(listOfTournaments[i]);
		}
	}
	
	private void CheckAndUnlockNextTournament(TournamentInfo tournament)
	{
		TournamentInfo nextTournament = GetTournamentInfoByID(tournament.unlockNextTournamentID);
		// Unlocks only on GOLD and only when the next tournament ID exists; the stadium unlock is
		// inside the same check, so with no valid next ID the stadium stays locked.
		if(nextTournament != null && tournament.GetBestResult() == TOURNAMENTRESULT.GOLD)
		{
			nextTournament.SetIsLocked(false);
			
			StadiumInfo stadiumInfo = GetStadiumInfo(tournament.unlockStadiumID);
			if(stadiumInfo != null)
			{
				stadiumInfo.SetIsLocked(false);
			}
		}		
	}
	
	public void SelectNextVisibleTournament()
	{
		// Steps forward with wraparound to the next visible tournament. Example: 5 tournaments,
		// index 3 selected, only index 0 visible: it checks 4, then stops at 0. If no other entry
		// is visible, it comes back to the current one.
		int currentTournamentIndex = listOfTournaments.IndexOf(SelectedTournament);
		int index = currentTournamentIndex;
		TournamentInfo newTournament;
		do
		{
			index = (index + 1) % listOfTournaments.Count;
			newTournament = listOfTournaments[index];
		}while(!newTournament.isVisible && index != currentTournamentIndex);
		
		SelectedTournament = newTournament;
	}
	
	public void SelectPreviousVisibleTournament()
	{
		// Steps backward, adding Count when the index drops below 0, so from index 0 it wraps to
		// the last entry, and stops at the first visible one or back at the start.
		int currentTournamentIndex = listOfTournaments.IndexOf(SelectedTournament);
		int index = currentTournamentIndex;
		TournamentInfo newTournament;
		do
		{
			index--;
			if(index < 0)
			{
				index += listOfTournaments.Count;
			}
			index %= listOfTournaments.Count;
			newTournament = listOfTournaments[index];
		}while(!newTournament.isVisible && index != currentTournamentIndex);

		SelectedTournament = newTournament;
	}
	
	/// <summary>
	/// Login and profile details are kept only in memory; Initialize can set only isPlayerLoggedIn,
	/// and only to true.
	/// </summary>
	private bool isPlayerLoggedIn = false;
	private bool hasPoppedUpLogInUi = false;
	private string profilePictureUrl = string.Empty;
	private Texture playerProfilePicture;
}
