// Stand-in for the iTween animation library (not the maker's code): a component on the target that moves, rotates or counts a value over time (linear), driven by the frame loop's Update.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>
	/// Only linear easing exists and no "easetype" argument is read; real iTween offers many curves
	/// and defaults to easeOutExpo.
	/// </summary>
	public enum EaseType { linear }
	public enum LoopType { none, loop, pingPong }

	// "MoveTo", "MoveAdd", "RotateAdd" or "ValueTo".
	public string type;
	Hashtable args;
	float delay, duration, elapsed;
	bool running, stopped, isLocal;
	LoopType loopType;
	Vector3 from, to, amount;
	Quaternion startRotation;
	float fromValue, toValue;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		// An odd last argument is dropped silently; real iTween's Hash logs an error and returns
		// null for an odd count.
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "MoveTo", args); }
	public static void MoveAdd(GameObject target, Hashtable args) { Launch(target, "MoveAdd", args); }
	public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, "RotateAdd", args); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, "ValueTo", args); }

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>()) tween.Kill();
	}

	// Stops the tweens whose type starts with the given one ("MoveTo", "move" ...).
	public static void Stop(GameObject target, string type)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
			if (tween.type.StartsWith(type, StringComparison.OrdinalIgnoreCase)) tween.Kill();
	}

	static void Launch(GameObject target, string type, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.type = type;
		tween.args = new Hashtable();
		foreach (DictionaryEntry e in args) tween.args[e.Key.ToString().ToLower()] = e.Value;
		tween.delay = tween.Float("delay", 0f);
		tween.isLocal = tween.args["islocal"] is bool local && local;
		if (tween.args["looptype"] is LoopType loop) tween.loopType = loop;
	}

	void Kill()
	{
		stopped = true;
		Destroy(this);
	}

	float Float(string key, float fallback)
	{
		return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
	}

	string Kind { get { return type.StartsWith("Move") ? "move" : type.StartsWith("Rotate") ? "rotate" : "value"; } }

	Vector3 Position
	{
		get { return isLocal ? transform.localPosition : transform.position; }
		set { if (isLocal) transform.localPosition = value; else transform.position = value; }
	}

	void Begin()
	{
		running = true;
		// A newer tween of the same kind on the object replaces a running one.
		foreach (iTween other in GetComponents<iTween>())
			if (other != this && other.running && !other.stopped && other.Kind == Kind) other.Kill();

		float distance = 0f;
		if (type == "MoveTo")
		{
			from = to = Position;
			object position = args["position"];
			if (position is Transform t) to = isLocal ? t.localPosition : t.position;
			else if (position is Vector3 v) to = v;
			to = new Vector3(Float("x", to.x), Float("y", to.y), Float("z", to.z));
			distance = Vector3.Distance(from, to);
		}
		else if (type == "MoveAdd")
		{
			from = Position;
			to = from + (isLocal ? transform.localRotation : transform.rotation) * (Vector3)args["amount"];
			distance = Vector3.Distance(from, to);
		}
		else if (type == "RotateAdd")
		{
			startRotation = transform.rotation;
			amount = (Vector3)args["amount"];
			distance = amount.magnitude;
		}
		else
		{
			// Only numbers work as from and to; a Vector3 or Color, which real ValueTo accepts,
			// makes Convert.ToSingle throw.
			fromValue = Float("from", 0f);
			toValue = Float("to", 0f);
			distance = Mathf.Abs(toValue - fromValue);
		}
		duration = args.ContainsKey("speed") ? distance / Float("speed", 1f) : Float("time", 1f);
		Callback("onstart", null);
	}

	void Apply(float t)
	{
		object value = null;
		if (type == "RotateAdd") transform.rotation = startRotation * Quaternion.Euler(amount * t);
		else if (type == "ValueTo") value = Mathf.Lerp(fromValue, toValue, t);
		else Position = Vector3.Lerp(from, to, t);
		Callback("onupdate", value);
	}

	void Update()
	{
		if (stopped) return;
		if (!running)
		{
			if (delay > 0f)
			{
				delay -= Time.deltaTime;
				if (delay > 0f) return;
			}
			Begin();
		}
		elapsed += Time.deltaTime;
		float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
		Apply(t);
		if (t < 1f) return;

		elapsed = 0f;
		if (loopType == LoopType.none)
		{
			Kill();
			Callback("oncomplete", null);
		}
		else if (loopType == LoopType.pingPong)
		{
			Vector3 swap = from;
			from = to;
			to = swap;
			float swapValue = fromValue;
			fromValue = toValue;
			toValue = swapValue;
			startRotation = transform.rotation;
			amount = -amount;
		}
	}

	// Sends the callback named under key to its "<key>target" (default: the tweened object).
	void Callback(string key, object value)
	{
		if (!args.ContainsKey(key)) return;
		// Real iTween's "<key>params" argument is ignored: the message carries ValueTo's current
		// value on onupdate and null otherwise.
		GameObject target = args.ContainsKey(key + "target") ? (GameObject)args[key + "target"] : gameObject;
		if (target != null) target.SendMessage((string)args[key], value, SendMessageOptions.DontRequireReceiver);
	}
}
