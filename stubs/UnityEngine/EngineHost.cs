// Stand-in for the Unity engine (UnityEngine): the frame loop and the host-side API.
// EngineHost is this stand-in's own API (not Unity's): the host and the tests use it to run frames, reset the
// engine and register the builders that Unity's scene and asset loading stand for.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static readonly List<KeyValuePair<float, Object>> delayedDestroy = new List<KeyValuePair<float, Object>>();
		internal static bool buildingAsset;
		static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		static readonly Dictionary<string, Func<Object>> resourceBuilders = new Dictionary<string, Func<Object>>();
		internal static readonly Dictionary<string, Object> loadedResources = new Dictionary<string, Object>();
		static readonly List<KeyValuePair<string, AsyncOperation>> pendingLoads = new List<KeyValuePair<string, AsyncOperation>>();
		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

		/// <summary>Seconds of unscaled time that one frame lasts (default 1/30 s).</summary>
		public static float FrameTime = 1f / 30f;

		/// <summary>Registers what Application.LoadLevel*("name") builds: the scene's root objects.</summary>
		public static void RegisterScene(string name, Action build) { sceneBuilders[name] = build; }

		/// <summary>Registers what Resources.Load("path") returns; GameObjects made inside the builder are assets (prefabs), not in the scene.</summary>
		public static void RegisterResource(string path, Func<Object> build) { resourceBuilders[path] = build; }

		/// <summary>Makes GameObjects created inside <paramref name="build"/> prefabs (outside the scene).</summary>
		public static T BuildAsset<T>(Func<T> build)
		{
			bool was = buildingAsset;
			buildingAsset = true;
			try { return build(); } finally { buildingAsset = was; }
		}

		public static IReadOnlyList<GameObject> SceneObjects { get { return sceneObjects; } }

		/// <summary>Exceptions thrown by the game's scripts: logged and the frame goes on, as in Unity.</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		/// <summary>Empties the engine: objects, builders, PlayerPrefs in memory, time, input, application state.</summary>
		public static void Reset()
		{
			// The old world ends as a new process would end it: its objects (and the singletons they hold) are gone.
			foreach (GameObject go in sceneObjects)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			sceneObjects.Clear();
			pendingDestroy.Clear();
			delayedDestroy.Clear();
			sceneBuilders.Clear();
			resourceBuilders.Clear();
			loadedResources.Clear();
			pendingLoads.Clear();
			buildingAsset = false;
			Exceptions.Clear();
			PlayerPrefs.HostClear();
			Time.HostReset();
			Input.HostReset();
			Application.HostReset();
			Physics.HostReset();
		}

		public static void Frame()
		{
			WWW.HostPace(FrameTime);
			Time.HostAdvance(FrameTime);
			List<MonoBehaviour> live = LiveBehaviours(), running = LiveBehaviours(true);
			foreach (MonoBehaviour mb in live)
				if (!mb.started && IsLive(mb))
				{
					mb.started = true;
					CallMessage(mb, "Start", null);
				}
			Physics.HostStep();
			foreach (MonoBehaviour mb in live) if (mb.started && IsLive(mb)) CallMessage(mb, "Update", null);
			foreach (GameObject go in sceneObjects.ToList())
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components.ToList())
						if (!(c is MonoBehaviour) && (!(c is Behaviour b) || b.enabledFlag)) c.HostTick(Time.deltaTime);
			// Coroutines go on while a behaviour is disabled (only its object's deactivation stops them), as in Unity.
			foreach (MonoBehaviour mb in running)
			{
				foreach (InvokeEntry inv in mb.invokes.ToList())
				{
					if (!IsLive(mb) || Time.time < inv.at || !mb.invokes.Contains(inv)) continue;
					if (inv.repeat > 0f) inv.at += inv.repeat; else mb.invokes.Remove(inv);
					CallMessage(mb, inv.method, null);
				}
				foreach (Coroutine co in mb.coroutines.ToList())
					if (!mb.destroyed && mb.gameObject.activeInHierarchy && co.Ready()) co.Step();
			}
			foreach (MonoBehaviour mb in live) if (mb.started && IsLive(mb)) CallMessage(mb, "LateUpdate", null);
			// OnGUI is called once per frame here, while Unity calls it several times a frame,
			// once for each GUI event such as layout, repaint and each input event.
			foreach (MonoBehaviour mb in live)
				if (mb.started && IsLive(mb))
				{
					GUI.owner = mb;
					GUI.nextControl = 0;
					CallMessage(mb, "OnGUI", null);
				}
			foreach (var d in delayedDestroy.Where(d => d.Key <= Time.time).ToList())
			{
				delayedDestroy.Remove(d);
				pendingDestroy.Add(d.Value);
			}
			while (pendingDestroy.Count > 0)
			{
				Object o = pendingDestroy[0];
				pendingDestroy.RemoveAt(0);
				DestroyNow(o);
			}
			while (pendingLoads.Count > 0)
			{
				var load = pendingLoads[0];
				pendingLoads.RemoveAt(0);
				LoadScene(load.Key, load.Value);
			}
			Input.HostEndFrame();
		}

		public static void Frames(int count) { for (int i = 0; i < count; i++) Frame(); }

		/// <summary>Runs frames until the condition holds; false if it still does not after maxFrames.</summary>
		public static bool RunUntil(Func<bool> condition, int maxFrames = 10000)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition()) return true;
				Frame();
			}
			return condition();
		}

		// OnApplicationQuit goes to every script of the active objects, disabled ones too, as in Unity.
		internal static void Quit() { foreach (MonoBehaviour mb in LiveBehaviours(true)) if (!mb.destroyed) CallMessage(mb, "OnApplicationQuit", null); }

		static bool IsLive(MonoBehaviour mb) { return !mb.destroyed && mb.enabledFlag && mb.awoken && mb.gameObject.activeInHierarchy; }
		static List<MonoBehaviour> LiveBehaviours(bool disabledToo = false)
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in sceneObjects.ToList())
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components.ToList())
						if (c is MonoBehaviour mb && (IsLive(mb) || disabledToo && !mb.destroyed && mb.awoken)) list.Add(mb);
			return list;
		}

		internal static void Awaken(Component c)
		{
			if (c.awoken || c.destroyed) return;
			c.awoken = true;
			if (c is MonoBehaviour mb) CallMessage(mb, "Awake", null);
			if (c is Behaviour b && b.enabledFlag && !c.destroyed && c.gameObject.activeInHierarchy) NotifyEnabled(b, true);
		}

		internal static void NotifyEnabled(Behaviour b, bool value)
		{
			if (b.enabledNotified == value) return;
			b.enabledNotified = value;
			if (b is MonoBehaviour mb) CallMessage(mb, value ? "OnEnable" : "OnDisable", null);
		}

		internal static void ActivationChanged(GameObject root, bool nowActive)
		{
			var tree = new List<GameObject>();
			Collect(root, tree);
			foreach (GameObject g in tree)
			{
				if (g.destroyed || g.activeInHierarchy != nowActive) continue;
				foreach (Component c in g.components.ToList())
				{
					if (nowActive)
					{
						if (!c.awoken) Awaken(c);
						else if (c is Behaviour b && b.enabledFlag) NotifyEnabled(b, true);
					}
					else
					{
						if (c is Behaviour b) NotifyEnabled(b, false);
						if (c is MonoBehaviour mb) mb.StopAllCoroutines();
					}
				}
			}
		}
		static void Collect(GameObject g, List<GameObject> into)
		{
			into.Add(g);
			foreach (Transform child in g.transform.children.ToList()) Collect(child.gameObject, into);
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.destroyed) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToList()) DestroyComponent(c);
				go.destroyed = true;
				go.transform.destroyed = true;
				go.transform.SetParentInternal(null);
				sceneObjects.Remove(go);
			}
			else if (obj is Transform t) DestroyNow(t.gameObject);
			else if (obj is Component comp)
			{
				DestroyComponent(comp);
				comp.gameObject.components.Remove(comp);
			}
			else obj.destroyed = true;
		}
		static void DestroyComponent(Component c)
		{
			if (c is Transform || c.destroyed) return;
			if (c is Behaviour b && c.gameObject.inScene) NotifyEnabled(b, false);
			if (c is MonoBehaviour mb)
			{
				mb.StopAllCoroutines();
				mb.invokes.Clear();
				if (mb.awoken) CallMessage(mb, "OnDestroy", null);
			}
			c.destroyed = true;
		}

		internal static AsyncOperation QueueLoad(string name, bool additive)
		{
			AsyncOperation op = new AsyncOperation();
			pendingLoads.Add(new KeyValuePair<string, AsyncOperation>((additive ? "+" : "") + name, op));
			return op;
		}
		static void LoadScene(string key, AsyncOperation op)
		{
			bool additive = key.StartsWith("+");
			string name = additive ? key.Substring(1) : key;
			if (!sceneBuilders.TryGetValue(name, out Action build))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				op.isDone = true;
				return;
			}
			if (!additive)
				foreach (GameObject go in sceneObjects.Where(g => g.transform.parent == null && !g.keepOnLoad).ToList()) DestroyNow(go);
			build();
			op.isDone = true;
		}

		// An untyped load (Resources.Load(path)) returns the registered asset whatever its type, as Unity does.
		internal static Object LoadResource(string path, Type type, bool untyped = false)
		{
			string key = type.Name + ":" + path;
			if (loadedResources.TryGetValue(key, out Object cached) && cached) return cached;
			Object result;
			if (resourceBuilders.TryGetValue(path, out Func<Object> build))
			{
				result = BuildAsset(build);
				if (result is GameObject g && type != typeof(GameObject) && typeof(Component).IsAssignableFrom(type)) result = g.GetComponent(type);
				if (result != null && !untyped && !type.IsInstanceOfType(result)) return null;
			}
			else result = BuildAsset(() => Placeholder(path, type));
			loadedResources[key] = result;
			return result;
		}

		// Everything in the folder: the assets registered under it (each once) and the placeholders loaded from it.
		internal static Object[] LoadAllResources(string folder)
		{
			string prefix = folder.TrimEnd('/') + "/";
			var found = new List<Object>();
			foreach (string path in resourceBuilders.Keys.Where(k => k.StartsWith(prefix)).ToList()) found.Add(LoadResource(path, typeof(Object)));
			foreach (var p in loadedResources.ToList())
			{
				string path = p.Key.Substring(p.Key.IndexOf(':') + 1);
				if (path.StartsWith(prefix) && !resourceBuilders.ContainsKey(path) && p.Value) found.Add(p.Value);
			}
			return found.Where(o => o != null).ToArray();
		}

		/// <summary>
		/// A path with no registered builder gives a new object named after the path's last
		/// segment: a GameObject, a component on a fresh GameObject, or a bare instance. Unity's
		/// Resources.Load returns null for a missing asset.
		/// </summary>
		static Object Placeholder(string path, Type type)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(Object) || type == typeof(GameObject)) return new GameObject(name);
			if (typeof(Component).IsAssignableFrom(type)) return new GameObject(name).AddComponent(type);
			Object o = (Object)Activator.CreateInstance(type, true);
			o.name = name;
			return o;
		}

		static MethodInfo[] Methods(Type type, string name)
		{
			if (!methodCache.TryGetValue((type, name), out MethodInfo[] found))
			{
				var list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition())));
				methodCache[(type, name)] = found = list.ToArray();
			}
			return found;
		}

		/// <summary>Calls a message on one behaviour as Unity does (private too); a returned IEnumerator runs as a coroutine. False if it has no such method.</summary>
		internal static bool CallMessage(MonoBehaviour mb, string name, object value)
		{
			MethodInfo[] methods = Methods(mb.GetType(), name);
			if (methods.Length == 0) return false;
			object result = Invoke(mb, methods, value);
			if (result is IEnumerator routine && !mb.destroyed) mb.StartCoroutineNamed(routine, name);
			return true;
		}

		internal static object InvokeMethod(MonoBehaviour mb, string name, object value, bool asCoroutine)
		{
			MethodInfo[] methods = Methods(mb.GetType(), name);
			return methods.Length == 0 ? null : Invoke(mb, methods, value);
		}

		static object Invoke(MonoBehaviour mb, MethodInfo[] methods, object value)
		{
			MethodInfo m = methods.FirstOrDefault(x => x.GetParameters().Length == 1 && (value == null ? !x.GetParameters()[0].ParameterType.IsValueType : x.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
				?? methods.FirstOrDefault(x => x.GetParameters().Length == 0)
				?? methods[0];
			object[] args = m.GetParameters().Length == 0 ? null : new[] { value ?? DefaultOf(m.GetParameters()[0].ParameterType) };
			try { return m.Invoke(mb, args); }
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
		}
		static object DefaultOf(Type t) { return t.IsValueType ? Activator.CreateInstance(t) : null; }
	}
}
