// Stand-in for iTween: MoveTo / ScaleTo / RotateBy add an iTween component to the target that eases
// the transform over "time" (after "delay") in Update, then sends "oncomplete" to "oncompletetarget"
// (or the target) with "oncompleteparams"; "onupdate" is sent each step. Hash keys are read
// case-insensitively; only the keys and ease types the game uses are known.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { easeOutQuad, easeInCubic, easeInOutSine, easeOutExpo, easeInCirc, linear, easeInOutBack }
	public enum LoopType { none, loop }

	enum Kind { Move, Scale, Rotate }

	static float timeScale = 1f;

	public float time = 1f;
	public float delay;
	public float runningTime;
	public bool isPaused;

	Kind kind;
	Hashtable args;
	EaseType easeType = EaseType.easeOutExpo;
	LoopType loopType;
	bool isLocal, started, done;
	Vector3 from, to;
	Vector3[] path;
	Transform lookTarget;

	public static Hashtable Hash(params object[] args)
	{
		// With an odd number of arguments, the last one is silently dropped here, whereas iTween's
		// Hash logs an error and returns null.
		var h = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void SetTimeScale(float scale) { timeScale = scale; }

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale); }
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate); }

	public static void Stop(GameObject target)
	{
		foreach (var t in target.GetComponents<iTween>()) t.Kill();
	}

	public static int Count(GameObject target)
	{
		return target.GetComponents<iTween>().Length;
	}

	public static void Pause(GameObject target, bool includechildren)
	{
		foreach (var t in includechildren ? target.GetComponentsInChildren<iTween>(true) : target.GetComponents<iTween>()) t.isPaused = true;
	}

	public static void Resume(GameObject target, bool includechildren)
	{
		foreach (var t in includechildren ? target.GetComponentsInChildren<iTween>(true) : target.GetComponents<iTween>()) t.isPaused = false;
	}

	static void Launch(GameObject target, Hashtable raw, Kind kind)
	{
		var args = new Hashtable();
		foreach (DictionaryEntry e in raw) args[e.Key.ToString().ToLowerInvariant()] = e.Value;
		// A new tween of one kind replaces a running one of that kind on the target.
		foreach (var old in target.GetComponents<iTween>()) if (old.kind == kind) old.Kill();
		var t = target.AddComponent<iTween>();
		t.kind = kind;
		t.args = args;
		if (args.Contains("time")) t.time = Convert.ToSingle(args["time"]);
		if (args.Contains("delay")) t.delay = Convert.ToSingle(args["delay"]);
		if (args.Contains("easetype")) t.easeType = args["easetype"] is EaseType ? (EaseType)args["easetype"] : (EaseType)Enum.Parse(typeof(EaseType), args["easetype"].ToString());
		if (args.Contains("looptype")) t.loopType = (LoopType)args["looptype"];
		t.isLocal = args.Contains("islocal") && (bool)args["islocal"];
		// A Vector3 look target, which iTween also accepts, is ignored here because only a
		// Transform passes this cast.
		t.lookTarget = args["looktarget"] as Transform;
	}

	void Kill()
	{
		done = true;
		Destroy(this);
	}

	void Begin()
	{
		started = true;
		switch (kind)
		{
		case Kind.Move:
			from = isLocal ? transform.localPosition : transform.position;
			if (args.Contains("path"))
			{
				var supplied = (Vector3[])args["path"];
				bool plotStart = from != supplied[0] && (!args.Contains("movetopath") || (bool)args["movetopath"]);
				int offset = plotStart ? 2 : 1;
				path = new Vector3[supplied.Length + offset + 1];
				if (plotStart) path[1] = from;
				Array.Copy(supplied, 0, path, offset, supplied.Length);
				path[0] = path[1] + (path[1] - path[2]);
				int n = path.Length;
				path[n - 1] = path[n - 2] + (path[n - 2] - path[n - 3]);
			}
			to = Target(from, "position");
			break;
		case Kind.Scale:
			from = transform.localScale;
			to = Target(from, "scale");
			break;
		case Kind.Rotate:
			from = transform.localEulerAngles;
			to = from + (Vector3)args["amount"] * 360f;
			break;
		}
	}

	Vector3 Target(Vector3 start, string key)
	{
		if (args.Contains(key))
		{
			var v = args[key];
			return v is Transform ? (kind == Kind.Scale ? ((Transform)v).localScale : isLocal ? ((Transform)v).localPosition : ((Transform)v).position) : (Vector3)v;
		}
		var r = start;
		if (args.Contains("x")) r.x = Convert.ToSingle(args["x"]);
		if (args.Contains("y")) r.y = Convert.ToSingle(args["y"]);
		if (args.Contains("z")) r.z = Convert.ToSingle(args["z"]);
		return r;
	}

	void Update()
	{
		if (done || isPaused) return;
		float dt = Time.deltaTime * timeScale;
		if (delay > 0f)
		{
			delay -= dt;
			if (delay > 0f) return;
			dt = -delay;
			delay = 0f;
		}
		if (!started) Begin();
		runningTime += dt;
		float p = time > 0f ? Math.Min(runningTime / time, 1f) : 1f;
		Apply(p < 1f ? Ease(easeType, p) : 1f);
		if (args.Contains("onupdate")) Send("onupdate");
		if (p < 1f) return;
		if (loopType == LoopType.loop)
		{
			runningTime = 0f;
			Apply(0f);
			return;
		}
		done = true;
		if (args.Contains("oncomplete")) Send("oncomplete");
		Destroy(this);
	}

	void Send(string key)
	{
		var target = args[key + "target"] as GameObject ?? gameObject;
		target.SendMessage((string)args[key], args[key + "params"], SendMessageOptions.DontRequireReceiver);
	}

	void Apply(float e)
	{
		Vector3 v;
		if (path != null)
		{
			int sections = path.Length - 3;
			int i = Math.Max(0, Math.Min((int)Math.Floor(e * sections), sections - 1));
			float u = e * sections - i;
			Vector3 a = path[i], b = path[i + 1], c = path[i + 2], d = path[i + 3];
			v = 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
		}
		else
		{
			v = from + (to - from) * e;
		}
		switch (kind)
		{
		case Kind.Move:
			if (isLocal) transform.localPosition = v; else transform.position = v;
			if (lookTarget != null) transform.LookAt(lookTarget.position);
			break;
		case Kind.Scale:
			transform.localScale = v;
			break;
		case Kind.Rotate:
			transform.localEulerAngles = v;
			break;
		}
	}

	static float Ease(EaseType type, float p)
	{
		switch (type)
		{
		case EaseType.easeOutQuad: return -p * (p - 2f);
		case EaseType.easeInCubic: return p * p * p;
		case EaseType.easeInOutSine: return -0.5f * ((float)Math.Cos(Math.PI * p) - 1f);
		case EaseType.easeOutExpo: return 1f - (float)Math.Pow(2, -10 * p);
		case EaseType.easeInCirc: return 1f - (float)Math.Sqrt(1f - p * p);
		case EaseType.easeInOutBack:
			float s = 1.70158f * 1.525f, q = p * 2f;
			if (q < 1f) return 0.5f * (q * q * ((s + 1f) * q - s));
			q -= 2f;
			return 0.5f * (q * q * ((s + 1f) * q + s) + 2f);
		default: return p;
		}
	}
}
