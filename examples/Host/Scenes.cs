// The builders that stand for the game's Unity scenes and prefabs (the scene files are not rebuilt): each creates
// the root objects that SceneController finds by the names in its data, with the screen's component.
using System;
using System.Reflection;
using UnityEngine;

public static partial class GameHost
{
	static SceneController Names { get { return SceneController.Instance; } }

	static void RegisterScenes()
	{
		EngineHost.RegisterScene("LoadingScreen", () => Screen<LoadingScreen>(Names.loadingScreenSceneName));
		EngineHost.RegisterScene("SetupScene", () => { });
		EngineHost.RegisterScene("MainMenu", () => Screen<MainMenu>(Names.mainMenuSceneName));
		EngineHost.RegisterScene("SubFromMainMenu", () =>
		{
			Screen<Exhibition>(Names.exhibitionSceneName);
			Screen<Setting>(Names.settingSceneName);
			Screen<Tournament>(Names.tournamentSceneName);
			Screen<Achievement>(Names.achievementSceneName);
			Screen<ShopMenu>(Names.shopSceneName);
			Screen<Training>(Names.trainingMenuSceneName);
		});
		EngineHost.RegisterScene("SubFromShop", () => Screen<ShopList>(Names.shopListSceneName));
		EngineHost.RegisterScene("SubFromShopList", () => Screen<ItemShop>(Names.itemShopSceneName));
		EngineHost.RegisterScene("SubFromCharacterSelection", () => Screen<StadiumSelection>(Names.courtSelectionSceneName));
		EngineHost.RegisterScene("SubFromCourtSelection", () => Screen<ExhibitionStartMatch>(Names.startMatchSceneName));
		EngineHost.RegisterScene("SubFromSetting", () =>
		{
			Screen<GameSetting>(Names.gameSettingSceneName);
			Screen<AudioSetting>(Names.audioSettingSceneName);
			Screen<LanguageMenu>(Names.languageSettingSceneName);
			Screen<CountrySelection>(Names.countrySelectionSceneName);
		});
		EngineHost.RegisterScene("SubFromTournament", () => Screen<TournamentSelection>(Names.tournamentSelectionSceneName));
		EngineHost.RegisterScene("SubFromTournamentSelection", () => Screen<TournamentChart>(Names.tournamentChartSceneName));
	}

	/// <summary>A prefab (outside the scene until instantiated) with the component, its data and blank references.</summary>
	public static GameObject Prefab<T>(string name, Action<T> references = null) where T : Component
	{
		return EngineHost.BuildAsset(() =>
		{
			GameObject go = new GameObject(name);
			T c = go.AddComponent<T>();
			Data(c);
			if (references != null) references(c);
			Fill(c);
			return go;
		});
	}

	/// <summary>A child object holding the component, with its data and blank references.</summary>
	public static T Child<T>(Component parent, string name, Action<T> references = null) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		T c = go.AddComponent<T>();
		Data(c);
		if (references != null) references(c);
		Fill(c);
		return c;
	}

	/// <summary>Registers the prefabs the game loads by path, then each area's own (every method named RegisterPrefabs*).</summary>
	static void RegisterPrefabs()
	{
		EngineHost.RegisterResource("Prefabs/PlayerTags/PlayerTagsContainer", () => Prefab<PlayerTagsController>("PlayerTagsContainer", tags =>
		{
			tags.loginMenu = Child<LoginMenu>(tags, "LoginMenu", login =>
			{
				login.controllerRef = tags;
				login.registerMenuRef = Child<RegisterMenu>(login, "RegisterMenu", register => register.controllerRef = tags).gameObject;
			}).gameObject;
			tags.logoutMenu = Child<LogoutMenu>(tags, "LogoutMenu", logout => logout.controllerRef = tags).gameObject;
			tags.syncMenuRef = Child<SyncMenu>(tags, "SyncMenu", sync => sync.controllerRef = tags);
		}));
		EngineHost.RegisterResource("Prefabs/TutorialMenu", () => Prefab<TutorialManager>("TutorialMenu"));
		EngineHost.RegisterResource("Prefabs/Effects/TransitionPage", () => Prefab<BlackScreen>("TransitionPage"));
		EngineHost.RegisterResource("Prefabs/InAppPurchase/SamsungIAPAgent", () => Prefab<SamsungIAPListener>("SamsungIAPAgent"));
		foreach (MethodInfo area in typeof(GameHost).GetMethods(BindingFlags.Static | BindingFlags.NonPublic))
			if (area.Name.StartsWith("RegisterPrefabs") && area.Name != "RegisterPrefabs") area.Invoke(null, null);
	}
}
