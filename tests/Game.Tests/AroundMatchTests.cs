// J14-J17 around the match: button messages (as ButtonEvent sends), Unity messages, input as in MatchTests.
using System.Linq;
using UnityEngine;
using Xunit;
using GM = SceneController.GameMode;

public class AroundMatchTests
{
	/// <summary>
	/// These properties read the singletons at each call, so they always give the instance that is
	/// current at that moment.
	/// </summary>
	static GameManager Game { get { return GameManager.Instance; } }
	static CharacterStatus Player { get { return Game.playerCharacter; } }
	static JsPlusManager Items { get { return JsPlusManager.Instance; } }
	static GM Mode { get { return GameHost.CurrentMode; } }
	/// <summary>
	/// Fails the test unless the condition comes true within the frame limit, 3000 frames by
	/// default.
	/// </summary>
	static void Until(System.Func<bool> condition, int frames = 3000) { Assert.True(GameHost.RunUntil(condition, frames)); }
	/// <summary>
	/// True while InputManager accepts player input; the pause test expects false while paused.
	/// </summary>
	static bool Input0 { get { return InputManager.Instance.GetIsPlayerInputEnabled(); } }
	/// <summary>
	/// Names the atlas element the JS+ item sprite currently shows, such as js_3X_select or
	/// js_newSlot.
	/// </summary>
	static string Icon { get { exSprite s = Items.jsPlusItemImage; return s.atlas.elements[s.index].name; } }
	/// <summary>
	/// Positions closer than 0.01 units count as the same, so a camera moved to a view's transform
	/// matches it.
	/// </summary>
	static bool Near(Vector3 a, Transform b) { return Vector3.Distance(a, b.position) < 0.01f; }
	/// <summary>
	/// Counts only active scene objects whose names start with Mopper, so moppers that are switched
	/// off count as gone.
	/// </summary>
	static int Moppers { get { return EngineHost.SceneObjects.Count(o => o.name.StartsWith("Mopper") && o.activeInHierarchy); } }
	/// <summary>
	/// Joins the texts with commas, so games not yet played show as empty fields, as in "0,,,0,,".
	/// </summary>
	static string Texts(System.Collections.Generic.IEnumerable<exSpriteFont> fonts) { return string.Join(",", fonts.Select(t => t.text)); }

	// Venn against Mast in City Arena, 2 games, as the menus leave it
	static void Exhibition()
	{
		Start.ToMainMenu();
		// The seed is fixed so the menus and the match play the same way on each run.
		Random.seed = 4;
		DataManager data = DataManager.Instance;
		data.SetCurrentGameMode(DataManager.GameMode.EXHIBITION);
		(data.playerCharacterID, data.computerCharacterID, data.SelectedStadiumID, data.winningScore, data.winningGames) = (1, 2, 1, 21, 2);
	}

	// Started by its screens: JS+ items (uni_1..uni_4, one of each owned) in the slots, the cinematic skipped by a tap;
	// games to 3 points unless told otherwise.
	static void StartMatch(int seed = 4, int winningScore = 3, params string[] items)
	{
		Exhibition();
		// Every universal item gets amount 1, so uni_1 to uni_4 can each be equipped once.
		foreach (var item in DataManager.Instance.UniversalItemList) item.amount = 1;
		SceneController.Instance.SelectGameMode(GM.EXHIBITION_START_MATCH);
		Until(() => Mode == GM.EXHIBITION_START_MATCH);
		GameObject start = GameObject.Find(SceneController.Instance.startMatchSceneName);
		// For slot i, GiveBackItem empties the slot first. EquipItem then gets the item name and
		// its list index, read from the digit after "uni_": for "uni_3", '3' - '1' is 2, giving
		// "uni_3-2". ConfirmItem then closes the choice.
		for (int i = 0; i < items.Length; i++) { start.SendMessage("GiveBackItem", i.ToString()); start.SendMessage("EquipItem", items[i] + "-" + (items[i][4] - '1')); start.SendMessage("ConfirmItem"); }
		start.SendMessage("Confirm");
		Until(() => Mode == GM.CINEMATIC);
		// The cinematic gets 30 frames before the tap that skips it.
		EngineHost.Frames(30);
		Play.Tap(Play.Bottom);
		Until(() => Mode == GM.IN_GAME && Game != null);
		// The winning score is set on the running GameManager. The seed is set again after it, so
		// play depends only on the given seed and not on draws made by the screens.
		Game.SetWinningScore(winningScore);
		Random.seed = seed;
	}

	[Fact]
	public void J14_TriplePointsScoreThreeAndASupershotItemPlaysWithoutAFullGauge()
	{
		// Seed 2, games to 3 points, uni_4 in the first slot and uni_3 in the second.
		StartMatch(2, 3, "uni_4", "uni_3");
		// Equipping spends both items, so uni_3 and uni_4 are saved at 0, and the first slot's
		// triple-points icon is shown.
		Assert.Equal(("uni_1,1|uni_2,1|uni_3,0|uni_4,0", "js_3X_select"), (PlayerPrefs.GetString("PurchasedUniversalItems"), Icon));
		Assert.True(Play.Until(() => Game.playerScoreTextList[0].text != "0"));
		// The player's first point under triple points reads 3 on the board, not 1.
		Assert.Equal("3", Game.playerScoreTextList[0].text);

		// Waits for the second game to begin and a shuttle to be coming. The icon has moved on to
		// the supershot item with ten uses while the gauge is still not full.
		Assert.True(Play.Until(() => Game.playerScoreTextList[1].text == "0" && Play.Incoming));
		Supershot gauge = Player.GetComponent<Supershot>();
		Assert.Equal(("js_super_select", " X 10", false), (Icon, Items.amount.text, gauge.IsGaugeFull()));
		for (int i = 0; i <= 5; i++)	// two fingers dragged up and to the right
		{
			TouchPhase phase = i == 0 ? TouchPhase.Began : i == 5 ? TouchPhase.Ended : TouchPhase.Moved;
			// Both fingers start at (400, 200) and (600, 200) and move 40 px on each axis per
			// frame, so they end 200 px up and to the right.
			Vector2 at = new Vector2(400f, 200f) + Vector2.one * 40f * i;
			Input.HostSetTouches(new Touch { fingerId = 0, position = at, phase = phase }, new Touch { fingerId = 1, position = at + new Vector2(200f, 0f), phase = phase });
			EngineHost.Frame();
		}
		// The supershot starts without a full gauge because the supershot item is carried.
		Assert.True(Player.GetIsSupershotActivated());
		Until(() => Game.CurrentHitter == Player, 300);
		// Once the player has hit, the item count drops from 10 to 9 on the label and in the held
		// value.
		Assert.Equal((" X 9", 9), (Items.amount.text, Items.GetItemHoldValue()));
		// The gauge sprite's x scale must equal the power fraction times 1.025, compared to two
		// decimal places.
		Assert.Equal(gauge.CurrentPower / gauge.maxPower * 1.025f, Player.GetComponent<PlayerUI>().SuperShotObj.GetComponent<exSprite>().scale.x, 2);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void J14_AnEnergyDrinkRefillsStaminaThenAMedicalKitIsBoughtForAnInjury()
	{
		StartMatch(4, 21, "uni_1");	// games to 21 as the menus leave them: one who keeps running tires and runs out in the first
		Stamina stamina = Player.GetComponent<Stamina>();
		exSprite bar = Player.GetComponent<PlayerUI>().StaminaObj.GetComponent<exSprite>();
		Assert.True(Play.Until(() => stamina.CurrentStamina < stamina.tiredStamina, runs: true));	// tired: slower, the drink still kept
		// When tired, the move speed multiplier is 0.6 and the one drink is still held.
		Assert.Equal((0.6f, 1), (Player.GetComponent<TargetedMovement>().MoveSpeedMultiplier, Items.GetItemHoldValue()));
		Assert.True(Play.Until(() => Items.GetItemHoldValue() == 0, runs: true));
		// Using the drink empties the slot, shown by the js_newSlot icon, and refills stamina to
		// 100.
		Assert.Equal(("js_newSlot", 100f), (Icon, stamina.CurrentStamina));
		Assert.True(Play.Until(() => Items.AlertMenu.activeSelf, runs: true));
		// Stamina at 0 opens the alert menu and hides the stamina bar.
		Assert.Equal((0f, false), (stamina.CurrentStamina, bar.gameObject.activeSelf));
		Assert.EndsWith("injured. \nDo you want to buy the Medical Kit?", Items.textDescription.text);
		// Sending ComfirmUse buys the medical kit, and the saved cash afterwards is 4400.
		Items.SendMessage("ComfirmUse");
		Assert.Equal(4400, PlayerPrefs.GetInt("PlayerCash"));
		Until(() => Play.MyServe, 300);
		// One frame after the player's serve comes, stamina is full, the bar's x scale is 1.02 and
		// the alert is closed.
		EngineHost.Frame();
		Assert.Equal((100f, 1.02f, false), (stamina.CurrentStamina, bar.scale.x, Items.AlertMenu.activeSelf));
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>
	/// One digit per page in ListObject, 1 when active; for example, "001111000" means pages 2 to 5
	/// (counted from 0) are shown.
	/// </summary>
	static string Pages(PauseScript pause) { return string.Concat(pause.ListObject.Select(page => page.activeSelf ? 1 : 0)); }

	[Fact]
	public void J15_PauseStopsTheMatchSettingsMuteSoundBackgroundPausesQuitGoesToMainMenu()
	{
		StartMatch();
		PauseScript pause = Game.inGameReference.Setting.GetComponent<PauseScript>();
		Assert.True(Play.Until(() => Game.CurrentHitter != null));
		// The pause is sent once a hitter exists, so a shuttle is in flight when time is slowed.
		pause.SendMessage("ShowPauseMenu", "true");
		Vector3 ball = Game.ballObject.transform.position;
		EngineHost.Frames(30);
		// Paused, the time scale is 0.00001 rather than zero and player input is off. The shuttle
		// must not move measurably over the next 30 frames.
		Assert.Equal(("001111000", "PAUSE", 0.00001f, false), (Pages(pause), pause.Text.text, Time.timeScale, Input0));
		Assert.True(Vector3.Distance(ball, Game.ballObject.transform.position) < 0.001f);

		pause.SendMessage("ShowSettingSelection", "true");
		pause.SendMessage("ToggleBackgroundMusic");
		pause.SendMessage("ToggleSoundEffects");
		SoundManager sound = SoundManager.GetInstance();
		// The settings page replaces the pause page, and both toggles leave music and effects off.
		Assert.Equal(("000000111", false, false), (Pages(pause), sound.GetIsBackgroundMusicOn(), sound.GetIsSoundEffectsOn()));
		Input.HostPressKey(KeyCode.Escape);	// back to the pause page, then back to the match
		EngineHost.Frame();
		Assert.Equal("001111000", Pages(pause));
		Input.HostPressKey(KeyCode.Escape);
		EngineHost.Frames(10);
		Assert.Equal(("000000000", 1f, true), (Pages(pause), Time.timeScale, Input0));

		// Every root object gets OnApplicationPause(true), as Unity sends it when the app goes to
		// the background. ToList copies the roots first, so changes to the scene list during the
		// broadcast do not disturb the loop.
		foreach (GameObject root in EngineHost.SceneObjects.Where(o => o.transform.parent == null).ToList())
			root.BroadcastMessage("OnApplicationPause", true, SendMessageOptions.DontRequireReceiver);
		// The background pause opens the same pause page and slows time just as the pause message
		// does.
		Assert.Equal(("001111000", 0.00001f), (Pages(pause), Time.timeScale));
		pause.SendMessage("ShowQuitSelection", "true");
		Assert.Equal(("110000000", "QUIT MATCH"), (Pages(pause), pause.Text.text));
		pause.SendMessage("ExitGame");
		Until(() => Mode == GM.MAINMENU);
		// After ExitGame the time scale is back to 1 and the in-game scene object no longer
		// exists.
		Assert.Equal((1f, null), (Time.timeScale, GameObject.Find(SceneController.Instance.inGameSceneName)));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void J16_CinematicRunsToItsLastViewATapStartsTheMatchCutscenesHandBackToTheGameView()
	{
		Exhibition();
		// The cinematic is selected directly, without the start-match screen.
		SceneController.Instance.SelectGameMode(GM.CINEMATIC);
		Until(() => Mode == GM.CINEMATIC);
		CinematicManager cinematic = CinematicManager.Instance;
		CameraManager views = CameraManager.Instance;
		var seen = new System.Collections.Generic.List<Vector3>();
		// The camera position is logged every frame until the scoreboard shows, for at most 1500
		// frames.
		Until(() => { seen.Add(Camera.main.transform.position); return cinematic.cinematicScoreBoard.activeSelf; }, 1500);
		// Distinct keeps first appearances in order. Dropping the starting position leaves the
		// four views in sequence: first walk-in (left), second walk-in, warm-up, then ready to
		// start.
		Assert.Equal(new[] { views.cameraForWalkingIn1Left, views.cameraForWalkingIn2, views.cameraForWarmingUp, views.cameraForReadyToStartGame }.Select(v => v.position), seen.Distinct().Skip(1));
		Assert.Equal(("Venn", "Mast", "Stadium1"), (cinematic.playerNameFontRef.text, cinematic.opponentNameFontRef.text, LightmapSettings.lightmaps[0].lightmapFar.name));
		EngineHost.Frames(90);
		// Ninety more frames still leave the cinematic running: on its last view it waits for a
		// tap.
		Assert.Equal(GM.CINEMATIC, Mode);
		Play.Tap(Play.Bottom);
		Until(() => Mode == GM.IN_GAME && Game != null, 300);

		// A point lost: the camera cuts to a view beside the court, follows the player's head, then hands back
		Camera camera = Game.cameraMain;
		CameraFollow follow = camera.GetComponent<CameraFollow>();
		// CameraManager.Instance is read again, so the views checked are those of the instance
		// current in the match.
		views = CameraManager.Instance;
		Assert.True(Play.Until(() => follow.enabled && follow.target != null, returns: false));
		// While following, the camera sits at one of the winning or losing views.
		Assert.Contains(views.CamerasForWinningLosing, v => Near(camera.transform.position, v));
		Assert.Same(Player.GetComponent<CharacterBody>().Head, follow.target);
		// After the follow script switches off, the camera must be back at the in-game view with
		// the game's field of view.
		Until(() => !follow.enabled, 300);
		Assert.True(Near(camera.transform.position, views.cameraForInGame));
		Assert.Equal(Game.gameCameraFieldOfView, camera.fieldOfView);
		CopyPosition copy = Player.GetComponent<CopyPosition>();
		copy.source.position += Vector3.up;	// the body's animation moves its shoulder: the head's goes with it
		// One frame later the copy target has taken the moved source position.
		EngineHost.Frame();
		Assert.True(Near(copy.source.position, copy.target));

		// The rest at 11 points: the moppers clean the court until a tap
		Assert.True(Play.Until(() => Near(camera.transform.position, views.cameraForAferRest), returns: false));
		EngineHost.Frames(12);	// the black page slides away (0.3 s); the cutscene would last 1.5 s more
		// Both moppers are active during the rest.
		Assert.Equal(2, Moppers);
		Play.Tap(Play.Bottom);
		EngineHost.Frames(2);
		// Two frames after the tap, the camera is back at the game view and no mopper is still
		// active.
		Assert.True(Near(camera.transform.position, views.cameraForInGame) && Moppers == 0);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void J17_ResultShowsScoresAndCashEarnedRematchPlaysAgainQuitGoesToMainMenu()
	{
		// Defaults: seed 4, games to 3 points, no items carried.
		StartMatch();
		InGame result = Game.inGameReference;
		Assert.True(Play.Until(() => result.FinishMatchUI.activeSelf, returns: false));
		Assert.Equal("Pero Mast wins in this Match!!!", Play.Message);
		// Take(2) reads only the two games played: the player 0 and 0, the computer 3 and 3.
		Assert.Equal(("0,0", "3,3", "Mast"), (Texts(result.playerScoreList.Take(2)), Texts(result.enemyScoreList.Take(2)), result.computerNameFontRef[1].text));
		// The saved cash already includes the +500 while the counter still shows 5000, and the
		// settings button is hidden on the result.
		Assert.Equal((5500, "5000", "+500", false), (PlayerPrefs.GetInt("PlayerCash"), result.cashMenu.jAmount.text, result.cashMenu.jMinus.GetComponent<exSpriteFont>().text, result.Setting.activeSelf));
		Input.HostPressKey(KeyCode.Escape);	// the back key as the result shows: the pause menu is off, the game does not pause
		// The counter then counts up to the saved 5500 within 100 frames.
		Until(() => result.cashMenu.jAmount.text == "5500", 100);

		GameHost.Press(Game.gameObject, "Rematch");
		// A message ending in " starts." marks the rematch under way.
		Until(() => Play.Message.EndsWith(" starts."), 100);
		// The result is closed and both boards reset: 0 in the first game, later games empty.
		Assert.Equal((false, "0,,,0,,"), (result.FinishMatchUI.activeSelf, Texts(Game.playerScoreTextList.Concat(Game.opponentScoreTextList))));
		Assert.True(Play.Until(() => result.FinishMatchUI.activeSelf, returns: false));
		result.SendMessage("QuitGame");
		Until(() => Mode == GM.MAINMENU);
		Assert.Empty(EngineHost.Exceptions);
	}
}
