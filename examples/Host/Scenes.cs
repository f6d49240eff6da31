// The builders that stand for the game's Unity scenes and prefabs (the scene files are not rebuilt): each creates
// the root objects that SceneController finds by the names in its data, with the screen's component.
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
	public static GameObject Prefab<T>(string name) where T : Component
	{
		return EngineHost.BuildAsset(() =>
		{
			GameObject go = new GameObject(name);
			T c = go.AddComponent<T>();
			Data(c);
			Fill(c);
			return go;
		});
	}

	static void RegisterPrefabs()
	{
	}
}
