/*
 * Drives the game through its menus to check achievements. A purchase completes achievements whose
 * popups follow one another; they survive a quit and restart, and their reward is claimed once. A
 * saved record naming an achievement the list lacks is skipped without breaking the list.
 * Tournament results feed a running Game Center total that the main menu shows as a leaderboard.
 * Each test boots the game through Start or TournamentTests.SavedGame before pressing buttons.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class AchievementTests
{
	/// <summary>
	/// The main menu object is looked up by the scene name SceneController holds, so each use sees
	/// the current one.
	/// </summary>
	static GameObject MainMenu { get { return GameObject.Find(SceneController.Instance.mainMenuSceneName); } }

	[Fact]
	public void PurchaseCompletesAchievementsThatPopUpAreSavedAndPayTheirRewardOnce()
	{
		// A unique prefs file in the temp folder holds this test's saved state across the restart
		// below; it is deleted at the end.
		string prefs = Path.Combine(Path.GetTempPath(), "achieve_" + Guid.NewGuid() + ".json");
		// The Chinese language is chosen here, which is why the popup and list texts are compared
		// in Chinese.
		Start.ToMainMenu("chinese", prefs);
		GameHost.Press(MainMenu, "SelectShop");
		Assert.True(GameHost.RunUntil(() => GameHost.CurrentMode == SceneController.GameMode.SHOPLIST));
		// A shop's buy: J$5000 of the starting J$5000, the first J$ purchase and a J$5000 spend (CH_004, CH_006).
		Object.FindObjectOfType<PurchasingScript>().Purchase(5000, null, true);
		exSpriteFont popUp = AchievementManager.Instance.popUpMenu.transform.FindChild("decription").GetComponent<exSpriteFont>();
		Assert.Equal("您已经完成\"第一次用J$购物\"", popUp.text);
		// The second achievement's popup replaces the first only later, so the test waits for its
		// text rather than reading it at once.
		Assert.True(GameHost.RunUntil(() => popUp.text == "您已经完成\"单次消费J$5000\"", 600));
		Assert.Empty(EngineHost.Exceptions);

		// Back to the main menu and quit there (confirmed): the achievements are kept for the next start.
		GameHost.Press(GameObject.Find(SceneController.Instance.shopListSceneName), "GoBack");
		Assert.True(GameHost.RunUntil(() => GameHost.CurrentMode == SceneController.GameMode.MAINMENU));
		GameHost.Press(MainMenu, "SelectQuit");
		GameHost.Press(MainMenu.GetComponent<MainMenu>().popUpMessageUiRef.gameObject, "Close");
		Assert.True(Application.HostQuitCalled);
		// Booting again on the same prefs file is the next start of the game.
		GameHost.Boot(prefs);
		Assert.True(GameHost.RunUntil(() => GameHost.CurrentMode == SceneController.GameMode.MAINMENU));
		GameHost.Press(MainMenu, "SelectAchievement");
		Assert.True(GameHost.RunUntil(() => GameHost.CurrentMode == SceneController.GameMode.ACHIEVEMENT));
		GameObject row = Object.FindObjectOfType<Achievement>().scrollerScriptRef.GetObjectList()[5];
		Assert.Equal("单次消费J$5000", row.transform.FindChild("ScrollBarFont").GetComponent<exSpriteFont>().text);
		GameObject reward = row.transform.FindChild("reward").gameObject;
		Assert.True(reward.activeSelf);
		// The reward is tapped twice, 60 frames apart. Cash ends at 500: the purchase spent all
		// J$5000, and the second tap pays nothing more.
		for (int tap = 0; tap < 2; tap++)
		{
			reward.SendMessage("OnMouseDown");
			reward.SendMessage("OnMouseUpAsButton");
			EngineHost.Frames(60);
		}
		Assert.Equal(500, PlayerPrefs.GetInt("PlayerCash"));
		Assert.Equal("已领取", reward.GetComponent<ButtonEvent>().ButtonTextRef.text);
		// After the claim the CH_006 record ends in 1, whereas the unclaimed CH_001 record in the
		// next test ends in 0.
		Assert.Contains("CH_006,1,1,1", PlayerPrefs.GetString("AchievementSavedData"));
		Assert.Empty(EngineHost.Exceptions);
		File.Delete(prefs);
	}

	[Fact]
	public void ASavedRecordOfAnAchievementTheListNoLongerHoldsIsLeftOut()
	{
		// A save from an earlier version: CH_001 achieved, and a record of an achievement the list has since dropped.
		string prefs = TournamentTests.SavedGame("\"AchievementSavedData\":[\"string\",\"CH_001,1,1,0|CH_099,2,0,0|CH_002,0,0,0\"]");
		GameHost.Press(MainMenu, "SelectAchievement");
		Assert.True(GameHost.RunUntil(() => GameHost.CurrentMode == SceneController.GameMode.ACHIEVEMENT));
		// The first row's reward button is shown, so CH_001 was read from the save even though the
		// unknown CH_099 record sits between it and CH_002.
		Assert.True(Object.FindObjectOfType<Achievement>().scrollerScriptRef.GetObjectList()[0].transform.FindChild("reward").gameObject.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
		File.Delete(prefs);
	}

	[Fact]
	public void MatchEndsSendTheGameCenterTotalAndTheMainMenuOpensTheLeaderboard()
	{
		Start.ToMainMenu();
		// Both lists are static and keep entries from earlier tests, so they are emptied first.
		PlayGameServices.SubmittedScores.Clear();
		PlayGameServices.ShownLeaderboards.Clear();
		PlayerPrefs.SetInt("CurrentStage", 1);
		// InGame.QuitGame after a tournament match won, then one lost, at stage 2: 3 x 2, then 1 x 2 more.
		DataManager.Instance.UpdateTournamentScore(true);
		DataManager.Instance.UpdateTournamentScore(false);
		// The score sent is the running total each time: 6 after the win, then 8 after the loss,
		// and GameCenterPoint keeps the latest.
		Assert.Equal(new[] { ("jumpsmash_total_points", 6L), ("jumpsmash_total_points", 8L) }, PlayGameServices.SubmittedScores);
		Assert.Equal(8, PlayerPrefs.GetInt("GameCenterPoint"));

		GameHost.Press(MainMenu, "SelectGameCenter");
		Assert.Equal(new[] { "jumpsmash_total_points" }, PlayGameServices.ShownLeaderboards);
		Assert.Empty(EngineHost.Exceptions);
	}
}
