/*
 * Boots with no saved prefs and checks the first launch: the language menu waits while the mode is
 * NONE, and choosing English saves it, sets the default cash, reaches the main menu and applies
 * the start-up frame rate, sleep setting and a single AdManager.
 */
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class StartTests
{
	[Fact]
	public void FirstLaunchAsksTheLanguageThenReachesTheMainMenuWithDefaults()
	{
		Debug.HostEcho = false;
		GameHost.Boot();
		Assert.True(GameHost.RunUntil(() => GameHost.WaitingLanguageMenu() != null));
		Assert.Equal(SceneController.GameMode.NONE, GameHost.CurrentMode);

		GameHost.WaitingLanguageMenu().SendMessage("SetSelectLanguage", "english");
		Assert.True(GameHost.RunUntil(() => GameHost.CurrentMode == SceneController.GameMode.MAINMENU));
		Assert.Equal("english", PlayerPrefs.GetString("language"));
		Assert.Equal(DataManager.Instance.defaultPlayerCash, PlayerPrefs.GetInt("PlayerCash"));
		Assert.NotNull(GameObject.Find(SceneController.Instance.mainMenuSceneName));
		Assert.Equal(60, Application.targetFrameRate);	// the first scene's Init
		// -1 is Unity's SleepTimeout.NeverSleep.
		Assert.Equal(-1, Screen.sleepTimeout);
		Assert.Single(Object.FindObjectsOfType<AdManager>());
		Assert.Empty(EngineHost.Exceptions);
	}
}
