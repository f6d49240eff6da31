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
		EngineHost.RegisterScene("LoadingScreen", () =>
		{
			LoadingScreen loading = Screen<LoadingScreen>(Names.loadingScreenSceneName);
			loading.gameObject.AddComponent<DoNotDestroy>();
			Child<exSprite>(loading, "LoadingText");
		});
		EngineHost.RegisterScene("SetupScene", () => { });
		EngineHost.RegisterScene("MainMenu", MainMenuScreen);
		EngineHost.RegisterScene("SubFromMainMenu", () =>
		{
			ExhibitionCharacterScreen();
			SettingScreen();
			TournamentScreen(Names.tournamentSceneName);
			AchievementScreen(Names.achievementSceneName);
			Screen<Shop>(Names.shopSceneName);
			ShopMenuScreen(Names.shopListSceneName);
			TrainingMenuScreen();
		});
		EngineHost.RegisterScene("SubFromShop", () => Screen<ShopList>(Names.shopListSceneName));
		EngineHost.RegisterScene("SubFromShopList", () => Screen<ItemShop>(Names.itemShopSceneName));
		EngineHost.RegisterScene("SubFromCharacterSelection", ExhibitionCourtScreen);
		EngineHost.RegisterScene("SubFromCourtSelection", ExhibitionStartMatchScreen);
		EngineHost.RegisterScene("SubFromSetting", SubFromSettingScreens);
		EngineHost.RegisterScene("SubFromTournament", () => TournamentSelectionScreen(Names.tournamentSelectionSceneName));
		EngineHost.RegisterScene("SubFromTournamentSelection", () => TournamentChartScreen(Names.tournamentChartSceneName));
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

	/// <summary>A button as the game's are made (its sprite, a collider): a press sends method(parameter) to target.</summary>
	public static ButtonEvent UIButton(Component parent, string name, GameObject target, string method = null, string parameter = null)
	{
		ButtonEvent button = Child<exSprite>(parent, name).gameObject.AddComponent<ButtonEvent>();
		button.methodTarget = target;
		if (method != null) button.methodName = method;
		if (parameter != null) button.methodParameter = parameter;
		Fill(button);
		return button;
	}

	/// <summary>A child object holding the component, with its data and blank references.</summary>
	public static T Child<T>(Component parent, string name, Action<T> references = null) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		T c = go.AddComponent<T>();
		Data(c);
		if (references != null) references(c);
		Fill(c);
		return c;
	}

	/// <summary>Registers the prefabs the game loads by path, then each area's own (every method named RegisterPrefabs*).</summary>
	static void RegisterPrefabs()
	{
		EngineHost.RegisterResource("Prefabs/TutorialMenu", () => Prefab<TutorialManager>("TutorialMenu", tutorial => Child<exSprite>(tutorial, "Title")));
		EngineHost.RegisterResource("Prefabs/Effects/TransitionPage", () => Prefab<BlackScreen>("TransitionPage"));
		EngineHost.RegisterResource("Prefabs/InAppPurchase/SamsungIAPAgent", () => Prefab<SamsungIAPListener>("SamsungIAPAgent"));
		foreach (MethodInfo area in typeof(GameHost).GetMethods(BindingFlags.Static | BindingFlags.NonPublic))
			if (area.Name.StartsWith("RegisterPrefabs") && area.Name != "RegisterPrefabs") area.Invoke(null, null);
	}
}
