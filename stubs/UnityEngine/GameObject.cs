// Stand-in for the Unity engine (UnityEngine): GameObject with components, activation, messages, Find and tags.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad;
		internal bool inScene;
		bool activeFlag = true;
		Transform trans;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			trans = new Transform();
			AttachInternal(trans);
			inScene = !EngineHost.buildingAsset;
			if (inScene) EngineHost.sceneObjects.Add(this);
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return trans; } }
		public GameObject gameObject { get { return this; } }
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf { get { return activeFlag; } }
		public bool activeInHierarchy { get { return activeFlag && inScene && (trans.parent == null || trans.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (activeFlag == value) return;
			bool wasActive = activeInHierarchy;
			activeFlag = value;
			if (wasActive != activeInHierarchy) EngineHost.ActivationChanged(this, activeInHierarchy);
		}
		public void SetActiveRecursively(bool state)
		{
			foreach (Transform child in trans.children.ToList()) child.gameObject.SetActiveRecursively(state);
			SetActive(state);
		}

		internal void AttachInternal(Component c)
		{
			c.go = this;
			components.Add(c);
		}
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return trans;
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in req.types)
					if (GetComponent(t) == null) AddComponent(t);
			Component c = (Component)Create(type);
			AttachInternal(c);
			if (activeInHierarchy) EngineHost.Awaken(c);
			return c;
		}
		// A script without a parameterless constructor is built through its constructor with default arguments.
		static object Create(Type type)
		{
			System.Reflection.ConstructorInfo ctor = type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null)
				?? type.GetConstructors(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)[0];
			return ctor.Invoke(ctor.GetParameters().Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray());
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }
		public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }

		IEnumerable<GameObject> Tree(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			yield return this;
			foreach (Transform child in trans.children.ToList())
				foreach (GameObject g in child.gameObject.Tree(includeInactive)) yield return g;
		}
		public Component GetComponentInChildren(Type type)
		{
			return Tree(false).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
		}
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			return Tree(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray();
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			// Unity sends no messages to an inactive object.
			if (activeInHierarchy)
				foreach (Component c in components.ToList())
					if (c is MonoBehaviour mb && !c.destroyed && EngineHost.CallMessage(mb, methodName, value)) received = true;
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			foreach (GameObject g in Tree(false).ToList()) g.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
		}

		public static GameObject Find(string name)
		{
			string[] path = name.TrimStart('/').Split('/');
			foreach (GameObject go in EngineHost.sceneObjects.ToList())
			{
				if (go.destroyed || !go.activeInHierarchy || go.name != path[path.Length - 1]) continue;
				Transform t = go.trans;
				bool match = true;
				for (int i = path.Length - 2; i >= 0 && match; i--)
				{
					t = t.parent;
					match = t != null && t.name == path[i];
				}
				if (match && (!name.StartsWith("/") || t.parent == null)) return go;
			}
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return EngineHost.sceneObjects.Where(g => !g.destroyed && g.activeInHierarchy && g.tag == tag).ToArray();
		}

		// Unity 4 shorthands
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		internal GameObject CopyTree(Transform parent, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(name);
			EngineHost.sceneObjects.Remove(copy);
			copy.inScene = false;
			copy.activeFlag = activeFlag;
			copy.tag = tag;
			copy.layer = layer;
			map[this] = copy;
			map[trans] = copy.trans;
			copy.trans.CopyLocal(trans);
			copy.trans.SetParentInternal(parent);
			foreach (Component c in components)
			{
				if (c is Transform || c.destroyed) continue;
				Component cc = c.CloneComponent();
				copy.AttachInternal(cc);
				map[c] = cc;
			}
			foreach (Transform child in trans.children.ToList()) child.gameObject.CopyTree(copy.trans, map);
			return copy;
		}

		internal void EnterScene()
		{
			foreach (GameObject g in Tree(true).ToList())
			{
				if (g.inScene) continue;
				g.inScene = true;
				EngineHost.sceneObjects.Add(g);
			}
			if (activeInHierarchy) EngineHost.ActivationChanged(this, true);
		}
	}
}
