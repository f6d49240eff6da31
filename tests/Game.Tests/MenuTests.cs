/*
 * Tests of main-menu navigation: every main-menu button opens its screen and the back key returns,
 * the tutorial pages and closes from the settings screen and from a match's pause menu, and
 * quitting needs a confirmation. Each test boots the game to the main menu through
 * Start.ToMainMenu and then drives it by button messages and key presses, waiting on
 * GameHost.RunUntil for the expected mode. Go waits until both the mode is reached and the loading
 * screen is hidden, so the next step never acts on a half-loaded screen. Escape is shared with
 * other test classes as the standard back-key press.
 */
using UnityEngine;
using Xunit;
using Mode = SceneController.GameMode;

public class MenuTests
{
	[Fact]
	public void MainMenuButtonsReachTheirScreensAndBackReturns()
	{
		Start.ToMainMenu();
		SceneController scenes = SceneController.Instance;
		// Each entry is the button message sent to the main menu, the mode that button must reach,
		// and the scene root that must then sit at the world origin.
		var buttons = new (string, Mode, string)[] { ("SelectExhibition", Mode.EXHIBITION_CHARACTER, scenes.exhibitionSceneName),
			("SelectTournament", Mode.TOURNAMENT, scenes.tournamentSceneName), ("SelectSetting", Mode.SETTING, scenes.settingSceneName),
			("SelectAchievement", Mode.ACHIEVEMENT, scenes.achievementSceneName), ("SelectShop", Mode.SHOPLIST, scenes.shopListSceneName),
			("SelectTraining", Mode.TRAININGMENU, scenes.trainingMenuSceneName) };
		// Collected across all six round trips with |=, so a loading screen that shows on any one
		// transition counts.
		bool loadingShown = false;
		foreach (var (button, mode, screen) in buttons)
		{
			// The callback runs on each check of RunUntil's condition, so it samples the loading
			// screen during the transition and not only at its end.
			Go(scenes.mainMenuSceneName, button, mode, () => loadingShown |= scenes.GetIsLoadingScreenShown());
			// The opened screen is placed at the origin, which is how a shown screen is told apart
			// from a hidden one.
			Assert.Equal(Vector3.zero, GameObject.Find(screen).transform.position);
			Escape();	// the screen's back function
			// Waiting for the loading screen to go as well keeps the next button press from
			// landing on a scene that is still loading.
			Assert.True(GameHost.RunUntil(() => GameHost.CurrentMode == Mode.MAINMENU && !scenes.GetIsLoadingScreenShown()));
		}
		Assert.True(loadingShown);
		// Once hidden, the loading screen is moved off the origin rather than left in place.
		Assert.NotEqual(Vector3.zero, GameObject.Find(scenes.loadingScreenSceneName).transform.position);

		// Any exception logged by the game during the test fails it, even if every other assertion
		// held.
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TutorialOpensTurnsItsPagesAndTheBackKeyClosesIt()
	{
		Start.ToMainMenu();
		Go(SceneController.Instance.mainMenuSceneName, "SelectSetting", Mode.SETTING);
		GameHost.Press(Object.FindObjectOfType<SettingPages>().gameObject, "CallTutorial");
		TutorialManager tutorial = Object.FindObjectOfType<TutorialManager>();
		GameObject[] pages = tutorial.tutorialPageList;
		// A freshly opened tutorial shows its first page.
		Assert.True(pages[0].activeSelf);
		GameHost.Press(tutorial.gameObject, "NextPage");
		Assert.True(pages[1].activeSelf && !pages[0].activeSelf);
		// The first PrevPage goes from page 1 back to page 0; the second wraps around from page 0
		// to the last page.
		GameHost.Press(tutorial.gameObject, "PrevPage");
		GameHost.Press(tutorial.gameObject, "PrevPage");
		Assert.True(pages[pages.Length - 1].activeSelf);
		Escape();
		Assert.False(SceneController.Instance.IsTutorialMenuShown());
		Assert.Equal(Mode.SETTING, GameHost.CurrentMode);
		GameHost.Press(Object.FindObjectOfType<SettingPages>().gameObject, "CallTutorial");	// opens again at its first page
		tutorial = Object.FindObjectOfType<TutorialManager>();
		GameHost.Press(tutorial.gameObject, "NextPage");
		Assert.True(tutorial.tutorialPageList[1].activeSelf);
		Escape();

		// In a match the pause menu's back function closes the tutorial it opened.
		PauseScript pause = GameHost.BackKey(GameHost.Screen<PauseScript>("Setting"), "TriggerPauseMenu");
		EngineHost.Frame();
		GameHost.Press(pause.gameObject, "CallTutorial");
		Assert.True(SceneController.Instance.IsTutorialMenuShown());
		// The back function is called directly on the pause menu here, not through a key press.
		pause.GetComponent<BackButtonController>().TriggerBackFunction();
		Assert.False(SceneController.Instance.IsTutorialMenuShown());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void QuitAsksFirstAndOnlyConfirmQuits()
	{
		Start.ToMainMenu();
		MainMenu menu = Object.FindObjectOfType<MainMenu>();
		PopUpMessageUI popup = menu.popUpMessageUiRef;
		GameHost.Press(menu.gameObject, "SelectQuit");
		// Quitting shows a popup with both a confirm and a cancel button instead of quitting at
		// once.
		Assert.True(popup.gameObject.activeSelf && popup.confirmButtonRef.activeSelf && popup.cancelButtonRef.activeSelf);
		Assert.Equal("DO YOU WANT TO QUIT?", popup.messageFontRef.text);
		GameHost.Press(popup.gameObject, "TurnOff");
		// Both must be false: TurnOff hides the popup and does not quit.
		Assert.False(popup.gameObject.activeSelf || Application.HostQuitCalled);
		Escape();	// the main menu's back function, with nothing open, asks the same
		Assert.Equal("DO YOU WANT TO QUIT?", popup.messageFontRef.text);
		// Close is the confirming action; only this one reaches Application quit.
		GameHost.Press(popup.gameObject, "Close");
		Assert.True(Application.HostQuitCalled);
		Assert.Empty(EngineHost.Exceptions);
	}

	// The back key, and the frame SceneController reads it in.
	internal static void Escape()
	{
		Input.HostPressKey(KeyCode.Escape);
		EngineHost.Frames(2);
	}

	/// <summary>
	/// Fails the test if RunUntil returns false; eachFrame is optional and is skipped when null.
	/// </summary>
	static void Go(string root, string button, Mode mode, System.Action eachFrame = null)
	{
		GameHost.Press(GameObject.Find(root), button);
		Assert.True(GameHost.RunUntil(() => { eachFrame?.Invoke(); return GameHost.CurrentMode == mode && !SceneController.Instance.GetIsLoadingScreenShown(); }));
	}
}
