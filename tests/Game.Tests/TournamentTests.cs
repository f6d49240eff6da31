// J18-J20: the tournament, driven by its buttons (SendMessage, as ButtonEvent sends) and in the matches by swipes.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using GM = SceneController.GameMode;

public class TournamentTests
{
	/// <summary>
	/// These properties look objects up again on every use, since screen changes replace them.
	/// </summary>
	static GM Mode { get { return GameHost.CurrentMode; } }
	static TournamentSetUp Lobby { get { return Object.FindObjectOfType<Tournament>().tournamentSetUpRef; } }
	static TournamentManager Chart { get { return Object.FindObjectOfType<TournamentManager>(); } }
	static GameManager Game { get { return GameManager.Instance; } }
	static CharacterStatus Player { get { return Game.playerCharacter; } }
	/// <summary>
	/// Player scores followed by opponent scores, joined with commas.
	/// </summary>
	static string Scores { get { return string.Join(",", Game.playerScoreTextList.Concat(Game.opponentScoreTextList).Select(t => t.text)); } }

	static void Reach(GM mode) { Assert.True(GameHost.RunUntil(() => Mode == mode)); }

	/// <summary>
	/// The file holds english as the language plus the given entries, each written as
	/// "key":["type","value"]; prefs must not be empty or the JSON ends in a stray comma. The
	/// caller deletes the returned file.
	/// </summary>
	internal static string SavedGame(string prefs)
	{
		string file = System.IO.Path.GetTempFileName();
		System.IO.File.WriteAllText(file, "{\"language\":[\"string\",\"english\"]," + prefs + "}");
		GameHost.Boot(file);
		Reach(GM.MAINMENU);
		return file;
	}

	static void EnterLobby()
	{
		GameObject.Find(SceneController.Instance.mainMenuSceneName).SendMessage("SelectTournament");
		Reach(GM.TOURNAMENT);
	}

	// Joins City Open from the main menu, picks Pero Mast (thumbnail 1): the chart.
	static void EnterChart(bool insurance = false)
	{
		EnterLobby();
		// Insurance has to be toggled before the tournament menu is selected.
		if (insurance) Lobby.SendMessage("ToggleInsurance");
		Lobby.SendMessage("SelectTournamentMenu");
		Lobby.SendMessage("ConfirmStartTournament");
		Reach(GM.TOURNAMENT_SELECTION);
		CharacterSelection selection = Object.FindObjectOfType<CharacterSelection>();
		// "1" picks thumbnail 1 by message.
		selection.SendMessage("SelectedCharacter", "1");
		GameHost.Press(selection.confirmButtonEvent);
		Reach(GM.TOURNAMENT_CHART);
	}

	// From the chart: the start-match screen (a JS+ item carried in slot 0 if given), the cinematic skipped with a tap;
	// the rallies seeded if told.
	static void StartMatch(string item = null, int seed = 0)
	{
		Object.FindObjectOfType<TournamentChart>().SendMessage("Confirm");
		Reach(GM.EXHIBITION_START_MATCH);
		GameObject start = GameObject.Find(SceneController.Instance.startMatchSceneName);
		// The item id and slot index are joined by a dash for EquipItem.
		if (item != null) { start.SendMessage("GiveBackItem", "0"); start.SendMessage("EquipItem", item + "-0"); start.SendMessage("ConfirmItem"); }
		start.SendMessage("Confirm");
		Reach(GM.CINEMATIC);
		// Sixty frames of cinematic pass before the tap skips it.
		EngineHost.Frames(60);
		Play.Tap(new Vector3(512f, 300f, 0f));
		Assert.True(GameHost.RunUntil(() => Mode == GM.IN_GAME && Game != null));
		// Seeding after the match has started makes its rallies repeatable; a seed of 0 leaves
		// Random untouched.
		if (seed != 0) Random.seed = seed;
	}

	// Plays to the end; the finish screen's button (InGame.QuitGame) records the result.
	static void PlayMatch(bool returns = true)
	{
		// Up to 30000 steps; with returns false the player lets the opponent's shots land and so
		// loses.
		Play.Until(() => Game.finalWinner != null, 30000, returns);
		InGame ui = Game.inGameReference;
		Assert.True(GameHost.RunUntil(() => ui.FinishMatchUI_Tournament.activeSelf));
		ui.SendMessage("QuitGame");
		// A win returns to the chart, while a loss leaves the tournament and shows the lobby.
		Assert.True(GameHost.RunUntil(() => Mode == GM.TOURNAMENT_CHART || Mode == GM.TOURNAMENT));
	}

	// The chart's matches until the tournament is over, each seeded in turn: per match, the players left or the cup stage
	// shown, and the opponent.
	static List<string> PlayTournament(params int[] seeds)
	{
		var rounds = new List<string>();
		// Ends when a loss leaves the chart or the tournament is completed.
		while (Mode == GM.TOURNAMENT_CHART && !DataManager.Instance.GetHasCompletedTournament())
		{
			// Read before StartMatch, because the chart screen is gone once the match begins.
			string shown = Chart.semiFinalMode ? Chart.cupStage.text : PlayerPrefsX.GetStringArray("CurrentAmountOfPlayers").Length.ToString();
			// One seed per match by index, so too few seeds throws IndexOutOfRangeException.
			StartMatch(null, seeds[rounds.Count]);
			rounds.Add(shown + ":" + DataManager.Instance.computerCharacterID);
			PlayMatch();
		}
		EngineHost.Frames(90);
		return rounds;
	}

	// From the main menu to the chart, drawn the same (seeded Random), with matches of 3 points.
	static void EnterChartSeeded(int seed, bool insurance = false)
	{
		Start.ToMainMenu();
		// Three-point matches keep each tournament short.
		DataManager.Instance.tournamentWinningScore = 3;
		Random.seed = seed;
		EnterChart(insurance);
	}

	/// <summary>
	/// The name of the atlas element the sprite shows.
	/// </summary>
	static string Sprite(exSprite s) { return s.atlas.elements[s.index].name; }

	[Fact]
	public void J18_EntersCityOpenWithInsuranceLockedCupRefusedThenQuits()
	{
		Start.ToMainMenu();
		EnterLobby();
		TournamentSetUp lobby = Lobby;
		// City Open costs 500 and is not locked.
		Assert.Equal(("City Open", "-500", false), (lobby.tournamenTitleText.text, lobby.tournamentCostText.text, lobby.lockObject.activeSelf));
		lobby.SendMessage("NextCup");
		lobby.SendMessage("SelectTournamentMenu");
		// The next cup is locked and its start button stays hidden.
		Assert.Equal(("Masters Cup", true, false), (lobby.tournamenTitleText.text, lobby.lockObject.activeSelf, lobby.clickObj.activeSelf));

		lobby.SendMessage("PrevCup");
		lobby.SendMessage("ToggleInsurance");
		lobby.SendMessage("SelectTournamentMenu");
		// Insurance raises the entry from 500 to 800.
		Assert.Equal(("-800", true), (lobby.tournamentCostConfirmText.text, lobby.clickObj.activeSelf));
		lobby.SendMessage("ConfirmStartTournament");
		Reach(GM.TOURNAMENT_SELECTION);
		// 5000 - 800 = 4200 J$, with the insurance flag and tournament id 1 saved.
		Assert.Equal((4200, "4200", 1, 1), (PlayerPrefs.GetInt("PlayerCash"), lobby.cashMenu.jAmount.text, PlayerPrefs.GetInt("TournamentInsurance"), PlayerPrefs.GetInt("CurrentTournamentID")));

		GameObject selection = GameObject.Find(SceneController.Instance.tournamentSelectionSceneName);
		MenuTests.Escape();	// TournamentSelection's back function asks to quit
		Assert.True(selection.GetComponent<QuitTournament>().quitMenu.activeSelf);
		selection.SendMessage("OnQuitSelectConfirm");
		Reach(GM.MAINMENU);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void J18_LosingTheFirstMatchWithInsuranceRefundsWhatTheCounterShows()
	{
		EnterChartSeeded(1, true);
		StartMatch();
		// Losing on purpose sends the player out after the first match.
		PlayMatch(returns: false);
		Assert.True(Mode == GM.TOURNAMENT && Lobby.cashbackTournamentMenu.activeSelf);
		Lobby.SendMessage("HidePayBackMenu");
		EngineHost.Frames(90);
		// The refund shown, +350, takes the cash from 4200 to 4550, and the current tournament id
		// is cleared.
		Assert.Equal(("4550", "+350", 4550, false), (Lobby.cashMenu.jAmount.text, Lobby.cashMenu.jMinus.GetComponent<exSpriteFont>().text, PlayerPrefs.GetInt("PlayerCash"), PlayerPrefs.HasKey("CurrentTournamentID")));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void J19_DrawsFourGroupsEachWinAdvancesTheCupPaysAndUnlocksTheNext()
	{
		EnterChartSeeded(4);
		string[][] groups = Enumerable.Range(0, 4).Select(g => PlayerPrefsX.GetStringArray("Group" + g)).ToArray();
		// The four groups hold 32 different ids with none repeated.
		Assert.Equal(32, groups.SelectMany(g => g).Distinct().Count());
		// "2" is the player's character id; seat is its position within its group.
		int group = System.Array.FindIndex(groups, g => g.Contains("2")), seat = System.Array.IndexOf(groups[group], "2");
		// The group index maps to a letter, so group 2 shows GROUP C.
		Assert.Equal("GROUP " + "ABCD"[group], Chart.GroupText.text);
		Assert.Equal(("Pero Mast", "tag-winner"), (Chart.rank[seat].GetComponentInChildren<exSpriteFont>().text, Sprite(Chart.rank[seat].GetComponent<exSprite>())));

		List<string> rounds = PlayTournament(1, 2, 3, 4, 1);
		Assert.Equal(new[] { "32", "16", "8", "SemiFinal Match", "Final Match" }, rounds.Select(r => r.Split(':')[0]));
		// seat ^ 1 pairs seats 0-1, 2-3 and so on, so the first opponent is the seat neighbour.
		Assert.Equal("32:" + groups[group][seat ^ 1], rounds[0]);
		// 5000 - 500 entry = 4500, plus the 3000 reward, gives 7500.
		Assert.Equal(("GOLD", "GOLD_backup", "You have earned J$ 3000.", 7500), (Chart.txtMedalResult.text, Sprite(Chart.medalSprite), Chart.tournamentRewardRef.text, PlayerPrefs.GetInt("PlayerCash")));
		Assert.StartsWith("1:1|", PlayerPrefs.GetString("TournamentSaveData"));
		Assert.False(DataManager.Instance.GetStadiumInfo(3).GetIsLocked());

		Object.FindObjectOfType<TournamentChart>().SendMessage("Confirm");
		Reach(GM.TOURNAMENT);
		// Confirming the result clears the tournament data.
		Assert.False(DataManager.Instance.GetHasTournamentData() || PlayerPrefs.HasKey("CurrentTournamentID"));
		Lobby.SendMessage("NextCup");
		Assert.Equal(("Masters Cup", false), (Lobby.tournamenTitleText.text, Lobby.lockObject.activeSelf));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void J20_MatchExitedMidwayResumesWithSameCharactersScoresAndItems()
	{
		// The game starts with two uni_1 items already owned.
		string prefs = SavedGame("\"PurchasedUniversalItems\":[\"string\",\"uni_1,2|uni_2,0|uni_3,0|uni_4,0\"]");
		Random.seed = 1;
		EnterChart();
		Input.HostPressKey(KeyCode.Escape);	// the chart's back function: back to the character selection
		Reach(GM.TOURNAMENT_SELECTION);
		CharacterSelection selection = Object.FindObjectOfType<CharacterSelection>();
		GameHost.Press(selection.confirmButtonEvent);
		Reach(GM.TOURNAMENT_CHART);
		// Carries uni_1 in slot 0 into the match.
		StartMatch("uni_1");
		int opponent = DataManager.Instance.computerCharacterID;
		GameManager first = Game;
		// Dropping the zeros leaves only the non-zero digits, so "0,0,1,0" becomes ",,1," and then
		// "1", and the loop stops at the first point.
		Play.Until(() => Scores.Replace("0", "").Trim(',') != "", 3000, returns: false);
		string scores = Scores;
		Object.FindObjectOfType<PauseScript>().SendMessage("ExitGame");
		Reach(GM.MAINMENU);
		// The saved progress begins with the player id 2 and the opponent's id.
		Assert.StartsWith("2," + opponent + "|", PlayerPrefs.GetString("TournamentGameProgress"));

		EnterLobby();
		Assert.True(Lobby.continueTournamentMenu.activeSelf);
		Lobby.SendMessage("ContinueTournament");
		// Comparing with first waits for a new match, not the one that was exited.
		Assert.True(GameHost.RunUntil(() => Mode == GM.IN_GAME && Game != null && Game != first));
		EngineHost.Frames(30);
		Assert.Equal((2, opponent, scores), (DataManager.Instance.playerCharacterID, DataManager.Instance.computerCharacterID, Scores));
		// The carried item comes back in slot 0, and the progress key is removed once the match
		// has resumed.
		Assert.Equal((ItemDatabase.JsPlusItemType.ENERGY_DRINK, false), (DataManager.Instance.ItemCarryed[0], PlayerPrefs.HasKey("TournamentGameProgress")));
		Assert.Empty(EngineHost.Exceptions);
		System.IO.File.Delete(prefs);
	}

	[Fact]
	public void SemiFinalLoserPlaysForThirdPlaceAndBronzeKeepsTheNextCupLocked()
	{
		EnterChartSeeded(27);
		// A semi-final loss leads to a third-place match instead of the final.
		Assert.Equal(new[] { "32", "16", "8", "SemiFinal Match", "Third Place" }, PlayTournament(1, 2, 1, 5, 1).Select(r => r.Split(':')[0]));
		// 4500 after the entry plus the bronze reward makes 5300.
		Assert.Equal(("BRONZE", 5300), (Chart.txtMedalResult.text, PlayerPrefs.GetInt("PlayerCash")));
		Assert.True(DataManager.Instance.GetTournamentInfoByID(2).GetIsLocked());
	}

	[Fact]
	public void LobbyAfterRelaunchKeepsNextCupLockedAndRefusesTooLittleCash()
	{
		// 300 J$ is less than the 500 entry.
		string prefs = SavedGame("\"PlayerCash\":[\"int\",\"300\"],\"TournamentSaveData\":[\"string\",\"1:2|2:0\"]");
		EnterLobby();
		TournamentSetUp lobby = Lobby;
		lobby.SendMessage("SelectTournamentMenu");
		// With too little cash the start button stays hidden.
		Assert.False(lobby.clickObj.activeSelf);
		lobby.SendMessage("NextCup");
		Assert.True(lobby.lockObject.activeSelf);
		Assert.Equal(300, PlayerPrefs.GetInt("PlayerCash"));
		System.IO.File.Delete(prefs);
	}
}
