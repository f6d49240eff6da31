/*
 * Drives a knockout tournament screen laid out as four groups of eight. Initialize either makes a
 * fresh draw or restores the groups from PlayerPrefs. It then applies any win or third-place
 * result reported through DataManager, saves the state back and hands off to TournamentStageSetUp.
 * That method shows the group view for stages 0 to 2, the semifinal or third-place view for stage
 * 3, the final for stage 4, or the results screen once the tournament is complete. Each entry is a
 * string whose first '|' field is either a character database ID or a display name; a second field
 * names the flag and avatar textures. ShowGroup and NextRound paint one group's slots and run the
 * advance animations, which Update stops at a time that depends on the stage.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TournamentManager: MonoBehaviour
{
	/// <summary>
	/// Only sets MaxGroups (AmountOfPlayer / 8, so 32 gives 4) and list capacities; the grouping
	/// loops are fixed at four groups of eight.
	/// </summary>
	public int AmountOfPlayer = 32;	
	public GameObject tournamentLayout;
	public GameObject semiFinalLayout;
	public GameObject semiFinalCup;
	public GameObject finalCup;
	public GameObject winner;
	public GameObject line;
	public bool semiFinalMode = false;
	public exSpriteFont cupStage;
	public CharacterData playerCharacterData;

	/// <summary>
	/// Entries still in play at the current stage, in bracket order, saved under
	/// CurrentAmountOfPlayers; adjacent pairs (0,1), (2,3) are opponents in
	/// GetOpponentCharacterData.
	/// </summary>
	public String[] NumberOfPlayer;
	/// <summary>
	/// One slot per group member: each needs an exSprite, a child Animation, a child exSpriteFont
	/// and a flag exSprite under its first child, and rank[0]'s atlas supplies the tag sprites.
	/// </summary>
	public GameObject[] rank;
	public GameObject[] SemiFinalList;
	public GameObject[] FinalList;
	public GameObject FinalWinner;

	public List<string> topFour;//store player to determine css for detemining player
	public Material white;
	public Material blue;
	public List<exSpriteFont> playerWon;
	/// <summary>
	/// The four groups of eight entries, fixed after the draw and persisted as Group0 to Group3.
	/// </summary>
	public List<List<string>> listOfPlayer;

	public exSpriteFont GroupText;
	public exSpriteFont[] tournamentTitleRefList;
	public exSpriteFont tournamentRewardRef;
	public JcashScript cashMenu;

	/// <summary>
	/// Overwritten in Initialize with the player's character ID string.
	/// </summary>
	public string player = "Lee Chong Wei";//temporary
	
	private TournamentPlayers tournamentPlayers;
	
	private exAtlas spriteAtlas;
	
	private exSprite sprite;
	
	private List<Animation> animationList;
	
	private List<AnimationState> animationStateList;
	
	/// <summary>
	/// 0 to 2 are group rounds, 3 is the semifinal or third-place match and 4 is the final; saved
	/// as CurrentStage.
	/// </summary>
	private int stage = 0;
	
	/// <summary>
	/// Group shown by ShowGroup; set to the player's group on setup, then moved by NextGroup and
	/// PrevGroup.
	/// </summary>
	private int groupIndex = 0;
	
	private int MaxGroups;
	
	/// <summary>
	/// Animation time at which advancing slots stop, set to 2 * stage + 1 in ShowGroup.
	/// </summary>
	private int animationFrameLength;
	
	/// <summary>
	/// Animation time advancing slots start from, which is twice the stage just won; Update raises
	/// it to animationFrameLength once a slot passes that time, which ends its checks.
	/// </summary>
	private int startAnimation;

	private int previous;
	
	/// <summary>
	/// True only right after a win or a third-place setup, so the advance animation plays once;
	/// NextRound clears it.
	/// </summary>
	private bool playAnimation;

	private DataManager.TournamentInfo selectedTournamentInfo;

	/// <summary>
	/// Filled by FilterLosePlayer and read only by DebugThirdPlaceData.
	/// </summary>
	private List<string> remainingPlayerList;
	private string[] competePlayerList;

	public exSpriteFont txtMedalResult;
	public exSprite medalSprite;

	#region Eye Candy
	/// <summary>
	/// Searched in order by GetAvatarAtlas.
	/// </summary>
	public exAtlas[] avatarAtlasList;
	#endregion

	void Awake()
	{

	}

	/// <summary>
	/// Registers tournament achievements here, and OnDestroy removes them, so the two pair over the
	/// object's lifetime.
	/// </summary>
	void Start()
	{
		AchievementEventManager.Instance.InitializeAchievements (AchievementEventManager.AchievementEventType.TOURNAMENT);
	}

	void OnDestroy()
	{
		AchievementEventManager.Instance.RemoveAchievements (AchievementEventManager.AchievementEventType.TOURNAMENT);
	}

	/// <summary>
	/// Nothing in this class calls Initialize, so the owner must call it before the group
	/// navigation buttons are used, since they rely on MaxGroups and listOfPlayer.
	/// </summary>
	public void Initialize ()
	{
		// Prepares the cash counter but keeps it hidden until RunAddingCash shows it on the
		// results screen.
		cashMenu.Init ();
		cashMenu.gameObject.SetActive (false);

		selectedTournamentInfo = DataManager.Instance.CurrentTournament;

		// For Title
		foreach(exSpriteFont text in tournamentTitleRefList){ 
			TranslateManager.Instance.ChangeBitMapFont (text);
			text.text = TranslateManager.Instance.TranslateSelectedTextOnly (selectedTournamentInfo.tournamentTitle, 4);
		}
		
		MaxGroups = AmountOfPlayer / 8;
		
		playerWon = new List<exSpriteFont>(this.AmountOfPlayer);
		
		animationList = new List<Animation>(8);
		
		animationStateList = new List<AnimationState>(8);
		
		tournamentPlayers = GetComponent<TournamentPlayers>();
		
		this.sprite = this.rank[0].GetComponent<exSprite>();
		
		this.spriteAtlas = sprite.atlas;
		
		// A saved tournament character ID other than 0 overrides the selected character, so a
		// resumed tournament keeps the character it started with.
		if (PlayerPrefs.HasKey("PlayerTournamentCharacterID"))
		{
			if (DataManager.Instance.PlayerTournamentCharacterID == 0)
			{
				
			}
			else
			{
				DataManager.Instance.playerCharacterID = DataManager.Instance.PlayerTournamentCharacterID;
			}
		}
		else
		{
			
		}
		this.playerCharacterData = CharacterDatabase.Instance.GetCharacterDataByID(DataManager.Instance.playerCharacterID);
		
		player = playerCharacterData.GetCharacterID().ToString();
		
		// Collects each slot's Animation and its default clip state in rank order, so index x in
		// animationStateList matches rank[x].
		foreach(GameObject G in rank)
		{
			Animation r = G.GetComponentInChildren<Animation>();
			
			this.animationList.Add(r);
			
			this.animationStateList.Add(r[r.clip.name]);
		}
		
		this.listOfPlayer = new List<List<string>>(8);
		
		// With no saved CurrentAmountOfPlayers, no tournament is in progress and a fresh draw is
		// made.
		if (!PlayerPrefs.HasKey("CurrentAmountOfPlayers")) //start of tournament
		{
			this.NumberOfPlayer = new string[this.AmountOfPlayer];
			
			this.NumberOfPlayer = this.tournamentPlayers.GetTournamentList(this.NumberOfPlayer, playerCharacterData.GetCharacterID().ToString(),true);
			
			int numberofplayer = NumberOfPlayer.Length ;
			
			int index = 0;
			
			// Deals entries in draw order: entries 0–7 go to group A, 8–15 to group B and so on. A
			// draw shorter than 32 leaves the last groups short.
			for(int x = 0; x < 4 ; x++)
			{
				List<string> groupPlayers = new List<string>(8);
				
				for(int y = 0; y < 8 ; y++)
				{
					if(index < numberofplayer)
					{
						// "|"[0] is the char '|'; only the first field is compared with the
						// player's ID.
						string[] players = NumberOfPlayer[index].Split("|"[0]);

						if(players[0] == playerCharacterData.GetCharacterID().ToString())
						{
							groupIndex = x;
							ChangeText(groupIndex);
						}
						
						groupPlayers.Add(NumberOfPlayer[index]);
						
						index++;
					}
				}
				
				PlayerPrefsX.SetStringArray("Group"+x, groupPlayers.ToArray());
				Debug.Log(PlayerPrefsX.GetStringArray("Group"+x)[2]);
				this.listOfPlayer.Add(groupPlayers);
			}
		}
		else
		{
			stage = PlayerPrefs.GetInt("CurrentStage");

			for(int x = 0; x < 4 ; x++)
			{
				List<string> groupPlayers = new List<string>(8);
				
				groupPlayers.AddRange(PlayerPrefsX.GetStringArray("Group"+x));
				
				this.listOfPlayer.Add(groupPlayers);
			} 
			// On return after a won match that is not the third-place one, the old stage times 2
			// becomes the animation start, the stage advances, and the saved list is cut to the
			// advancing entries. For example, winning at stage 1 gives startAnimation 2, stage 2
			// and, later in ShowGroup, animationFrameLength 5.
			if(DataManager.Instance.GetHasWonTournament() && !DataManager.Instance.GetIsThirdPlaceMatch())
			{
				 startAnimation = stage * 2;
				 stage++;
				
				Debug.LogWarning("TournamentManager : GetAdvancedPlayers");

				 string[] CurrentAmountOfPlayers = PlayerPrefsX.GetStringArray("CurrentAmountOfPlayers");

				 NumberOfPlayer = tournamentPlayers.GetAdvancedPlayers(CurrentAmountOfPlayers, playerCharacterData.GetCharacterID().ToString());
				
				 playAnimation = true;
				
				// Clearing the flag keeps a reload of this screen from advancing again.
				DataManager.Instance.SetHasWonTournament(false);
			}
			else if(DataManager.Instance.GetIsThirdPlaceMatch() && stage == 3)
			{
				if(!DataManager.Instance.GetHasWonTournament())//player lost
				{
					SetupThirdPlaceFinal();
					playAnimation = true;
					DataManager.Instance.SetHasWonTournament(false);
				}
				else{
					DataManager.Instance.SetHasCompletedTournament(true);//completed third place , set the bool here to show cups
				}	
			}
			else
			{
			    // No result to apply, so the saved list is reloaded unchanged.
			    NumberOfPlayer = PlayerPrefsX.GetStringArray("CurrentAmountOfPlayers") ;
			}
		}

		// Every path saves the stage and list back, so the next Initialize resumes from here.
		Debug.Log ("-- Save Tournament Data -- ");
		DataManager.Instance.PlayerTournamentCharacterID = DataManager.Instance.playerCharacterID;
		PlayerPrefs.SetInt("CurrentStage", stage);
		PlayerPrefsX.SetStringArray("CurrentAmountOfPlayers", NumberOfPlayer);
		DataManager.Instance.SaveTournamentData(listOfPlayer, NumberOfPlayer, stage);

		TournamentStageSetUp();
	}
	
	private void TournamentStageSetUp()
	{
		// In the group rounds, the player's group is found by whole-entry equality with the ID
		// string over the fixed 4×8 grid.
		if(stage < 3)
		{
			for(int x = 0; x < 4 ; x++)
			{
				for(int y=0; y < 8 ; y++)
				{
					if(listOfPlayer[x][y] == this.playerCharacterData.GetCharacterID().ToString())
					{
						groupIndex = x;
						ChangeText(groupIndex);
					}
				}
			}
			
			this.tournamentLayout.SetActive(true);
			
			this.semiFinalLayout.SetActive(false);
			
			this.winner.SetActive(false);

			ShowGroup() ;
			
		}
		else //semifinal
		{
			this.tournamentLayout.SetActive(false);
			
			this.semiFinalLayout.SetActive(true);

			Debug.Log("TOURNAMENTMANAGER info : " + DataManager.Instance.GetHasCompletedTournament());

			// Completion shows the results screen once and then resets the tournament data.
			if(DataManager.Instance.GetHasCompletedTournament())
			{
				this.semiFinalCup.SetActive(false);

				this.finalCup.SetActive(false);

				this.line.SetActive(false);

				this.winner.SetActive(true);
				
					SetupToCallAchievement();
					SetupWinnerUIDisplay();
					SetupWinnerUIMedal();
				
				this.ShowFinalists(DataManager.Instance.playerCharacterID.ToString(), FinalWinner);


				tournamentRewardRef.text = TranslateManager.Instance.TranslateSelectedTextOnly("You have earned" ,1) + " J$ " + DataManager.Instance.GetTournamentReward().ToString() + ".";
				TranslateManager.Instance.ChangeBitMapFont(tournamentRewardRef);
				tournamentRewardRef.Commit();

				DataManager.Instance.SetIsFinalInTournament(false);
				DataManager.Instance.SetHasCompletedTournament(true);
				// The reward is read as the argument now, and a coroutine runs up to its first
				// yield before StartCoroutine returns, so the cash is added before ResetTournament
				// below runs.
				StartCoroutine("RunAddingCash", DataManager.Instance.GetTournamentReward());

				DataManager.Instance.SetTournamentBestResult(DataManager.Instance.CurrentTournament, DataManager.Instance.tournamentResult);
				DataManager.Instance.ResetTournament();
			}
			else 
			{
				if(stage == 3)
				{
					if(DataManager.Instance.GetIsThirdPlaceMatch())
					{
						cupStage.text = TranslateManager.Instance.TranslateSelectedTextOnly("Third Place" , 1);
						this.semiFinalCup.SetActive(false);
						this.finalCup.SetActive(true);
						this.winner.SetActive(false);
						this.ShowThirdPlaceFinalists();
						DataManager.Instance.SetIsFinalInTournament(true);
					}
					else
					{
						cupStage.text = TranslateManager.Instance.TranslateSelectedTextOnly("SemiFinal Match" , 1);
						
						this.semiFinalCup.SetActive(true);
						
						this.finalCup.SetActive(false);
						
						this.winner.SetActive(false);
						
						// Each semifinalist fills the board with the same index and is appended to
						// topFour, so when topFour starts empty, its indexes match the boards that
						// FinalRound highlights.
						for(int x = 0; x< this.NumberOfPlayer.Length; x++)
						{
							this.ShowFinalists(this.NumberOfPlayer[x], SemiFinalList[x]);
							topFour.Add(this.NumberOfPlayer[x]);

						}
						FinalRound(SemiFinalList);
					}
				}
				else if(stage == 4)
				{
					cupStage.text = TranslateManager.Instance.TranslateSelectedTextOnly("Final Match" , 1);
					this.semiFinalCup.SetActive(false);
					
					this.finalCup.SetActive(true);
					
					this.winner.SetActive(false);
					
					for(int x = 0; x< this.NumberOfPlayer.Length; x++)
					{
						this.ShowFinalists(this.NumberOfPlayer[x],FinalList[x]);
						topFour.Add(this.NumberOfPlayer[x]);
					}
					FinalRound(FinalList);
					DataManager.Instance.SetIsFinalInTournament(true);
				}
				TranslateManager.Instance.ChangeBitMapFont(cupStage);
			}
			// Stops Update's animation checks, which only apply to the group view.
			semiFinalMode = true;
		}
	}

	/// <summary>
	/// The cash is added at once; the 0.5 s wait only delays the counter animation from the old
	/// total to the new one, which names TransactionComplete on this object.
	/// </summary>
	private IEnumerator RunAddingCash(int bonusCash)
	{
		cashMenu.gameObject.SetActive (true);
		int playerCurrentCash = DataManager.Instance.GetPlayerCash ();
		DataManager.Instance.AddPlayerCash (bonusCash);
		yield return new WaitForSeconds(0.5f);
		
		cashMenu.SetAmount (playerCurrentCash, DataManager.Instance.GetPlayerCash (), gameObject, "TransactionComplete");
	}

	private void TransactionComplete()
	{

	}
	/// <summary>
	/// Paints every rank slot from the group at groupIndex, so the group must hold at least
	/// rank.Length entries. The player's slot gets the tag-winner sprite and white text; the others
	/// get tag-player and blue text.
	/// </summary>
	private void ShowGroup()
	{	
		int index = 0;
		
		for(int count = 0; count < rank.Length ; count++)
		{
			exSpriteFont name = rank[count].GetComponentInChildren<exSpriteFont>();
			
			exSprite flag = rank[count].transform.GetChild(0).GetComponentInChildren<exSprite>();
			
			exAtlas flagAtlas = flag.atlas;
			
			if(listOfPlayer[groupIndex][count] == playerCharacterData.GetCharacterID().ToString())
			{
				index = this.spriteAtlas.GetIndexByName("tag-winner");
				name.topColor = Color.white;
				name.botColor = Color.white;
			}
			else
			{
				index = this.spriteAtlas.GetIndexByName("tag-player");
				name.topColor = Color.blue;
				name.botColor = Color.blue;
			}
			
			rank[count].GetComponent<exSprite>().SetSprite(this.spriteAtlas, index ,false);
			
			string[] players = listOfPlayer[groupIndex][count].Split("|"[0]);
			
			string characterName = players[0];
			
			// A database character shows its translated name and country flag; any other entry
			// shows its first field as the name and uses its second field as the flag sprite name.
			CharacterData characterData = this.GetCharacterDataFromDataString(listOfPlayer[groupIndex][count]);
			
			Debug.Log(characterName);
			
			if(characterData != null)
			{
				characterName = characterData.characterName;
				characterName = TranslateManager.Instance.TranslateSelectedTextOnly(characterName , 2);
			}
			else
			{
				characterName = TranslateManager.Instance.TranslateSelectedTextOnly(characterName , 6);
			}
			
			name.text = characterName;
			
			Debug.Log(characterName);
			
			name.Commit();
			TranslateManager.Instance.ChangeBitMapFont(name);
			
			if(characterData == null)
			{
				flag.SetSprite(flagAtlas, flagAtlas.GetIndexByName(players[1]), false);
			}
			else
			{
				flag.SetSprite(flagAtlas, flagAtlas.GetIndexByName(characterData.GetCountryTexturePath()), false);
			}
		}
		
		Debug.Log("stage = " + stage);
		// After the first round, replays or restores the advance state; for example, stage 2 gives
		// animationFrameLength 5.
		if(stage > 0) //next round
		{
			animationFrameLength = 2 * stage + 1;
			
			NextRound();
		}
	}
	
	/// <summary>
	/// Unlike GetCharacterDataFromDataString, this dereferences the result, so it needs an entry
	/// whose first field is a known ID.
	/// </summary>
	private string GetCharacterNameFromDataString(string dataString)
	{
		return GetCharacterDataFromDataString(dataString).characterName;
	}
	
	/// <summary>
	/// Returns null when the first field is not an integer; otherwise returns whatever the database
	/// gives for that ID.
	/// </summary>
	private CharacterData GetCharacterDataFromDataString(string dataString)
	{
		string[] players = dataString.Split("|"[0]);
		
		string playerIDString = players[0];
		
		int playerIDInt = 0;
		
		CharacterData characterData = null;
		
		if (Int32.TryParse(playerIDString, out playerIDInt)){
			characterData = CharacterDatabase.Instance.GetCharacterDataByID(playerIDInt);
		} 
		
		return characterData;
	}
	
	/// <summary>
	/// Fills one info board: its first child holds the avatar, its second child the flag, and its
	/// own exSprite the name board, which uses tagWindow-winner only for the player's entry.
	/// </summary>
	private void ShowFinalists(string dataString, GameObject infoBoardObject)
	{	
		CharacterData characterData = GetCharacterDataFromDataString(dataString);
		
		exSprite playerAvatar = infoBoardObject.transform.GetChild(0).GetComponentInChildren<exSprite>();

		exAtlas playerAvatarAtlas;
		
		exSprite playerFlagSprite = infoBoardObject.transform.GetChild(1).GetComponentInChildren<exSprite>();
		
		exAtlas playerFlagAtlas = playerFlagSprite.atlas;
		
		string[] players = dataString.Split("|"[0]);
		
		if(characterData == null)
		{
			infoBoardObject.GetComponentInChildren<exSpriteFont>().text = players[0];
			playerAvatarAtlas = GetAvatarAtlas(players[1]);
			playerAvatar.SetSprite(playerAvatarAtlas, playerAvatarAtlas.GetIndexByName(players[1]), false);

			
			playerFlagSprite.SetSprite(playerFlagAtlas, playerFlagAtlas.GetIndexByName(players[1]), false);
		}
		else
		{

			exSpriteFont characterNameText = infoBoardObject.GetComponentInChildren<exSpriteFont>();

			// Database characters show their English name only in English and their Chinese name
			// in every other language.
			if(TranslateManager.Instance.translate == TranslateManager.Language.English)
			{
				characterNameText.text = characterData.characterName;
			} 
			else
			{
				characterNameText.text = characterData.characterChineseName;
			}

			TranslateManager.Instance.ChangeBitMapFont(characterNameText);

			Debug.Log("PlayerCharacterData INFO: " + characterData);
			Debug.Log("PlayerCountryData INFO: " + playerFlagAtlas);

			// The avatar texture path picks both the atlas and the sprite within it.
			playerAvatarAtlas = GetAvatarAtlas(characterData.GetAvatarTexturePath());
			playerAvatar.SetSprite(playerAvatarAtlas, playerAvatarAtlas.GetIndexByName(characterData.GetAvatarTexturePath()), false);
			playerFlagSprite.SetSprite(playerFlagAtlas, playerFlagAtlas.GetIndexByName(characterData.GetCountryTexturePath()), false);

		}
		
		exAtlas NameBoardAtlas = infoBoardObject.GetComponent<exSprite>().atlas;
		
		int NameBoardIndex = -1;

		if(players[0] == playerCharacterData.GetCharacterID().ToString())
		{
			NameBoardIndex = NameBoardAtlas.GetIndexByName("tagWindow-winner");
		}
		else
		{
			NameBoardIndex = NameBoardAtlas.GetIndexByName("tagWindow-player");
		}
		
		infoBoardObject.GetComponent<exSprite>().SetSprite(NameBoardAtlas, NameBoardIndex, false);
	}
	
	/// <summary>
	/// Runs only in the group view while an advance is pending: once a slot's clip passes
	/// animationFrameLength, it is frozen and startAnimation jumps up to end the checks.
	/// </summary>
	void Update()
	{
		if(!semiFinalMode && startAnimation < animationFrameLength)
		{
			for(int x = 0; x < rank.Length; x ++)
			{
				if(animationStateList[x].time > animationFrameLength)
				{
					animationStateList[x].speed = 0.0f;
					
					startAnimation = animationFrameLength;
				}
			}
		}
	}
	
	/// <summary>
	/// Each slot starts frozen at time 0 with tag-loser. A slot whose entry is still in
	/// NumberOfPlayer starts at startAnimation with tag-player. It then either plays, right after a
	/// win, or jumps to animationFrameLength to show the finished state when the group is only
	/// being revisited.
	/// </summary>
	private void NextRound()
	{
		int index = 0;
		
		String number = string.Empty;
		
		for(int counter = 0 ; counter < rank.Length; counter++)
		{
			animationList[counter].Play();
			
			animationStateList[counter].time = 0.0f;
			
			animationStateList[counter].speed = 0.0f;
			
			index = this.spriteAtlas.GetIndexByName("tag-loser");
			
			for(int countOfList = 0; countOfList < NumberOfPlayer.Length; countOfList ++)
			{
				if(NumberOfPlayer[countOfList].Equals(listOfPlayer[groupIndex][counter]))
				{
					animationStateList[counter].time = startAnimation;
					index = this.spriteAtlas.GetIndexByName("tag-player");
					number = (counter+1).ToString() + stage.ToString();
					if(playAnimation)
					{
						animationStateList[counter].speed = 1.0f;
					}
					else
					{
						animationStateList[counter].time = animationFrameLength;
					}
				}
			}
			// The player's slot, recognised by its shown name, keeps the tag-winner sprite that
			// ShowGroup gave it.
			string name = TranslateManager.Instance.TranslateSelectedTextOnly(CharacterDatabase.Instance.GetCharacterDataByID(DataManager.Instance.playerCharacterID).characterName, 2);
			
			if(rank[counter].GetComponentInChildren<exSpriteFont>().text != name)
			{
				rank[counter].GetComponent<exSprite>().SetSprite(this.spriteAtlas, index , false);
			}
		}
		
		// Later calls from group navigation show the end state instead of replaying it.
		playAnimation = false;
		
	}
	
	#region GroupNavigation UI
	public void NextGroup()
	{		
		groupIndex++;
		// Wraps around: with MaxGroups 4, moving past group 3 returns to 0.
		groupIndex = (groupIndex > MaxGroups-1)?0:groupIndex;
		ChangeText(groupIndex);

		ShowGroup();	
	}
	
	public void PrevGroup()
	{
		groupIndex--;
		// With MaxGroups 4, stepping back from group 0 goes to group 3.
		groupIndex = (groupIndex < 0) ? (MaxGroups-1) : groupIndex;		
		Debug.Log(groupIndex);	
		ChangeText(groupIndex);

		ShowGroup();
	}
	
	/// <summary>
	/// Index 0 to 3 maps to A to D, and any other index leaves the letter empty. Chinese puts the
	/// letter before the translated word; every other language uses "GROUP " followed by the
	/// letter.
	/// </summary>
	private void ChangeText(int index)
	{
		string letter = string.Empty;
		switch(index)
		{
		case 0 : letter = "A";
			break;
		case 1 : letter = "B";
			break;
		case 2 : letter = "C";
			break;
		case 3 : letter = "D";
			break;
		}

		TranslateManager.Instance.ChangeBitMapFont(GroupText);
		
		if(TranslateManager.Instance.translate == TranslateManager.Language.Chinese )
		{
			GroupText.text = letter + " " + TranslateManager.Instance.TranslateSelectedTextOnly("GROUP" , 1);
		}
		else{
			GroupText.text = "GROUP " + letter;
		}	
	}
	#endregion
	
	#region Main UI Method
	/// <summary>
	/// Opponents are adjacent pairs: an odd index pairs with the entry before it and an even index
	/// with the one after, so a player at index 5 faces 4. If the player's ID is not found as a
	/// whole entry, entry 0 is returned.
	/// </summary>
	public CharacterData GetOpponentCharacterData()
	{
		int opponent = 0;
		
		for(int index = 0; index < NumberOfPlayer.Length; index ++)
		{
			if(NumberOfPlayer[index].Equals(playerCharacterData.GetCharacterID().ToString()))
			{
				int i = index%2;
				
				if(i == 1)
				{
					Debug.Log(NumberOfPlayer[index]+" "+NumberOfPlayer[index-1]);
					opponent = index -1;
				}
				else
				{
					Debug.Log(NumberOfPlayer[index]+" "+NumberOfPlayer[index+1]);
					opponent = index +1;
				}
			}
		}
		
		Debug.Log(opponent + " " + NumberOfPlayer.Length);
		
		return CharacterDatabase.Instance.GetCharacterDataByIDString(NumberOfPlayer[opponent]);
	}
	#endregion
	#region Semi/Final Round UI Method
	/// <summary>
	/// Resets every board to tagWindow-player, then gives tagWindow-winner to the board at the
	/// player's position in topFour; entries missing from topFour keep the reset board.
	/// </summary>
	private void FinalRound(GameObject[] list)
	{
		exAtlas atlas = list[0].GetComponent<exSprite>().atlas;
		int NameboardLoser = atlas.GetIndexByName("tagWindow-player");
		int NameboardWinner = atlas.GetIndexByName("tagWindow-winner");
		
		foreach(GameObject temp in list)//initializing
		{
			temp.GetComponent<exSprite>().SetSprite(atlas, NameboardLoser, false);
		}
		
		for(int index = 0; index < NumberOfPlayer.Length; index++)
		{
			
			if(topFour.Contains(NumberOfPlayer[index]))
			{
				int count = topFour.IndexOf(NumberOfPlayer[index]);
				
				if(NumberOfPlayer[index] == playerCharacterData.GetCharacterID().ToString())
				{
					list[count].GetComponent<exSprite>().SetSprite(atlas, NameboardWinner, false);
				}
				else
				{
					list[count].GetComponent<exSprite>().SetSprite(atlas, NameboardLoser, false);
				}
			}
		}
	}
	#endregion
	#region Third Place Column UI Method
	/// <summary>
	/// Unlike the semifinal path, this adds nothing to topFour, so FinalRound only highlights
	/// entries topFour already holds.
	/// </summary>
	private void ShowThirdPlaceFinalists()
	{
		for(int x = 0; x < NumberOfPlayer.Length; x++)
		{
			ShowFinalists(this.NumberOfPlayer[x], FinalList[x]);
		}
		
		FinalRound(FinalList);
	}
	
	private void SetupThirdPlaceFinal()
	{
		Debug.Log ("TOURNAMENTMANAGER info: Trigger for tournament third place match");
		FilterLosePlayer();
	}
	
	/// <summary>
	/// Reloads the saved list. When it holds more than two entries, it is replaced with what
	/// GetAdvancedPlayers returns and the rest goes to remainingPlayerList; with two or fewer it
	/// stays as saved.
	/// </summary>
	private void FilterLosePlayer()
	{
		NumberOfPlayer = PlayerPrefsX.GetStringArray("CurrentAmountOfPlayers");
		
		if(NumberOfPlayer.Length > 2)
		{
			competePlayerList = new string[(NumberOfPlayer.Length/2)];

			remainingPlayerList = new List<string>();//empty initialize
			
			competePlayerList = tournamentPlayers.GetAdvancedPlayers(NumberOfPlayer, playerCharacterData.GetCharacterID().ToString());
			remainingPlayerList = tournamentPlayers.GetRemainingPlayers(NumberOfPlayer, competePlayerList);
			NumberOfPlayer = competePlayerList;
			
		}
		
		
	}
	
	/// <summary>
	/// remainingPlayerList is only set when FilterLosePlayer had more than two entries, so call
	/// this only after that branch ran.
	/// </summary>
	private void DebugThirdPlaceData()
	{
		for(int index = 0; index < remainingPlayerList.Count ; index ++)
		{
			Debug.Log("Remaining Player "+(index+1)+" : "+remainingPlayerList[index]);
		}
		
		for(int index = 0; index < NumberOfPlayer.Length ; index ++)
		{
			Debug.Log("Total Player "+(index+1)+" : "+NumberOfPlayer[index]);
		}
	}
	#endregion

	/// <summary>
	/// GOLD, SILVER and BRONZE each fire their DataManager handler, and GOLD also raises
	/// OnWinTournament when it has subscribers. Any other result fires none, but CallAchievement
	/// runs in every case.
	/// </summary>
	private void SetupToCallAchievement(){

		DataManager.TOURNAMENTRESULT tournamentResult = DataManager.Instance.GetTournamentResult();

		switch (tournamentResult)
		{
		case DataManager.TOURNAMENTRESULT.GOLD:
			DataManager.Instance.OnWinTournamentFirst ();
			if(DataManager.Instance.OnWinTournament != null){
				DataManager.Instance.OnWinTournament();
			}

			break;
		case DataManager.TOURNAMENTRESULT.SILVER:
			DataManager.Instance.OnWinTournamentSecond ();
			break;
		case DataManager.TOURNAMENTRESULT.BRONZE:
			DataManager.Instance.OnWinTournamentThird ();
			break;
		default:
			
			break;
		}
		
		AchievementManager.Instance.CallAchievement ();
	}

	private void SetupWinnerUIDisplay(){
		
		DataManager.TOURNAMENTRESULT tournamentResult = DataManager.Instance.GetTournamentResult();

		// The result's enum name doubles as the translation key.
		String resultString = tournamentResult.ToString();

		Debug.Log(resultString);
		
		// Unity's object truth test also catches an unassigned reference.
		if(txtMedalResult)
		{
			txtMedalResult.text = TranslateManager.Instance.TranslateSelectedTextOnly(resultString, 1);
			TranslateManager.Instance.ChangeBitMapFont(txtMedalResult);
		}
		else
		{
			Debug.Log("TOURNAMENTMANAGER info : txtMedalResult references is null");
		}
	}

	/// <summary>
	/// Picks the atlas element named after the result plus "_backup", such as GOLD_backup; with no
	/// match, the sprite stays as it was.
	/// </summary>
	private void SetupWinnerUIMedal(){
		
		string medalString = DataManager.Instance.GetTournamentResult().ToString();

		if(medalSprite)
		{
			exAtlas atlas = medalSprite.atlas;
			for(int x = 0; x < atlas.elements.Length; x ++)
			{
	            if(atlas.elements[x].name == (medalString + "_backup"))
				{
					medalSprite.SetSprite(atlas , x , false);
					medalSprite.Commit();
				}	
	            
			}
		}
	}

	/// <summary>
	/// Returns the first atlas in avatarAtlasList that holds textureName, or null when none does.
	/// </summary>
	private exAtlas GetAvatarAtlas (string textureName)
	{
		foreach (exAtlas avatarAtlas in avatarAtlasList)
		{
			if(avatarAtlas.GetIndexByName(textureName) != -1)
			{
				return avatarAtlas;
			}
		}
		return null;
	}
}
