// The menus (main menu, settings and its screens): each root with the BackButtonController its scene sets (Escape sends
// the screen's back function), the texts and images the translation finds, and the game's sounds in Resources/Sounds.
using System.Linq;
using UnityEngine;

public static partial class GameHost
{
	// Resources/Sounds, which SoundManager loads at start and plays by name: the names the game's code and data use.
	static readonly string[] Sounds = { "2.next,comfrim_button", "4.CinematicWalkIn,WinGame", "7.point_Lose", "8.point_Win", "10.hit_net", "JS_IN", "JS_OUT", "JS_FAULT",
		"walk_01", "walk_02", "hit_left", "hit_right", "miss_left", "miss_right", "hit_long", "smash_01", "smash_miss_01" };

	static void RegisterPrefabsMenus()
	{
		foreach (string name in Sounds)
		{
			string clip = name;
			EngineHost.RegisterResource("Sounds/" + clip, () => new AudioClip { name = clip });
		}
	}

	/// <summary>The scene's BackButtonController on the screen root: Escape sends the function to the screen.</summary>
	public static T BackKey<T>(T screen, string function) where T : Component
	{
		BackButtonController back = screen.gameObject.AddComponent<BackButtonController>();
		back.targetObject = screen.gameObject;
		back.backFunctionName = function;
		return screen;
	}

	static void MainMenuScreen()
	{
		MainMenu menu = BackKey(Screen<MainMenu>(Names.mainMenuSceneName), "HandleBackButton");
		Add<TrainPopUp>(menu.gameObject);
		Child<exSprite>(menu, "Logo");
		MenusLabel(menu, "SettingLabel", "SETTING");
	}

	static void SettingScreen()
	{
		Setting setting = BackKey(Screen<Setting>(Names.settingSceneName), "BackButtonPressed");
		Child<SettingPages>(setting, "SettingPages");
		MenusLabel(setting, "Title", "SETTING");
	}

	// A text in the scene's English bitmap font, as TranslateManager finds it.
	static exSpriteFont MenusLabel(Component parent, string name, string text)
	{
		return Child<exSpriteFont>(parent, name, label =>
		{
			label.text = text;
			label.fontInfo = ScriptableObject.CreateInstance<exBitmapFont>();
			label.fontInfo.name = "english_32";
		});
	}

	static void SubFromSettingScreens()
	{
		BackKey(Screen<GameSetting>(Names.gameSettingSceneName), "GoBack");
		BackKey(Screen<AudioSetting>(Names.audioSettingSceneName), "GoBack");
		BackKey(Screen<LanguageMenu>(Names.languageSettingSceneName), "GoBack");
		CountrySelection country = BackKey(Screen<CountrySelection>(Names.countrySelectionSceneName, screen =>
			screen.ScrollSystemRef = Child<ScrollSystem>(screen, "CountryList", s => MenusCarousel(s, "flag-", Countries.Select(c => "flag-" + c + "-big").ToArray()))), "GoBack");
		UICamera(country.cameraUI);
	}

	static readonly string[] Countries = { "Malaysia", "China", "Denmark", "Indonesia", "Japan", "SouthKorea" };

	// A ScrollSystem carousel of the atlas sprites whose names hold selectedType: the item template, the swipe area and the name shown.
	static void MenusCarousel(ScrollSystem s, string selectedType, string[] sprites)
	{
		s.selectedType = selectedType;
		s.atlas = new[] { Atlas(sprites) };
		s.scrollObj = EngineHost.BuildAsset(() => new GameObject("ScrollObject", typeof(exSprite)));
		s.centerPointObj = Child<BoxCollider>(s, "CenterPoint", box => box.size = new Vector3(1024f, 400f, 10f)).gameObject;
		s.display = Child<exSpriteFont>(s, "Name");
	}
}
