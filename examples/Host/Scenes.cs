// The builders that stand for the game's Unity scenes and prefabs (the scene files are not rebuilt): each creates
// the root objects that SceneController finds by the names in its data, with the screen's component.
using System;
using System.Linq;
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
		return EngineHost.BuildAsset(() => Add(new GameObject(name), references).gameObject);
	}

	/// <summary>A button as the game's are made (its sprite, a collider): a press sends method(parameter) to target.</summary>
	public static ButtonEvent UIButton(Component parent, string name, GameObject target, string method = "", string parameter = "")
	{
		return Button(Child<exSprite>(parent, name), target, method, parameter);
	}

	/// <summary>Makes the object a button (with its sprite): a press sends method(parameter) to target.</summary>
	static ButtonEvent Button(Component on, GameObject target, string method = "", string parameter = "")
	{
		if (on.GetComponent<exSprite>() == null) on.gameObject.AddComponent<exSprite>();
		ButtonEvent button = on.gameObject.AddComponent<ButtonEvent>();
		button.methodTarget = target;
		button.methodName = method;
		button.methodParameter = parameter;
		Fill(button);
		return button;
	}

	/// <summary>A child object holding the component, with its data and blank references.</summary>
	public static T Child<T>(Component parent, string name, Action<T> references = null) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return Add(go, references);
	}

	/// <summary>A sprite with its atlas (by default an empty one), for the sprites whose atlas the code reads.</summary>
	static exSprite Sprite(Component parent, string name, exAtlas atlas = null) { return Child<exSprite>(parent, name, s => s.atlas = atlas ?? Atlas()); }

	/// <summary>An atlas holding the named elements, named after the first (the lists load a row's atlas by name).</summary>
	static exAtlas Atlas(params string[] names)
	{
		exAtlas atlas = ScriptableObject.CreateInstance<exAtlas>();
		atlas.name = names.FirstOrDefault();
		atlas.elements = names.Select(n => new exAtlas.Element { name = n }).ToArray();
		return atlas;
	}

	/// <summary>A J$ counter: its amount and the "-fee" text that moves.</summary>
	static JcashScript Cash(Component parent, string name, Action<JcashScript> references = null)
	{
		return Child<JcashScript>(parent, name, cash =>
		{
			cash.jMinus = Child<exSpriteFont>(cash, "jMinus").gameObject;
			if (references != null) references(cash);
		});
	}

	// A screen's UI camera in front of it, as the scenes place it (orthographic, one unit a pixel once the screen sets its size).
	static void UICamera(Camera camera)
	{
		camera.orthographic = true;
		camera.transform.localPosition = new Vector3(0f, 0f, -1000f);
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
