// Replacement for iTween (outside library): Hash, MoveTo/RotateTo/ScaleTo tweens as components, Stop.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>
	/// Only five curves exist in this stub, while iTween defines many more ease types.
	/// </summary>
	public enum EaseType
	{
		linear,
		easeOutBack,
		easeInBack,
		easeInOutSine,
		easeOutExpo
	}

	enum Kind { Move, Rotate, Scale }

	static int serialCounter;

	Kind kind;
	Hashtable args;
	int serial;
	bool running;
	bool finished;
	float wait;
	float duration;
	float elapsed;
	bool local;
	bool[] axes;
	Vector3 from;
	Vector3 to;
	EaseType ease;

	/// <summary>
	/// An odd trailing argument is dropped here and the pairs before it are kept; iTween's own Hash
	/// logs an error and returns null when the argument count is odd.
	/// </summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Move);
	}

	public static void RotateTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Rotate);
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Scale);
	}

	public static void Stop(GameObject target)
	{
		if (target == null)
		{
			return;
		}
		foreach (Component c in target.transform.GetComponents(typeof(iTween)))
		{
			((iTween)c).End();
		}
	}

	static void Launch(GameObject target, Hashtable args, Kind kind)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.serial = ++serialCounter;
		tween.wait = Number(args, "delay", 0f);
		tween.local = kind == Kind.Scale || (args.ContainsKey("islocal") && (bool)args["islocal"]);
		tween.ease = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutExpo;
	}

	static float Number(Hashtable args, string key, float fallback)
	{
		return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
	}

	void End()
	{
		finished = true;
		Destroy(this);
	}

	// Runs only while the object is active and this component enabled (engine rule for Update).
	void Update()
	{
		if (finished)
		{
			return;
		}
		// Scaled Time.deltaTime is used whatever the args say; the "ignoretimescale" key that
		// iTween reads is ignored here.
		float dt = Time.deltaTime;
		if (!running)
		{
			wait -= dt;
			if (wait > 0f)
			{
				return;
			}
			Begin();
			dt = -wait;
		}
		elapsed += dt;
		if (elapsed >= duration)
		{
			Apply(to, 1f);
			End();
			Complete();
			return;
		}
		Apply(from, Ease(ease, elapsed / duration));
	}

	void Begin()
	{
		running = true;
		foreach (Component c in GetComponents(typeof(iTween)))
		{
			iTween other = (iTween)c;
			if (other != this && other.kind == kind && !other.finished && other.serial < serial)
			{
				other.End();
			}
		}
		string key = kind == Kind.Move ? "position" : kind == Kind.Rotate ? "rotation" : "scale";
		from = Current();
		to = from;
		axes = new bool[3];
		if (args.ContainsKey(key))
		{
			to = (Vector3)args[key];
			axes[0] = axes[1] = axes[2] = true;
		}
		else
		{
			axes[0] = args.ContainsKey("x");
			axes[1] = args.ContainsKey("y");
			axes[2] = args.ContainsKey("z");
			to = new Vector3(Number(args, "x", from.x), Number(args, "y", from.y), Number(args, "z", from.z));
		}
		if (kind == Kind.Rotate)
		{
			// Each angle goes the shortest way round: `to` becomes from + shortest delta while easing.
			to = new Vector3(from.x + Shortest(from.x, to.x), from.y + Shortest(from.y, to.y), from.z + Shortest(from.z, to.z));
		}
		if (args.ContainsKey("speed"))
		{
			float speed = Number(args, "speed", 1f);
			duration = speed > 0f ? (to - from).magnitude / speed : 0f;
		}
		else
		{
			duration = Number(args, "time", 1f);
		}
	}

	static float Shortest(float a, float b)
	{
		float d = (b - a) % 360f;
		if (d < 0f)
		{
			d += 360f;
		}
		return d > 180f ? d - 360f : d;
	}

	Vector3 Current()
	{
		Transform t = transform;
		switch (kind)
		{
			case Kind.Move:
				return local ? t.localPosition : t.position;
			case Kind.Rotate:
				return local ? t.localEulerAngles : t.eulerAngles;
			default:
				return t.localScale;
		}
	}

	// Sets the eased value on the tweened axes; the other axes keep their current value.
	void Apply(Vector3 start, float e)
	{
		Vector3 v = Current();
		if (axes[0])
		{
			v.x = start.x + (to.x - start.x) * e;
		}
		if (axes[1])
		{
			v.y = start.y + (to.y - start.y) * e;
		}
		if (axes[2])
		{
			v.z = start.z + (to.z - start.z) * e;
		}
		Transform t = transform;
		switch (kind)
		{
			case Kind.Move:
				if (local)
				{
					t.localPosition = v;
				}
				else
				{
					t.position = v;
				}
				break;
			case Kind.Rotate:
				if (local)
				{
					t.localEulerAngles = v;
				}
				else
				{
					t.eulerAngles = v;
				}
				break;
			default:
				t.localScale = v;
				break;
		}
	}

	/// <summary>
	/// Only "oncomplete" is dispatched here; keys that iTween honours, such as "onstart",
	/// "onupdate" and "looptype", have no effect in this stub.
	/// </summary>
	void Complete()
	{
		if (!args.ContainsKey("oncomplete"))
		{
			return;
		}
		GameObject receiver = args.ContainsKey("oncompletetarget") ? args["oncompletetarget"] as GameObject : gameObject;
		if (receiver == null)
		{
			return;
		}
		// Like iTween, no receiver is not an error.
		bool hasArg = args.ContainsKey("oncompleteparams");
		Engine.Send(receiver, (string)args["oncomplete"], hasArg ? args["oncompleteparams"] : null, hasArg, false);
	}

	static float Ease(EaseType type, float t)
	{
		const float s = 1.70158f;
		switch (type)
		{
			case EaseType.easeOutBack:
				t -= 1f;
				return t * t * ((s + 1f) * t + s) + 1f;
			case EaseType.easeInBack:
				return t * t * ((s + 1f) * t - s);
			case EaseType.easeInOutSine:
				return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
			case EaseType.easeOutExpo:
				return 1f - (float)Math.Pow(2, -10 * t);
			default:
				return t;
		}
	}
}
