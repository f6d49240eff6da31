/*
 * Tests of the settings screens: a language change retranslates texts and swaps textures, sound
 * toggles and game speed survive a restart, and the country selection scrolls to a country and
 * confirms. ToSetting and Go move between screens, waiting until the mode is reached and the
 * loading screen is gone. Restart saves PlayerPrefs to a temporary file and boots a new game from
 * it, so a setting checked afterwards must have been stored, not just held in memory. Text, Image
 * and Source read labels, texture names and audio sources for the assertions.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Mode = SceneController.GameMode;

public class SettingsTests
{
	[Fact]
	public void ChineseTranslatesTheScreensAndEnglishBringsThemBack()
	{
		Start.ToMainMenu();
		// Each pass sets a language, then checks the translated label and the texture suffix (_cn
		// or _en) on several screens; the English pass undoes the Chinese one.
		foreach (var (language, label, image) in new[] { ("chinese", "设置", "_cn"), ("english", "SETTING", "_en") })
		{
			ToSetting("SelectLanguageSetting", Mode.LANGUAGE_SETTING);
			// The language name travels as the message parameter.
			Go(Names.languageSettingSceneName, "SetSelectLanguage", Mode.SETTING, language);
			Assert.Equal(language, PlayerPrefs.GetString("language"));
			Assert.Equal(label, Text(Names.settingSceneName, "Title"));
			GameHost.Press(Object.FindObjectOfType<SettingPages>().gameObject, "CallTutorial");
			// The tutorial title texture follows the language as well as the texts.
			Assert.Equal("title" + image, Image(Object.FindObjectOfType<TutorialManager>().gameObject, "Title"));
			MenuTests.Escape();
			Go(Names.settingSceneName, "GoBack", Mode.MAINMENU);
			Assert.Equal(label, Text(Names.mainMenuSceneName, "SettingLabel"));
			Assert.Equal("logo" + image, Image(GameObject.Find(Names.mainMenuSceneName), "Logo"));
			GameHost.Press(GameObject.Find(Names.mainMenuSceneName), "SelectShop");	// the loading screen shows on the way
			Assert.True(GameHost.RunUntil(Names.GetIsLoadingScreenShown));
			Assert.Equal("loading" + image, Image(GameObject.Find(Names.loadingScreenSceneName), "LoadingText"));
			Assert.True(GameHost.RunUntil(() => GameHost.CurrentMode == Mode.SHOPLIST && !Names.GetIsLoadingScreenShown()));
			// Returning to the main menu lets the next pass start from the same place.
			Go(Names.shopListSceneName, "GoBack", Mode.MAINMENU);
		}
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void SoundTogglesAreSavedAndHoldAfterARestart()
	{
		Start.ToMainMenu();
		ToSetting("SelectAudioSetting", Mode.AUDIO_SETTING);
		GameHost.Press(GameObject.Find(Names.audioSettingSceneName), "ToggleBackgroundMusic");
		GameHost.Press(GameObject.Find(Names.audioSettingSceneName), "ToggleSoundEffects");
		// Toggling the background music mutes its source.
		Assert.True(Source("_menu_music").mute);
		Input.HostPressKey(KeyCode.Escape);
		Assert.True(GameHost.RunUntil(() => GameHost.CurrentMode == Mode.SETTING));

		Restart();
		SoundManager sound = SoundManager.GetInstance();
		// Both toggles come back off after the restart, read from the saved prefs.
		Assert.False(sound.GetIsBackgroundMusicOn() || sound.GetIsSoundEffectsOn());
		// The menu music still plays after the restart but stays muted.
		Assert.True(Source("_menu_music").isPlaying && Source("_menu_music").mute);
		// A character's smash plays by clip name, muted until the pause menu's toggle turns the effects on; then it fades out.
		GameHost.Screen<SoundController>("Player").PlaySmashingSound();
		AudioSource smash = Source("smash_01");
		Assert.True(smash.isPlaying && smash.mute);
		// The pause menu's toggle unmutes the smash source that is already playing.
		GameHost.Press(GameHost.Screen<PauseScript>("Setting").gameObject, "ToggleSoundEffects");
		Assert.False(smash.mute);
		sound.FadeOutAudio(sound.playerHittingSoundChannel, 0.2f);
		EngineHost.Frames(10);
		Assert.False(smash.isPlaying);
		// Once the fade has stopped the clip, the source's volume is back at 1.
		Assert.Equal(1f, smash.volume);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void MediumGameSpeedIsSavedAndTheMatchUsesIt()
	{
		Start.ToMainMenu();
		ToSetting("SelectGameSetting", Mode.GAME_SETTING);
		GameHost.Press(GameObject.Find(Names.gameSettingSceneName), "SelectSpeed_Medium");
		Go(Names.gameSettingSceneName, "GoBack", Mode.SETTING);

		Restart();
		ToSetting("SelectGameSetting", Mode.GAME_SETTING);
		// After the restart the medium speed button is still selected.
		Assert.Equal(ButtonEvent.ButtonState.STATE_SELECTED, Object.FindObjectOfType<GameSetting>().buttonSpeedMedium.GetCurrentButtonState());
		// Jumps straight into a match to check that the saved speed becomes Time.timeScale.
		SceneController.Instance.SelectGameMode(Mode.IN_GAME);
		Assert.True(GameHost.RunUntil(() => Time.timeScale == DataManager.Instance.gameSpeedMedium));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void CountrySelectionShowsTheCountriesAndConfirmGoesBack()
	{
		Start.ToMainMenu();
		ToSetting("GoToCountrySelection", Mode.COUNTRY_SELECTION);
		ScrollSystem countries = Object.FindObjectOfType<CountrySelection>().ScrollSystemRef;
		Assert.Contains("flag-China-big", countries.GetAllObjectsInList().Select(flag => flag.name));
		// Pressing at x 800 and releasing at x 500 is a 300-pixel drag to the left; the 15 frames
		// let the list settle before reading it.
		Input.HostMouse(new Vector3(800, 300, 0), true);
		EngineHost.Frame();
		Input.HostMouse(new Vector3(500, 300, 0), false);
		EngineHost.Frames(15);
		Assert.Equal("China", countries.display.text);
		Go(Names.countrySelectionSceneName, "Confirm", Mode.SETTING);
		Assert.Empty(EngineHost.Exceptions);
	}

	static SceneController Names { get { return SceneController.Instance; } }

	static void ToSetting(string button, Mode mode)
	{
		Go(Names.mainMenuSceneName, "SelectSetting", Mode.SETTING);
		Go(Names.settingSceneName, button, mode);
	}

	/// <summary>
	/// The optional parameter is passed along with the button message.
	/// </summary>
	static void Go(string root, string button, Mode mode, object parameter = null)
	{
		GameHost.Press(GameObject.Find(root), button, parameter);
		Assert.True(GameHost.RunUntil(() => GameHost.CurrentMode == mode && !Names.GetIsLoadingScreenShown()));
	}

	static string Text(string root, string label) { return GameObject.Find(root).transform.Find(label).GetComponent<exSpriteFont>().text; }

	static string Image(GameObject root, string name) { return root.transform.Find(name).renderer.material.mainTexture.name; }

	/// <summary>
	/// Single throws unless exactly one source holds the named clip; sources without a clip are
	/// skipped.
	/// </summary>
	static AudioSource Source(string clip) { return SoundManager.GetInstance().audioSource.Single(a => a.clip != null && a.clip.name == clip); }

	// The next start: PlayerPrefs saved on the device and read by the new boot.
	static void Restart()
	{
		// A fresh GUID keeps the file name from clashing with any other file in the temp folder.
		string file = Path.Combine(Path.GetTempPath(), "menus-" + System.Guid.NewGuid() + ".json");
		// Must be set before Save so the prefs are written to this file.
		PlayerPrefs.HostFilePath = file;
		PlayerPrefs.Save();
		GameHost.Boot(file);
		File.Delete(file);
		Assert.True(GameHost.RunUntil(() => GameHost.CurrentMode == Mode.MAINMENU));
	}
}
