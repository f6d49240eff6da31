// Stand-in for the Unity engine (UnityEngine): rendering, audio, physics and animation components. Nothing is drawn,
// heard or simulated: they hold their values, and animations and sounds run their clip's length in game time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
	}

	public class Shader : Object
	{
		/// <summary>
		/// Always returns a new Shader carrying the given name; Unity's Shader.Find returns null
		/// when no shader has that name.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Texture : Object { }

	public class Texture2D : Texture
	{
		/// <summary>
		/// The width and height are ignored and the texture holds no pixels; in Unity a Texture2D
		/// is created with these dimensions.
		/// </summary>
		public Texture2D(int width, int height) { }
		Texture2D() { }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { CopyPropertiesFromMaterial(source); shader = source.shader; name = source.name; }
		Material() { }
		public Shader shader { get; set; }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public void SetTexture(string name, Texture value) { properties[name] = value; }
		public Texture GetTexture(string name) { return properties.TryGetValue(name, out object v) ? (Texture)v : null; }
		public void CopyPropertiesFromMaterial(Material m) { foreach (var p in m.properties) properties[p.Key] = p.Value; }
	}

	public class Renderer : Component
	{
		Material[] mats = { new Material(Shader.Find("Diffuse")) };
		public bool enabled { get; set; } = true;
		/// <summary>
		/// Returns the material in the single slot itself; Unity's Renderer.material makes an
		/// instance copy of the shared material on first access, so that later edits reach only
		/// this renderer.
		/// </summary>
		public Material material { get { return mats[0]; } set { mats[0] = value; } }
		internal override Component CloneComponent()
		{
			Renderer r = (Renderer)base.CloneComponent();
			r.mats = mats.Select(m => m == null ? null : new Material(m)).ToArray();
			return r;
		}
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public class TrailRenderer : Renderer
	{
		public float time { get; set; } = 1f;
		public float startWidth { get; set; }
		public float endWidth { get; set; }
	}
	public class LineRenderer : Renderer
	{
		public bool useWorldSpace { get; set; } = true;
		/// <summary>
		/// These LineRenderer calls keep nothing, so the vertex count, positions, widths and
		/// colours set here are not stored, while Unity stores them on the renderer.
		/// </summary>
		public void SetVertexCount(int count) { }
		public void SetPosition(int index, Vector3 position) { }
		public void SetWidth(float start, float end) { }
		public void SetColors(Color start, Color end) { }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public int pixelWidth { get { return (int)(Screen.width * rect.width); } }
		public int pixelHeight { get { return (int)(Screen.height * rect.height); } }
		public float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } }

		public static Camera main { get { return allCameras.FirstOrDefault(c => c.gameObject.tag == "MainCamera"); } }
		public static Camera[] allCameras { get { return Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray(); } }

		// Projection with the real formulas: the camera looks along its local +z.
		float HalfHeightAt(float z) { return orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			float hh = HalfHeightAt(s.z);
			Vector3 local = new Vector3((s.x / pixelWidth * 2f - 1f) * hh * aspect, (s.y / pixelHeight * 2f - 1f) * hh, s.z);
			return transform.position + transform.rotation * local;
		}
		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 far = ScreenToWorldPoint(new Vector3(s.x, s.y, 1f));
			Vector3 origin = orthographic ? ScreenToWorldPoint(new Vector3(s.x, s.y, 0f)) : transform.position;
			return new Ray(origin, (far - origin).normalized);
		}
	}

	public class Light : Behaviour { }

	public class AudioClip : Object
	{
		public float length { get; set; } = 1f;
	}
	public class AudioListener : Behaviour { }
	public class AudioSource : Behaviour
	{
		float playedFor;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool isPlaying { get; private set; }
		public void Play() { if (clip != null) { isPlaying = true; playedFor = 0f; } }
		public void Stop() { isPlaying = false; playedFor = 0f; }
		internal override void HostTick(float dt)
		{
			if (!isPlaying) return;
			playedFor += dt;
			if (!loop && clip != null && playedFor >= clip.length) Stop();
		}
	}

	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
	}

	public class AnimationState
	{
		internal bool playing;
		public string name { get; set; }
		public AnimationClip clip { get; internal set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public int layer { get; set; }
		public WrapMode wrapMode { get; set; }
		public float length { get { return clip != null ? clip.length : 0f; } }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
	}

	/// <summary>Legacy animation: clips by name; a playing state's time runs in game time and a non-looping one stops at its length.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> states = new List<AnimationState>();
		public AnimationClip clip { get; set; }
		public WrapMode wrapMode { get; set; }

		public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }
		public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }
		public AnimationClip GetClip(string name) { return this[name]?.clip; }
		public void AddClip(AnimationClip c, string name)
		{
			states.RemoveAll(s => s.name == name);
			states.Add(new AnimationState { name = name, clip = c, wrapMode = c != null ? c.wrapMode : WrapMode.Default });
		}
		public bool isPlaying { get { return states.Any(s => s.playing); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.playing; }
		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string name) { return Play(name, PlayMode.StopSameLayer); }
		public bool Play(string name, PlayMode mode)
		{
			AnimationState s = this[name];
			if (s == null) { Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!"); return false; }
			foreach (AnimationState o in states) if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) { o.playing = false; o.time = 0f; }
			s.playing = true;
			s.time = 0f;
			return true;
		}
		/// <summary>
		/// Starts the clip at once with no fade and ignores fadeLength; Unity's CrossFade fades the
		/// other clips out over that time.
		/// </summary>
		public void CrossFade(string name, float fadeLength, PlayMode mode) { Play(name, mode); }
		/// <summary>
		/// Only marks the state as playing, without resetting its time, and ignores targetWeight
		/// and fadeLength; Unity blends the state's weight toward the target over fadeLength.
		/// </summary>
		public void Blend(string name, float targetWeight, float fadeLength) { AnimationState s = this[name]; if (s != null) s.playing = true; }
		public void Stop() { foreach (AnimationState s in states) { s.playing = false; s.time = 0f; } }

		internal override Component CloneComponent()
		{
			Animation a = (Animation)base.CloneComponent();
			a.states = states.Select(s => new AnimationState { name = s.name, clip = s.clip, wrapMode = s.wrapMode, speed = s.speed, layer = s.layer }).ToList();
			return a;
		}
		internal override void HostTick(float dt)
		{
			foreach (AnimationState s in states.Where(s => s.playing).ToList())
			{
				s.time += dt * s.speed;
				WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
				if (s.time >= s.length && (mode == WrapMode.Once || mode == WrapMode.Default)) { s.playing = false; s.time = 0f; }
			}
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		/// <summary>
		/// Looks only on this collider's own object; Unity's attachedRigidbody also finds a
		/// Rigidbody on a parent object.
		/// </summary>
		public Rigidbody attachedRigidbody { get { return GetComponent<Rigidbody>(); } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		internal virtual float Intersect(Vector3 origin, Vector3 dir) { return -1f; }
	}
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }
		// Slab test in the box's own space; the distance is measured back in world space.
		internal override float Intersect(Vector3 origin, Vector3 dir)
		{
			Vector3 o = transform.InverseTransformPoint(origin) - center;
			Vector3 d = transform.InverseTransformPoint(origin + dir) - center - o;
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float half = size[i] * 0.5f;
				if (Mathf.Abs(d[i]) < 1e-8f) { if (o[i] < -half || o[i] > half) return -1f; continue; }
				float t1 = (-half - o[i]) / d[i], t2 = (half - o[i]) / d[i];
				tMin = Mathf.Max(tMin, Mathf.Min(t1, t2));
				tMax = Mathf.Min(tMax, Mathf.Max(t1, t2));
			}
			if (tMax < 0f || tMin > tMax) return -1f;
			return Mathf.Max(tMin, 0f);
		}
	}
	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); } }
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.one * 2f * WorldRadius); } }
		internal override float Intersect(Vector3 origin, Vector3 dir)
		{
			float r = WorldRadius;
			Vector3 oc = origin - transform.TransformPoint(center);
			float b = Vector3.Dot(oc, dir), c = Vector3.Dot(oc, oc) - r * r, disc = b * b - c;
			if (disc < 0f) return -1f;
			float t = -b - Mathf.Sqrt(disc);
			return t >= 0f ? t : (c <= 0f ? 0f : -1f);
		}
	}

	public class Rigidbody : Component
	{
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
	}

	public class Collision
	{
		public Collider collider { get; set; }
		public GameObject gameObject { get { return collider?.gameObject; } }
		public Transform transform { get { return collider?.transform; } }
	}

	public class LightProbes : Object { }
	public class LightmapData
	{
		public Texture2D lightmapFar { get; set; }
	}
	public static class LightmapSettings
	{
		public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
		public static LightProbes lightProbes { get; set; }
	}

	public class GUIStyle
	{
		public int fontSize { get; set; }
		public TextAnchor alignment { get; set; }
		public GUIStyleState normal { get; set; } = new GUIStyleState();
		public TextClipping clipping { get; set; }
	}
	public enum TextClipping { Clip }
	public class GUIStyleState
	{
		public Texture2D background { get; set; }
	}
	public enum TextAnchor { MiddleLeft }

	/// <summary>Immediate-mode GUI: nothing is drawn. OnGUI runs once a frame with that frame's input (GUI space: origin
	/// top left, y down): a press inside a text field gives it the keyboard focus and the text typed (Input.HostType) goes
	/// into the focused field; a button is pressed on the frame a press ends inside it.</summary>
	public static class GUI
	{
		internal static MonoBehaviour owner;
		internal static int nextControl;
		internal static (MonoBehaviour, int) keyboardFocus;
		public static Color color { get; set; } = Color.white;
		public static void Label(Rect position, string text) { }
		/// <summary>
		/// True whenever a press ends inside the rect on this frame, even one that began outside
		/// it; Unity's button also needs the press to have started on it.
		/// </summary>
		public static bool Button(Rect position, string text) { return Pressed(position, TouchPhase.Ended); }
		public static string TextField(Rect position, string text, GUIStyle style) { return Field(position, text, -1); }
		public static string TextField(Rect position, string text, int maxLength) { return Field(position, text, maxLength); }
		public static string PasswordField(Rect position, string password, char maskChar, GUIStyle style) { return Field(position, password, -1); }
		public static string PasswordField(Rect position, string password, char maskChar, int maxLength) { return Field(position, password, maxLength); }
		public static void DrawTexture(Rect position, Texture image) { }

		static string Field(Rect position, string text, int maxLength)
		{
			var control = (owner, nextControl++);
			if (Pressed(position, TouchPhase.Began)) keyboardFocus = control;
			if (keyboardFocus == control) { text += Input.typed; Input.typed = ""; }
			return maxLength >= 0 && text.Length > maxLength ? text.Substring(0, maxLength) : text;
		}
		// A press (mouse button 0 or a touch) that begins or ends this frame inside the rect.
		static bool Pressed(Rect r, TouchPhase phase)
		{
			var points = Input.touches.Where(t => t.phase == phase).Select(t => (Vector3)t.position).ToList();
			if (phase == TouchPhase.Began ? Input.GetMouseButtonDown(0) : Input.GetMouseButtonUp(0)) points.Add(Input.mousePosition);
			return points.Any(p => p.x >= r.xMin && p.x < r.xMax && Screen.height - p.y >= r.yMin && Screen.height - p.y < r.yMax);
		}
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type[] types;
		/// <summary>
		/// Only the one-type constructor exists here; Unity's RequireComponent also takes two or
		/// three types.
		/// </summary>
		public RequireComponent(Type type) { types = new[] { type }; }
	}
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)] public abstract class PropertyAttribute : Attribute { }
}
