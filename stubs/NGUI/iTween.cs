// Stand-in for iTween (tween library): MoveTo, ScaleTo and RotateTo as components that run over frames and call back by method name.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// One running tween, added to the object it moves. After `delay` seconds it takes the present
/// value as its start (sending `onstart`), then eases the value to the end over `time` seconds,
/// applying it each Update. At the end it applies the end value, sends `oncomplete` and removes
/// itself. Callbacks go by SendMessage to their target object (default: the tweened object),
/// so they reach private methods; `oncompleteparams`/`onstartparams` is the one argument.
/// Keys are read case-blind, and numbers of any type are taken as floats. A tween that starts
/// stops any other running tween of the same kind (move, scale, rotate) on its object.
/// </summary>
public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeInCubic,
		easeInOutCubic,
		easeInQuart,
		easeOutQuart,
		easeOutExpo,
		easeInCirc,
		easeOutBounce,
		easeInOutBounce,
		easeInBack,
		easeOutBack,
	}

	enum Kind
	{
		Move,
		Scale,
		Rotate,
	}

	Kind kind;
	Hashtable args;
	float time;
	float delay;
	bool isLocal;
	EaseType easeType;
	Vector3 start;
	Vector3 end;
	float waited;
	float elapsed;
	bool running;
	bool done;

	/// <summary>Builds the argument table from name, value pairs.</summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	/// <summary>Moves the position (local with islocal) to `position`, or to the given x, y, z.</summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Move, args);
	}

	/// <summary>Scales the local scale to `scale`, or to the given x, y, z.</summary>
	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Scale, args);
	}

	/// <summary>Turns the euler angles (local with islocal) to `rotation`, or to the given x, y, z, in degrees.</summary>
	public static void RotateTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Rotate, args);
	}

	static void Launch(GameObject target, Kind kind, Hashtable args)
	{
		Hashtable lower = new Hashtable();
		foreach (DictionaryEntry entry in args)
		{
			lower[entry.Key.ToString().ToLowerInvariant()] = entry.Value;
		}
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = lower;
		tween.time = lower.Contains("time") ? Convert.ToSingle(lower["time"]) : 1f;
		tween.delay = lower.Contains("delay") ? Convert.ToSingle(lower["delay"]) : 0f;
		tween.isLocal = lower.Contains("islocal") && (bool)lower["islocal"];
		tween.easeType = EaseType.easeOutExpo;
		if (lower["easetype"] is EaseType ease) tween.easeType = ease;
		else if (lower["easetype"] is string name) tween.easeType = (EaseType)Enum.Parse(typeof(EaseType), name, true);
	}

	void Update()
	{
		if (done) return;
		if (!running)
		{
			waited += Time.deltaTime;
			if (waited < delay) return;
			Begin();
		}
		elapsed += Time.deltaTime;
		float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
		float eased = Ease(easeType, t);
		Apply(start + (end - start) * eased);
		if (t >= 1f)
		{
			done = true;
			Call("oncomplete");
			Destroy(this);
		}
	}

	void Begin()
	{
		running = true;
		foreach (iTween other in GetComponents<iTween>())
		{
			if (other != this && other.running && !other.done && other.kind == kind)
			{
				other.done = true;
				Destroy(other);
			}
		}
		start = Read();
		end = start;
		string whole = kind == Kind.Move ? "position" : kind == Kind.Scale ? "scale" : "rotation";
		if (args[whole] is Vector3 v) end = v;
		if (args.Contains("x")) end.x = Convert.ToSingle(args["x"]);
		if (args.Contains("y")) end.y = Convert.ToSingle(args["y"]);
		if (args.Contains("z")) end.z = Convert.ToSingle(args["z"]);
		Call("onstart");
	}

	Vector3 Read()
	{
		switch (kind)
		{
			case Kind.Move: return isLocal ? transform.localPosition : transform.position;
			case Kind.Scale: return transform.localScale;
			default: return isLocal ? transform.localEulerAngles : transform.eulerAngles;
		}
	}

	void Apply(Vector3 value)
	{
		switch (kind)
		{
			case Kind.Move:
				if (isLocal) transform.localPosition = value;
				else transform.position = value;
				break;
			case Kind.Scale:
				transform.localScale = value;
				break;
			default:
				if (isLocal) transform.localEulerAngles = value;
				else transform.eulerAngles = value;
				break;
		}
	}

	/// <summary>Sends the callback named by args[key] to args[key + "target"], with args[key + "params"] if given.</summary>
	void Call(string key)
	{
		string method = args[key] as string;
		if (string.IsNullOrEmpty(method)) return;
		GameObject target = args[key + "target"] as GameObject;
		if (target == null) target = gameObject;
		if (args.Contains(key + "params"))
			target.SendMessage(method, args[key + "params"], SendMessageOptions.DontRequireReceiver);
		else
			target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>The eased progress at t, from 0 to 1.</summary>
	static float Ease(EaseType type, float t)
	{
		const float back = 1.70158f;
		switch (type)
		{
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - Mathf.Pow(2f - 2f * t, 3f) / 2f;
			case EaseType.easeInQuart: return t * t * t * t;
			case EaseType.easeOutQuart: return 1f - Mathf.Pow(1f - t, 4f);
			case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case EaseType.easeInCirc: return 1f - Mathf.Sqrt(1f - t * t);
			case EaseType.easeOutBounce: return BounceOut(t);
			case EaseType.easeInOutBounce: return t < 0.5f ? (1f - BounceOut(1f - 2f * t)) / 2f : (1f + BounceOut(2f * t - 1f)) / 2f;
			case EaseType.easeInBack: return t * t * ((back + 1f) * t - back);
			case EaseType.easeOutBack: { float u = t - 1f; return 1f + u * u * ((back + 1f) * u + back); }
			default: return t;
		}
	}

	/// <summary>A ball dropped to 1 that bounces three times, each lower.</summary>
	static float BounceOut(float t)
	{
		const float n = 7.5625f;
		const float d = 2.75f;
		if (t < 1f / d) return n * t * t;
		if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
		if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
		t -= 2.625f / d;
		return n * t * t + 0.984375f;
	}
}
