/*
 * Keeps each player's achievement progress. achievementList holds the template entries set in the
 * inspector, and achievementDataList holds working copies whose score and flags are saved to and
 * loaded from a single PlayerPrefs string. On Awake the first instance becomes the shared Instance
 * and builds the working list, either from the save or by copying every template, and then asks
 * AchievementManager to read it. Entries gain progress through AddScore, become achieved through
 * CheckStatus (which also raises the completion popup), and persist when SaveAchievementData is
 * called.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementDataList : MonoBehaviour {
	
	/** Parameter Get Set */
	public static AchievementDataList Instance
	{
		// Set only by Awake on the first instance, so every caller reaches the same working list.
		get;
		private set;
	}

	public enum MedalType
	{
		NONE = 0,
		BRONZE,
		SILVER,
		GOLD
	}
	
	public enum AchievementMode
	{
		NONE = 0,
		TOURNAMENT_FIRST,
		TOURNAMENT_SECOND,
		TOURNAMENT_THIRD,
		EXHIBITION_WINNER,
		DEFEND_SMASH,
		SMASH,
		WIN_WITHOUT_SUPERSHOT,
		WIN_WITH_SUPERSHOT,
		WIN_WITHOUT_SMASH,
		PERFECT_SLOW,
		PERFECT_FAST,
		WINNER_SCORE,
		DIVE,
		HIT_BEFORE_DROP,
		TOURNAMENT_LOSE,
		EXHIBITION_LOSE,
		DANCE,
		NO_MOVE,
		HIT_AT_OUTSIDE_AREA,
		NO_HIT_AT_OUTSIDE_AREA, 
		HIT_NET,
		SMASH_TO_OUTSIDE,
		HIT_FROM_RIGHT_AREA,
		HIT_FROM_LEFT_AREA,
		CANCEL_MOVE,
		PURCHASE_WITH_JSCOINS,
		PURCHASE_WITH_MONEY,
		SPEND_JSCOINS,
		UNLOCK_CHARACTER,
		UNLOCK_STADIUM,
		UNLOCK_COURT,
		UNLOCK_TOURNAMENT,
		COMPLETE_TRAINING
	}
	
	/* AchievementData */
	[System.Serializable]
	public class AchievementData {
		/// <summary>
		/// Receives the description in the current language when CheckStatus finds the target met.
		/// Only the copy constructor subscribes the popup here.
		/// </summary>
		public System.Action<string> OnAchievementComplete;
		
		public string achievementID = string.Empty;
		public AchievementMode achievementType;
		public string achievementName = string.Empty;
		public string achievementDescription = string.Empty;
		public string achievementChineseDescription = string.Empty;
		public MedalType medal;
		
		public int targetScore;
		
		/// <summary>
		/// Progress and the two flags are the only per-player state. Both constructors start them
		/// at 0 and false, and these are the values SaveAchievementData writes.
		/// </summary>
		private int currentScore;
		private bool isAchieved;
		private bool isCollected;
		
		/// <summary>
		/// Builds a template entry and leaves OnAchievementComplete without subscribers.
		/// </summary>
		public AchievementData(string achievementID, AchievementMode achievementType, string achievementName, string achievementDescription, string achievementChineseDescription, MedalType medal, int targetScore) {
			
			this.achievementID = achievementID;
			this.achievementType = achievementType;
			this.achievementName = achievementName;
			this.achievementDescription = achievementDescription;
			this.achievementChineseDescription = achievementChineseDescription;
			this.medal = medal;
			this.targetScore = targetScore;
			this.currentScore = 0;
			this.isAchieved = false;
			this.isCollected = false;
		}
		
		/// <summary>
		/// Makes a working copy of a template with fresh progress, copying only the definition
		/// fields. AchievementManager.Instance must already exist when this runs.
		/// </summary>
		public AchievementData(AchievementData dataReference) 
		{
			this.achievementID = dataReference.achievementID;
			this.achievementType = dataReference.achievementType;
			this.achievementName = dataReference.achievementName;
			this.achievementDescription = dataReference.achievementDescription;
			this.achievementChineseDescription = dataReference.achievementChineseDescription;
			this.medal = dataReference.medal;
			this.targetScore = dataReference.targetScore;
			
			// Links completion to the manager's popup so CheckStatus shows it.
			this.OnAchievementComplete += AchievementManager.Instance.AchievementPopUpMenu;
			
			this.currentScore = 0;
			this.isAchieved = false;
			this.isCollected = false;
		}
		
		
		public void SetCurrentScore(int currentScore) {
			this.currentScore = currentScore;
		}
		
		public int GetCurrentScore() {
			return this.currentScore;
		}
		
		public void AddScore() {
			this.currentScore++;
		}
		
		
		public void AddScore(int score) {
			this.currentScore += score;
		}
		
		
		public void SetIsAchieved(bool isAchieved) {
			this.isAchieved = isAchieved;
		}
		
		public bool GetIsAchieved() {
			return this.isAchieved;
		}
		
		
		public void SetIsCollected(bool isCollected) {
			this.isCollected = isCollected;
		}
		
		public bool GetIsCollected() {
			return this.isCollected;
		}
		
		/// <summary>
		/// Marks the entry achieved once the stored score reaches the target. For example, 5/5 or
		/// 6/5 is achieved, while 4/5 sets isAchieved back to false. The callback fires on every
		/// call that meets the target, not only the first.
		/// </summary>
		public void CheckStatus() {
			Debug.Log("--- ACHIEVEMENT --- "+ this.achievementID + " - " + this.achievementName + " : " + this.currentScore + " / " + this.targetScore);
			
			
			if (this.currentScore >= this.targetScore) {
				this.isAchieved = true;
				Debug.Log("Achievement Done!");
				// Uses the Chinese description when the translate language is Chinese and the
				// default description otherwise.
				if (TranslateManager.Instance.translate == TranslateManager.Language.Chinese)
					this.OnAchievementComplete(achievementChineseDescription);
				else
					this.OnAchievementComplete(achievementDescription);
			} else {
				this.isAchieved = false;
			}
			
		}
		
		
		/// <summary>
		/// Runs the same test against a supplied score instead of the stored one. That score is not
		/// stored, so GetCurrentScore and the save stay unchanged.
		/// </summary>
		public void CheckStatus(int score) {
			Debug.Log("--- ACHIEVEMENT --- "+ this.achievementID + " - " + this.achievementName + " : " + score + " / " + this.targetScore);
			
			if (score >= this.targetScore) {
				this.isAchieved = true;
				Debug.Log("Achievement Done!");
				if (TranslateManager.Instance.translate == TranslateManager.Language.Chinese)
					this.OnAchievementComplete(achievementChineseDescription);
				else
					this.OnAchievementComplete(achievementDescription);
			} else {
				this.isAchieved = false;
			}
		}
		
		
		
		
	}
	
	
	/** List of achievement */
	public List<AchievementData> achievementList;
	
	/** List of savedAchievementDataList, for store the saved achievement data */
	private List<AchievementData> achievementDataList;
	
	
	// Use this for initialization
	void Awake () 
	{
		// Any later instance destroys its own GameObject, so Instance stays the first one and its
		// list is not rebuilt.
		if (Instance)
		{
			Destroy (gameObject);
			return;
		}
		
		Instance = this;
		
		Initialize ();
		
	}
	
	public void Initialize() {
		// Creates a new list on every call, so calling Initialize again drops unsaved progress and
		// rebuilds from the save or the templates.
		achievementDataList = new List<AchievementData>();
		
		
		if (PlayerPrefs.HasKey("AchievementSavedData")) {// load from PlayerPref
			LoadAchievementData();
		} else {// create new data
			/* Copy achievement list (wo reference) */
			foreach (AchievementData achievementItem in achievementList) {
				// Copies each template so progress changes never touch the inspector entries in
				// achievementList.
				this.achievementDataList.Add(new AchievementData(achievementItem));
			}	
		}
		
		// Runs after the list is complete so the manager sees every entry.
		AchievementManager.Instance.retrieveAllAchievement();
	}
	
	/* Get achievement list */
	public List<AchievementData> getAchievementDataList() {
		// Returns the live list, so a caller's changes alter what gets saved.
		return this.achievementDataList;
	}
	
	/** Get achievement data by id */
	public AchievementData GetAchievementDefaultDataById(string achievementId)
	{
		// Searches the templates in order and returns the template itself, not a copy. A duplicate
		// ID returns the first match, and an unknown ID returns null.
		foreach (AchievementData achievementData in achievementList)
		{
			if (achievementData.achievementID == achievementId)
			{
				return achievementData;
			}
		}
		
		return null;
	}
	
	/** Save achievement data */
	public void SaveAchievementData()
	{
		// count only decides whether a separator goes before a record.
		int count = 0;
		string save = string.Empty;
		
		//format -> CH_001,0,0,0|CH_002,0,0,0|...
		foreach (AchievementData achievementItem in this.achievementDataList) {
			string achievementID = achievementItem.achievementID;
			int currentScore = achievementItem.GetCurrentScore();
			string isAchieved = achievementItem.GetIsAchieved() == true ? "1" : "0";
			string isCollected = achievementItem.GetIsCollected() == true ? "1" : "0";

			// For example, ID A1 with score 3, achieved and not collected, gives "A1,3,1,0". An ID
			// must not contain ',' or '|', or the load split misreads it.
			string saveAchievementData = achievementID + "," + currentScore.ToString() + "," + isAchieved + "," + isCollected;
			
			if (count > 0) {
				save = save + "|";
			}
			save = save + saveAchievementData;
			count++;
			
		}
		
		PlayerPrefs.SetString("AchievementSavedData", save);
		
		Debug.Log("=== Achievement Data Saved === " + save);
	}
	
	/** Load achievement data */
	public void LoadAchievementData()
	{
		if (PlayerPrefs.HasKey("AchievementSavedData")) { //if data exists
			// Cleared first so loading replaces the list rather than appending to it.
			this.achievementDataList.Clear();
			
			//format -> CH_001,0,0,0|CH_002,0,0,0|...
			string load = PlayerPrefs.GetString("AchievementSavedData");
			
			
			char[] sep = {'|'};
			string[] achievementRecord = load.Split(sep);
			
			
			foreach(string achievementRecordItem in achievementRecord) {
				
				char[] sep2 = {','};
				string[] dataItem = achievementRecordItem.Split(sep2);
				
				string achievementID = dataItem[0];
				// int.Parse throws on text that is not a whole number.
				int currentScore = int.Parse(dataItem[1]);
				// Any value other than "1" reads as false.
				bool isAchieved = dataItem[2] == "1" ? true : false;
				bool isCollected = dataItem[3] == "1" ? true : false;
				
				// Records whose ID has no template are dropped, so they disappear from the next
				// save.
				AchievementData dataReference = GetAchievementDefaultDataById(achievementID);
				if (dataReference == null) {
					continue;
				}
				// Rebuilt from the template, so name, descriptions, medal and target come from the
				// current template and only progress comes from the save.
				AchievementData tempData = new AchievementData(dataReference);
				
				tempData.SetCurrentScore(currentScore);
				tempData.SetIsAchieved(isAchieved);
				tempData.SetIsCollected(isCollected);
				
				this.achievementDataList.Add(tempData);
			}
			
			/* Achievements that the saved data does not hold yet start anew */
			foreach (AchievementData achievementItem in achievementList) {
				// Matching is by ID, so saved entries are not duplicated. For example, the save
				// "A,3,1,0|B,0,0,0" with templates A, B and C gives A and B with saved state
				// followed by a fresh C. Saved entries come first, then new ones in template
				// order.
				if (!this.achievementDataList.Exists(item => item.achievementID == achievementItem.achievementID)) {
					this.achievementDataList.Add(new AchievementData(achievementItem));
				}
			}
		
			Debug.Log("=== Achievement Data Loaded === " + load);
			
		} 
		
		
	}
	
}
