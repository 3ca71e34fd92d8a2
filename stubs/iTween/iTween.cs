// Stand-in for iTween (tweening library). A tween is an iTween component added to its target; it waits
// its "delay", then runs over simulated time (Time.deltaTime, from its Update) for "time" seconds (or
// distance / "speed"), eased by "easetype" (linear when none), and moves ("position" or "x"/"y"/"z",
// or along a "path"; local with "islocal"), scales ("scale" or "x"/"y"/"z"), rotates ("z" etc., degrees;
// RotateBy in whole turns), punches its scale ("amount") or feeds ValueTo values ("from"/"to": float,
// Vector2, Vector3 or Color) to "onupdate" by SendMessage on "onupdatetarget". "looptype" loop restarts it,
// pingPong runs it back and forth; otherwise at the end it removes itself and sends "oncomplete" (with
// "oncompleteparams") to "oncompletetarget" (default: the target). The *From calls put the target at the
// given values at once and tween it back. When a tween starts it replaces a running tween of the same
// kind (move, scale, rotate, punch) on its target. Pause/Resume/Stop act on the target's tweens.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInSine, easeOutSine, easeInCirc, easeOutCirc, easeOutBack }

	public enum LoopType { none, loop, pingPong }

	private enum Kind { Move, Scale, Rotate, Punch, Value }

	private enum Method { To, By, Add, From, Punch, Value }

	// The arguments of every tween that is waiting or running.
	public static List<Hashtable> tweens = new List<Hashtable>();

	[NonSerialized] private Hashtable _args;
	[NonSerialized] private Kind _kind;
	[NonSerialized] private Method _method;
	[NonSerialized] private bool _local;
	[NonSerialized] private float _delay;
	[NonSerialized] private float _duration;
	[NonSerialized] private float _elapsed;
	[NonSerialized] private bool _started;
	[NonSerialized] private bool _paused;
	[NonSerialized] private bool _done;
	[NonSerialized] private bool _forward = true;
	[NonSerialized] private Vector3 _from;
	[NonSerialized] private Vector3 _to;
	[NonSerialized] private Vector3[] _path;
	[NonSerialized] private float[] _valueFrom;
	[NonSerialized] private float[] _valueTo;
	[NonSerialized] private Type _valueType;

	#region Static calls

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Move, Method.To);

	public static void MoveBy(GameObject target, Hashtable args) => Launch(target, args, Kind.Move, Method.By);

	public static void MoveAdd(GameObject target, Hashtable args) => Launch(target, args, Kind.Move, Method.Add);

	public static void MoveFrom(GameObject target, Hashtable args) => Launch(target, args, Kind.Move, Method.From);

	public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Scale, Method.To);

	public static void ScaleBy(GameObject target, Hashtable args) => Launch(target, args, Kind.Scale, Method.By);

	public static void ScaleFrom(GameObject target, Hashtable args) => Launch(target, args, Kind.Scale, Method.From);

	public static void RotateTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Rotate, Method.To);

	public static void RotateBy(GameObject target, Hashtable args) => Launch(target, args, Kind.Rotate, Method.By);

	public static void RotateAdd(GameObject target, Hashtable args) => Launch(target, args, Kind.Rotate, Method.Add);

	public static void RotateFrom(GameObject target, Hashtable args) => Launch(target, args, Kind.Rotate, Method.From);

	public static void PunchScale(GameObject target, Hashtable args) => Launch(target, args, Kind.Punch, Method.Punch);

	public static void PunchScale(GameObject target, Vector3 amount, float time) =>
		PunchScale(target, Hash("amount", amount, "time", time));

	public static void ValueTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Value, Method.Value);

	public static void Stop(GameObject target)
	{
		if (target == null)
			return;
		foreach (iTween tween in target.GetComponents<iTween>())
			tween.Dispose();
	}

	public static void Pause(GameObject target) => SetPaused(target, true);

	public static void Resume(GameObject target) => SetPaused(target, false);

	// The point at percent (0..1) along a smooth curve (Catmull-Rom) through the path's points.
	public static Vector3 PointOnPath(Vector3[] path, float percent)
	{
		if (path.Length == 1)
			return path[0];
		int last = path.Length - 1;
		float scaled = Mathf.Clamp01(percent) * last;
		int i = Mathf.Min(Mathf.FloorToInt(scaled), last - 1);
		float u = scaled - i;
		Vector3 p1 = path[i];
		Vector3 p2 = path[i + 1];
		Vector3 p0 = i > 0 ? path[i - 1] : p1 - (p2 - p1);
		Vector3 p3 = i + 2 <= last ? path[i + 2] : p2 + (p2 - p1);
		return ((p1 * 2f) + (p2 - p0) * u + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * (u * u) + (p1 * 3f - p0 - p2 * 3f + p3) * (u * u * u)) * 0.5f;
	}

	private static void Launch(GameObject target, Hashtable args, Kind kind, Method method)
	{
		if (target == null || args == null)
			return;
		iTween tween = target.AddComponent<iTween>();
		tween._args = args;
		tween._kind = kind;
		tween._method = method;
		tween._local = args["islocal"] is bool local && local;
		tween._delay = Number(args["delay"], 0f);
		tweens.Add(args);
		if (method == Method.From)
			tween.Begin();
	}

	private static void SetPaused(GameObject target, bool paused)
	{
		if (target == null)
			return;
		foreach (iTween tween in target.GetComponents<iTween>())
			tween._paused = paused;
	}

	#endregion

	#region Running

	private void Update()
	{
		if (_args == null)
		{
			// A copy made by Instantiate carries no tween.
			Destroy(this);
			return;
		}
		if (_done || _paused)
			return;

		float delta = Time.deltaTime;
		if (!_started)
		{
			_delay -= delta;
			if (_delay > 0f)
				return;
			delta = -_delay;
			Begin();
		}
		else if (_method == Method.From && _delay > 0f)
		{
			_delay -= delta;
			if (_delay > 0f)
				return;
			delta = -_delay;
		}

		_elapsed += delta;
		while (_elapsed >= _duration && !_done)
		{
			Apply(_forward ? 1f : 0f);
			LoopType loop = _args["looptype"] is LoopType type ? type : LoopType.none;
			if (loop == LoopType.none || _duration <= 0f)
			{
				Finish();
				return;
			}
			_elapsed -= _duration;
			if (loop == LoopType.pingPong)
				_forward = !_forward;
		}
		if (!_done)
		{
			float percent = _elapsed / _duration;
			Apply(_forward ? percent : 1f - percent);
		}
	}

	// Takes the start and end values (at the first frame after the delay; at once for the *From calls)
	// and replaces a running tween of the same kind.
	private void Begin()
	{
		_started = true;
		if (_kind != Kind.Value)
		{
			foreach (iTween other in gameObject.GetComponents<iTween>())
			{
				if (other != this && other._started && !other._done && other._kind == _kind)
					other.Dispose();
			}
		}

		Transform target = transform;
		float distance;
		switch (_kind)
		{
			case Kind.Move:
				_from = _local ? target.localPosition : target.position;
				distance = BeginVector(ReadVector("position", _from));
				if (_args["path"] is Vector3[] path && path.Length > 0)
					distance = BeginPath(path);
				break;
			case Kind.Scale:
				_from = target.localScale;
				distance = BeginVector(ReadVector("scale", _from));
				break;
			case Kind.Rotate:
				_from = _local ? target.localEulerAngles : target.rotation.eulerAngles;
				distance = BeginVector(ReadVector("rotation", _from));
				break;
			case Kind.Punch:
				_from = target.localScale;
				_to = ReadVector("amount", Vector3.zero);
				distance = _to.magnitude;
				break;
			default:
				_valueFrom = Parts(_args["from"]);
				_valueTo = Parts(_args["to"]);
				_valueType = _args["to"]?.GetType();
				distance = 0f;
				for (int i = 0; i < _valueFrom.Length && i < _valueTo.Length; i++)
					distance += (_valueTo[i] - _valueFrom[i]) * (_valueTo[i] - _valueFrom[i]);
				distance = (float)Math.Sqrt(distance);
				break;
		}

		if (_args.ContainsKey("time"))
			_duration = Number(_args["time"], 1f);
		else if (_args.ContainsKey("speed"))
			_duration = distance / Mathf.Max(Number(_args["speed"], 1f), 0.0001f);
		else
			_duration = 1f;

		if (_method == Method.From)
			Apply(0f);
	}

	// Sets _to from the call's values (given in the call; for By/Add relative to the start; for From the
	// values are the start and the current ones the end) and returns the distance to cover.
	private float BeginVector(Vector3 given)
	{
		Vector3 start = _from;
		switch (_method)
		{
			case Method.By when _kind == Kind.Scale:
				_to = Vector3.Scale(start, ReadVector("amount", Vector3.one));
				break;
			case Method.By when _kind == Kind.Rotate:
				_to = start + ReadVector("amount", Vector3.zero) * 360f;
				break;
			case Method.By:
			case Method.Add:
				_to = start + ReadVector("amount", Vector3.zero);
				break;
			case Method.From:
				_from = given;
				_to = start;
				break;
			default:
				_to = given;
				break;
		}
		if (_kind == Kind.Rotate && (_method == Method.To || _method == Method.From))
			_to = _from + new Vector3(DeltaAngle(_from.x, _to.x), DeltaAngle(_from.y, _to.y), DeltaAngle(_from.z, _to.z));
		return (_to - _from).magnitude;
	}

	// The points to move through: from the current position into the path ("movetopath", default true);
	// MoveFrom follows the path and ends where the target was.
	private float BeginPath(Vector3[] path)
	{
		List<Vector3> points = new List<Vector3>(path.Length + 1);
		if (_method == Method.From)
		{
			points.AddRange(path);
			if (points[points.Count - 1] != _from)
				points.Add(_from);
		}
		else
		{
			if (!(_args["movetopath"] is bool toPath) || toPath)
				points.Add(_from);
			points.AddRange(path);
		}
		_path = points.ToArray();
		float length = 0f;
		for (int i = 1; i < _path.Length; i++)
			length += Vector3.Distance(_path[i - 1], _path[i]);
		return length;
	}

	private void Apply(float percent)
	{
		float eased = _kind == Kind.Punch ? percent : Ease(_args["easetype"] is EaseType ease ? ease : EaseType.linear, percent);
		Transform target = transform;
		switch (_kind)
		{
			case Kind.Move:
				Vector3 position = _path != null ? PointOnPath(_path, eased) : _from + (_to - _from) * eased;
				if (_local)
					target.localPosition = position;
				else
					target.position = position;
				break;
			case Kind.Scale:
				target.localScale = _from + (_to - _from) * eased;
				break;
			case Kind.Rotate:
				Vector3 angles = _from + (_to - _from) * eased;
				if (_local)
					target.localEulerAngles = angles;
				else
					target.rotation = Quaternion.Euler(angles);
				break;
			case Kind.Punch:
				// A wobble that dies away and ends at the start scale.
				target.localScale = _from + _to * (Mathf.Sin(eased * Mathf.PI * 4f) * (1f - eased));
				break;
			default:
				float[] value = new float[Mathf.Min(_valueFrom.Length, _valueTo.Length)];
				for (int i = 0; i < value.Length; i++)
					value[i] = _valueFrom[i] + (_valueTo[i] - _valueFrom[i]) * eased;
				Send("onupdate", "onupdatetarget", Build(value));
				break;
		}
	}

	private void Finish()
	{
		Dispose();
		Send("oncomplete", "oncompletetarget", _args["oncompleteparams"]);
	}

	private void Dispose()
	{
		if (_done)
			return;
		_done = true;
		tweens.Remove(_args);
		Destroy(this);
	}

	// A tween whose target goes away (scene change, Destroy) leaves the list as well.
	private void OnDestroy() => tweens.Remove(_args);

	private void Send(string methodKey, string targetKey, object value)
	{
		if (!(_args[methodKey] is string method))
			return;
		GameObject receiver = _args[targetKey] as GameObject;
		if (receiver == null)
			receiver = gameObject;
		if (receiver != null)
			receiver.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
	}

	#endregion

	#region Values

	// The named vector (or the fallback), with "x", "y", "z" overriding single axes.
	private Vector3 ReadVector(string key, Vector3 fallback)
	{
		Vector3 result = _args[key] is Vector3 vector ? vector : fallback;
		result.x = Number(_args["x"], result.x);
		result.y = Number(_args["y"], result.y);
		result.z = Number(_args["z"], result.z);
		return result;
	}

	private static float Number(object value, float fallback) =>
		value is IConvertible ? Convert.ToSingle(value) : fallback;

	private static float[] Parts(object value)
	{
		switch (value)
		{
			case Vector3 v3: return new[] { v3.x, v3.y, v3.z };
			case Vector2 v2: return new[] { v2.x, v2.y };
			case Color c: return new[] { c.r, c.g, c.b, c.a };
			default: return new[] { Number(value, 0f) };
		}
	}

	private object Build(float[] value)
	{
		if (_valueType == typeof(Vector3))
			return new Vector3(value[0], value[1], value[2]);
		if (_valueType == typeof(Vector2))
			return new Vector2(value[0], value[1]);
		if (_valueType == typeof(Color))
			return new Color(value[0], value[1], value[2], value[3]);
		return value[0];
	}

	private static float DeltaAngle(float from, float to)
	{
		float delta = (to - from) % 360f;
		if (delta > 180f)
			delta -= 360f;
		else if (delta < -180f)
			delta += 360f;
		return delta;
	}

	private static float Ease(EaseType ease, float t)
	{
		switch (ease)
		{
			case EaseType.easeInQuad: return t * t;
			case EaseType.easeOutQuad: return 1f - (1f - t) * (1f - t);
			case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			case EaseType.easeInCubic: return t * t * t;
			case EaseType.easeOutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
			case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
			case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
			case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
			case EaseType.easeInCirc: return 1f - (float)Math.Sqrt(1f - t * t);
			case EaseType.easeOutCirc: return (float)Math.Sqrt(1f - (t - 1f) * (t - 1f));
			case EaseType.easeOutBack:
				const float overshoot = 1.70158f;
				return 1f + (overshoot + 1f) * (t - 1f) * (t - 1f) * (t - 1f) + overshoot * (t - 1f) * (t - 1f);
			default: return t;
		}
	}

	#endregion
}
