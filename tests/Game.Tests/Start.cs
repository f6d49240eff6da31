// What every test starts from: the game booted on the engine stand-in as the host does it.
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Start
{
	/// <summary>Boots the game (PlayerPrefs kept in prefsFile when given) and runs it to the main menu, the language chosen as on a first launch.</summary>
	public static void ToMainMenu(string language = "english", string prefsFile = null)
	{
		Debug.HostEcho = false;
		GameHost.Boot(prefsFile);
		Assert.True(GameHost.RunUntil(() => GameHost.WaitingLanguageMenu() != null || GameHost.CurrentMode == SceneController.GameMode.MAINMENU));
		GameHost.WaitingLanguageMenu()?.SendMessage("SetSelectLanguage", language);
		Assert.True(GameHost.RunUntil(() => GameHost.CurrentMode == SceneController.GameMode.MAINMENU));
		MainMenu menu = Object.FindObjectOfType<MainMenu>();
		Assert.True(GameHost.RunUntil(() => !menu.processingUiRef.activeSelf));	// the first start's server check has come back
	}
}
