// The start: what Unity does when the game starts, on the engine stand-in. It creates the boot objects of the
// first scene, applies the game's data (Resources/Data/*.json) as Unity applies inspector values, and registers the
// builders that stand for the game's scenes and prefabs. Engine scenes are not rebuilt: a builder creates only the
// root object with the screen's component and the few children the code looks up, its inspector references
// filled with blank objects.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static partial class GameHost
{
	public static string DataFolder { get { return Path.Combine(RepositoryRoot, "src/Assets/Resources/Data"); } }

	// The checkout this host was built from (its data ships beside the scripts).
	static string RepositoryRoot { get { return Path.GetFullPath(Path.Combine(SourceFolder(), "..", "..")); } }
	static string SourceFolder([System.Runtime.CompilerServices.CallerFilePath] string file = "") { return Path.GetDirectoryName(file); }

	/// <summary>Starts the game as Unity would with its first scene (Init, which loads "Main"); PlayerPrefs are read from prefsFile when given; the build
	/// flavour is SetupManager's inspector value (DEFAULT unless given).</summary>
	public static void Boot(string prefsFile = null, SetupManager.PlatformType platform = SetupManager.PlatformType.DEFAULT)
	{
		EngineHost.Reset();
		ResetPlugins();
		PlayerPrefs.HostFilePath = prefsFile;
		PlayerPrefs.HostLoad();
		RegisterScenes();
		RegisterPrefabs();
		EngineHost.RegisterScene("Main", () => MainScene(platform));
		Screen<Init>("Init");
	}

	/// <summary>The scene "Main" that the first scene's Init loads: the boot objects (SceneController, DataManager, the
	/// databases and services) and the splash screen.</summary>
	static void MainScene(SetupManager.PlatformType platform)
	{
		GameObject boot = new GameObject("_Boot");
		boot.SetActive(false);
		boot.AddComponent<DoNotDestroy>();
		Manager<SetupManager>(boot, setup => setup.selectedPlatformType = platform);
		Manager<DataManager>(boot);
		Manager<TranslateManager>(boot);
		Manager<TextDatabase>(boot);
		Manager<ImageTranslateDatabase>(boot);
		Manager<CharacterDatabase>(boot);
		Manager<ItemDatabase>(boot);
		Manager<AchievementManager>(boot, AchievementPopUp);
		Manager<AchievementDataList>(boot);
		Manager<AchievementEventManager>(boot);
		InAppItemDatabase products = Add<InAppItemDatabase>(Manager<InAppPurchaseManager>(boot).gameObject);
		Manager<JumpSmashServerManager>(boot);
		Manager<FlurryLogManager>(boot);
		Manager<MSFacebookManager>(boot);
		Manager<GameCenterManager>(boot);
		Manager<MyAdBuddizManager>(boot);
		Manager<JumpSmashChartboostManager>(boot);
		Manager<HeyzapManager>(boot, HeyzapMessageWindow);
		Manager<PropsManager>(boot);
		SplashScreen splash = Screen<SplashScreen>("SplashScreen");
		splash.targetRenderer.gameObject.AddComponent<exSprite>();
		splash.LanguageSelection = Prefab<LanguageMenu>("LanguageSelection");
		Manager<SceneController>(boot, c => c.splashScreenReference = splash);
		boot.SetActive(true);
		StoreProducts(products);
	}

	static T Manager<T>(GameObject boot, Action<T> references = null) where T : Component { return Child(boot.transform, typeof(T).Name, references); }

	/// <summary>A screen's root object, named as the game finds it, with its component, data and references; built inactive,
	/// so that its scripts wake up once it is complete.</summary>
	public static T Screen<T>(string rootName, Action<T> references = null) where T : Component
	{
		GameObject go = new GameObject(rootName);
		go.SetActive(false);
		T c = Add(go, references);
		go.SetActive(true);
		return c;
	}

	/// <summary>The component on the object (added unless it has one), with its data, the given references and blank ones
	/// for the rest.</summary>
	static T Add<T>(GameObject go, Action<T> references = null) where T : Component
	{
		T c = go.GetComponent<T>() ?? go.AddComponent<T>();
		Data(c);
		if (references != null) references(c);
		Fill(c);
		return c;
	}

	/// <summary>Applies Resources/Data/&lt;Type&gt;.json to the component or asset, as Unity applies its inspector values.</summary>
	public static void Data(Object c)
	{
		string path = Path.Combine(DataFolder, c.GetType().Name + ".json");
		if (File.Exists(path)) JsonUtility.FromJsonOverwrite(File.ReadAllText(path), c);
	}

	const int BlankArrayLength = 6;

	/// <summary>Fills the component's empty inspector references with blank objects (children named after the field).
	/// Singletons (types with a static Instance) are left empty: the scene holds one already.</summary>
	public static void Fill(Component c, int depth = 2)
	{
		for (Type t = c.GetType(); t != null && t.Assembly == typeof(SceneController).Assembly; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsInitOnly || f.IsDefined(typeof(HideInInspector)) || f.GetValue(c) != null) continue;
				object empty = SerializedDefault(f.FieldType, 3);
				if (empty != null) f.SetValue(c, empty);
				else if (f.FieldType.IsArray && Blankable(f.FieldType.GetElementType()))
				{
					Array array = Array.CreateInstance(f.FieldType.GetElementType(), BlankArrayLength);
					for (int i = 0; i < array.Length; i++) array.SetValue(Blank(f.FieldType.GetElementType(), f.Name + i, c.transform, depth), i);
					f.SetValue(c, array);
				}
				else if (Blankable(f.FieldType)) f.SetValue(c, Blank(f.FieldType, f.Name, c.transform, depth));
			}
	}

	/// <summary>What Unity's serializer gives an empty serialized field that is not an object reference: "", an empty
	/// list or array, a [Serializable] class with its own fields so filled.</summary>
	static object SerializedDefault(Type type, int depth)
	{
		if (type == typeof(string)) return "";
		if (type.IsArray && !typeof(Object).IsAssignableFrom(type.GetElementType())) return Array.CreateInstance(type.GetElementType(), 0);
		if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
		if (depth == 0 || !type.IsClass || type.IsArray || type.IsAbstract || !type.IsSerializable || type.Assembly != typeof(SceneController).Assembly || typeof(Object).IsAssignableFrom(type) || typeof(Delegate).IsAssignableFrom(type)) return null;
		object o = type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
		foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
			if (f.GetValue(o) == null && !f.IsInitOnly) f.SetValue(o, SerializedDefault(f.FieldType, depth - 1));
		return o;
	}

	static bool Blankable(Type type)
	{
		if (!typeof(Object).IsAssignableFrom(type) || typeof(AudioClip).IsAssignableFrom(type) || typeof(AnimationClip).IsAssignableFrom(type)) return false;
		return type.GetProperty("Instance", BindingFlags.Static | BindingFlags.Public) == null && type.GetMethod("GetInstance", BindingFlags.Static | BindingFlags.Public, Type.EmptyTypes) == null;
	}

	static Object Blank(Type type, string name, Transform parent, int depth)
	{
		if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(parent, false);
			if (type == typeof(GameObject)) { go.AddComponent<MeshRenderer>(); return go; }
			if (type == typeof(Transform)) return go.transform;
			Type concrete = type == typeof(Renderer) ? typeof(MeshRenderer) : type == typeof(Collider) ? typeof(BoxCollider) : type;
			if (typeof(GameUI).IsAssignableFrom(concrete)) go.AddComponent<exSprite>();
			Component c = go.AddComponent(concrete);
			if (depth > 0 && c is MonoBehaviour) Fill(c, depth - 1);
			return c;
		}
		if (type == typeof(Material)) return new Material(Shader.Find("Diffuse")) { name = name };
		if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(2, 2) { name = name };
		if (type.IsAbstract) return null;
		Object asset = (Object)Activator.CreateInstance(type, true);
		asset.name = name;
		return asset;
	}

	/// <summary>The plugin stand-ins keep static state; a new start clears it.</summary>
	static void ResetPlugins()
	{
		GoogleIAB.TestReset();
		SamsungIAP.TestReset();
		HeyzapAds.TestReset();
		FacebookAndroid.TestReset();
	}

	/// <summary>Runs frames until the condition holds (or the frame budget runs out).</summary>
	public static bool RunUntil(Func<bool> condition, int maxFrames = 3000) { return EngineHost.RunUntil(condition, maxFrames); }

	public static SceneController.GameMode CurrentMode { get { return SceneController.Instance ? SceneController.Instance.getCurrentSceneMode() : SceneController.GameMode.NONE; } }

	/// <summary>Presses a button as ButtonEvent does: its method sent to its target.</summary>
	public static void Press(GameObject target, string method, object parameter = null)
	{
		if (parameter == null) target.SendMessage(method);
		else target.SendMessage(method, parameter);
	}

	/// <summary>Presses the button: its method and parameter sent to its target, as ButtonEvent sends them.</summary>
	public static void Press(ButtonEvent button) { Press(button.methodTarget, button.methodName, button.methodParameter); }

	/// <summary>The first-launch language menu while it waits for a choice, else null.</summary>
	public static LanguageMenu WaitingLanguageMenu()
	{
		LanguageMenu menu = Object.FindObjectOfType<LanguageMenu>();
		return menu != null && menu.OnSelectCallback != null ? menu : null;
	}
}
