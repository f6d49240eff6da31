using System.Linq;
using UnityEngine;
using Xunit;

public class TournamentTests
{
	static SceneController.GameMode Mode { get { return GameHost.CurrentMode; } }
	static TournamentSetUp Lobby { get { return Object.FindObjectOfType<Tournament>().tournamentSetUpRef; } }
	static GameManager Game { get { return GameManager.Instance; } }
	static string Scores { get { return string.Join(",", Game.playerScoreTextList.Concat(Game.opponentScoreTextList).Select(t => t.text)); } }

	static string SavedGame(string prefs)
	{
		string file = System.IO.Path.GetTempFileName();
		System.IO.File.WriteAllText(file, "{\"language\":[\"string\",\"english\"]," + prefs + "}");
		GameHost.Boot(file);
		Assert.True(GameHost.RunUntil(() => Mode == SceneController.GameMode.MAINMENU));
		return file;
	}

	static void EnterLobby()
	{
		GameObject.Find(SceneController.Instance.mainMenuSceneName).SendMessage("SelectTournament");
		Assert.True(GameHost.RunUntil(() => Mode == SceneController.GameMode.TOURNAMENT));
	}

	// Joins City Open from the main menu and completes the character selection with the given thumbnail: the chart.
	static TournamentManager EnterChart(int thumbnail, bool insurance = false)
	{
		EnterLobby();
		if (insurance) Lobby.SendMessage("ToggleInsurance");
		Lobby.SendMessage("SelectTournamentMenu");
		Lobby.SendMessage("ConfirmStartTournament");
		Assert.True(GameHost.RunUntil(() => Mode == SceneController.GameMode.TOURNAMENT_SELECTION));
		ButtonEvent pick = GameObject.Find(SceneController.Instance.tournamentSelectionSceneName).GetComponentsInChildren<ButtonEvent>().First(b => b.methodParameter == thumbnail.ToString());
		pick.methodTarget.SendMessage(pick.methodName, pick.methodParameter);
		ButtonEvent confirm = pick.methodTarget.GetComponent<CharacterSelection>().confirmButtonEvent;
		confirm.methodTarget.SendMessage(confirm.methodName);
		Assert.True(GameHost.RunUntil(() => Mode == SceneController.GameMode.TOURNAMENT_CHART));
		return Object.FindObjectOfType<TournamentManager>();
	}

	// From the chart: the start-match screen (carrying the first JS+ item in slot 0), the cinematic skipped with a tap, the match.
	static void StartMatch()
	{
		Object.FindObjectOfType<TournamentChart>().SendMessage("Confirm");
		Assert.True(GameHost.RunUntil(() => Mode == SceneController.GameMode.EXHIBITION_START_MATCH));
		GameObject start = GameObject.Find(SceneController.Instance.startMatchSceneName);
		start.SendMessage("GiveBackItem", "0");
		start.SendMessage("EquipItem", "uni_1-0");
		start.SendMessage("ConfirmItem");
		start.SendMessage("Confirm");
		Assert.True(GameHost.RunUntil(() => Mode == SceneController.GameMode.CINEMATIC));
		EngineHost.Frames(60);
		Tap(new Vector2(512f, 300f));
		Assert.True(GameHost.RunUntil(() => Mode == SceneController.GameMode.IN_GAME && Game != null));
	}

	static void Tap(Vector2 at) { Input.HostMouse(at, true); EngineHost.Frame(); Input.HostMouse(at, false); EngineHost.Frame(); }

	// One frame of a player who serves (a swipe up the court) when it is his serve and returns nothing; taps on after a game.
	static void ServeOnlyFrame()
	{
		InputManager input = InputManager.Instance;
		if (Game.CurrentStarter == Game.playerCharacter && Game.CurrentHitter != Game.playerCharacter && !Game.playerCharacter.GetHasBallData() && input.EnableSwipe && input.GetIsPlayerInputEnabled())
			for (int i = 0; i <= 6; i++) { Input.HostMouse(Vector3.Lerp(new Vector3(512f, 150f, 0f), new Vector3(312f, 550f, 0f), i / 6f), i < 6); EngineHost.Frame(); }
		else if (Game.gameMessageBar.GetComponentInChildren<exSpriteFont>().text.EndsWith(" wins in this Game!")) { Tap(new Vector2(512f, 700f)); EngineHost.Frames(15); }
		else EngineHost.Frame();
	}

	[Fact]
	public void J18_EntersCityOpenWithInsuranceLockedCupRefusedThenQuits()
	{
		Start.ToMainMenu();
		EnterLobby();
		TournamentSetUp lobby = Lobby;
		Assert.Equal(("City Open", "-500", false), (lobby.tournamenTitleText.text, lobby.tournamentCostText.text, lobby.lockObject.activeSelf));
		lobby.SendMessage("NextCup");
		lobby.SendMessage("SelectTournamentMenu");
		Assert.Equal(("Masters Cup", true, false), (lobby.tournamenTitleText.text, lobby.lockObject.activeSelf, lobby.clickObj.activeSelf));

		lobby.SendMessage("PrevCup");
		lobby.SendMessage("ToggleInsurance");
		lobby.SendMessage("SelectTournamentMenu");
		Assert.Equal(("-800", true), (lobby.tournamentCostConfirmText.text, lobby.clickObj.activeSelf));
		lobby.SendMessage("ConfirmStartTournament");
		Assert.True(GameHost.RunUntil(() => Mode == SceneController.GameMode.TOURNAMENT_SELECTION));
		Assert.Equal((4200, "4200", 1, 1), (PlayerPrefs.GetInt("PlayerCash"), lobby.cashMenu.jAmount.text, PlayerPrefs.GetInt("TournamentInsurance"), PlayerPrefs.GetInt("CurrentTournamentID")));

		GameObject selection = GameObject.Find(SceneController.Instance.tournamentSelectionSceneName);
		selection.SendMessage("QuitTournament");
		Assert.True(selection.GetComponent<QuitTournament>().quitMenu.activeSelf);
		selection.SendMessage("OnQuitSelectConfirm");
		Assert.True(GameHost.RunUntil(() => Mode == SceneController.GameMode.MAINMENU));
		EnterLobby();
		Assert.True(Lobby.continueTournamentMenu.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void J18_LosingTheFirstMatchWithInsuranceRefundsWhatTheCounterShows()
	{
		Start.ToMainMenu();
		EnterChart(1, true);
		StartMatch();
		for (int f = 0; f < 40000 && Game.finalWinner == null; f++) ServeOnlyFrame();
		Assert.Equal(Game.opponentCharacter, Game.finalWinner);
		Assert.True(GameHost.RunUntil(() => Game.inGameReference.FinishMatchUI_Tournament.activeSelf));
		Game.inGameReference.SendMessage("QuitGame");
		Assert.True(GameHost.RunUntil(() => Mode == SceneController.GameMode.TOURNAMENT));
		Assert.True(Lobby.cashbackTournamentMenu.activeSelf);
		Lobby.SendMessage("HidePayBackMenu");
		EngineHost.Frames(90);
		Assert.Equal(("4550", "+350", 4550), (Lobby.cashMenu.jAmount.text, Lobby.cashMenu.jMinus.GetComponent<exSpriteFont>().text, PlayerPrefs.GetInt("PlayerCash")));
		Assert.False(PlayerPrefs.HasKey("CurrentTournamentID"));
	}

	[Fact]
	public void J19_DrawsPlayerIntoFourGroupsAndGivesTheOpponentToTheMatch()
	{
		Start.ToMainMenu();
		TournamentManager chart = EnterChart(1);
		Assert.Equal(2, PlayerPrefs.GetInt("PlayerTournamentCharacterID"));
		string[][] groups = Enumerable.Range(0, 4).Select(g => PlayerPrefsX.GetStringArray("Group" + g)).ToArray();
		Assert.All(groups, g => Assert.Equal(8, g.Length));
		Assert.Equal(32, groups.SelectMany(g => g).Distinct().Count());
		int group = System.Array.FindIndex(groups, g => g.Contains("2")), seat = System.Array.IndexOf(groups[group], "2");
		Assert.Equal("GROUP " + "ABCD"[group], chart.GroupText.text);
		exSprite plate = chart.rank[seat].GetComponent<exSprite>();
		Assert.Equal(("Pero Mast", "tag-winner"), (plate.GetComponentInChildren<exSpriteFont>().text, plate.atlas.elements[plate.index].name));

		Object.FindObjectOfType<TournamentChart>().SendMessage("Confirm");
		Assert.True(GameHost.RunUntil(() => Mode == SceneController.GameMode.EXHIBITION_START_MATCH));
		Assert.Equal(groups[group][seat ^ 1], DataManager.Instance.computerCharacterID.ToString());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void J20_MatchExitedMidwayResumesWithSameCharactersScoresAndItems()
	{
		string prefs = SavedGame("\"PurchasedUniversalItems\":[\"string\",\"uni_1,2|uni_2,0|uni_3,0|uni_4,0\"]");
		EnterChart(1);
		StartMatch();
		int opponent = DataManager.Instance.computerCharacterID;
		GameManager first = Game;
		while (Scores.Replace("0", "").Trim(',') == "") ServeOnlyFrame();
		string scores = Scores;
		Object.FindObjectOfType<PauseScript>().SendMessage("ExitGame");
		Assert.True(GameHost.RunUntil(() => Mode == SceneController.GameMode.MAINMENU));
		Assert.StartsWith("2," + opponent + "|", PlayerPrefs.GetString("TournamentGameProgress"));

		EnterLobby();
		Assert.True(Lobby.continueTournamentMenu.activeSelf);
		Lobby.SendMessage("ContinueTournament");
		Assert.True(GameHost.RunUntil(() => Mode == SceneController.GameMode.IN_GAME && Game != null && Game != first));
		EngineHost.Frames(30);
		Assert.Equal((2, opponent, scores), (DataManager.Instance.playerCharacterID, DataManager.Instance.computerCharacterID, Scores));
		Assert.Equal(ItemDatabase.JsPlusItemType.ENERGY_DRINK, DataManager.Instance.ItemCarryed[0]);
		Assert.False(PlayerPrefs.HasKey("TournamentGameProgress"));
		System.IO.File.Delete(prefs);
	}

	[Fact]
	public void LobbyAfterRelaunchKeepsNextCupLockedAndRefusesTooLittleCash()
	{
		string prefs = SavedGame("\"PlayerCash\":[\"int\",\"300\"],\"TournamentSaveData\":[\"string\",\"1:2|2:0\"]");
		EnterLobby();
		TournamentSetUp lobby = Lobby;
		lobby.SendMessage("SelectTournamentMenu");
		Assert.False(lobby.clickObj.activeSelf);
		lobby.SendMessage("NextCup");
		Assert.True(lobby.lockObject.activeSelf);
		Assert.Equal(300, PlayerPrefs.GetInt("PlayerCash"));
		System.IO.File.Delete(prefs);
	}
}
