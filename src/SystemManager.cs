/*
 * The global manager carried by the RuntimePrefabs/GameAssets/SystemManager prefab (as its game
 * subclass SmashTime_SystemManager). It survives scene changes, brings up the other global prefabs
 * (plugins, main HUD, main notification), holds the two tk2d cameras (the persistent main camera
 * and the UI camera of the current scene), runs small timed callbacks as coroutines and offers the
 * easing functions and colour/layer helpers the rest of the code shares.
 */
using UnityEngine;
using System;
using System.Collections;

public abstract class SystemManager : MonoBehaviour
{
	// World x where the UI of a game scene lives (UI camera, caught hero, game over hero).
	public const float UI_X_OFFSET = 100f;

	public tk2dCamera mainCamera;
	public tk2dCamera uiCamera;

	private static SystemManager _instance;
	public static SystemManager Instance
	{
		get
		{
			_instance = _instance == null ? FindObjectOfType(typeof(SystemManager)) as SystemManager : _instance;
			return _instance;
		}
	}

	protected void Awake()
	{
		DontDestroyOnLoad(gameObject);

		string[] globalPrefabs = { ResourceData.MAIN_PLUGINS_PREFAB, ResourceData.MAIN_HUD_PREFAB, ResourceData.MAIN_NOTIFICATIONS_PREFAB };
		for (int i = 0; i < globalPrefabs.Length; i++)
		{
			GameObject global = Instantiate(Resources.Load<GameObject>(globalPrefabs[i]));
			global.transform.parent = transform;
		}
	}

	public abstract void ShakeMainCamera(float startZoom, float time);

	#region TIMED EXECUTION
	public void TimeExecution(float seconds, Action action)
	{
		StartCoroutine(TimeCoroutine(seconds, action));
	}

	public void NextFramesExecution(int frames, Action action)
	{
		StartCoroutine(FramesCoroutine(frames, action));
	}

	public void EndFrameExecution(Action action)
	{
		StartCoroutine(EndFrameCoroutine(action));
	}

	// iTween removes stopped tweens only at the end of the frame, so the action waits one frame.
	public void iTweenStop(GameObject target, Action action)
	{
		iTween.Stop(target);
		NextFramesExecution(1, action);
	}

	private IEnumerator TimeCoroutine(float seconds, Action action)
	{
		yield return new WaitForSeconds(seconds);
		action();
	}

	private IEnumerator FramesCoroutine(int frames, Action action)
	{
		for (int i = 0; i < frames; i++)
		{
			yield return null;
		}
		action();
	}

	private IEnumerator EndFrameCoroutine(Action action)
	{
		yield return new WaitForEndOfFrame();
		action();
	}
	#endregion

	#region HELPERS
	public static void SetColors(GameObject obj, Color color, bool multiply = false)
	{
		foreach (tk2dBaseSprite sprite in obj.GetComponentsInChildren<tk2dBaseSprite>(true))
		{
			sprite.color = multiply ? sprite.color * color : color;
		}

		foreach (tk2dTextMesh text in obj.GetComponentsInChildren<tk2dTextMesh>(true))
		{
			text.color = multiply ? text.color * color : color;
		}
	}

	public static void SetLayerRecursive(Transform root, int layer)
	{
		root.gameObject.layer = layer;
		foreach (Transform child in root)
		{
			SetLayerRecursive(child, layer);
		}
	}
	#endregion

	#region EASING
	// Every easing goes from start (value 0) to end (value 1).
	public static float EaseMethod(EEASE_TYPE type, float start, float end, float value)
	{
		return start + (end - start) * Ease(type, Mathf.Clamp01(value));
	}

	public static float Linear(float start, float end, float value)
	{
		return EaseMethod(EEASE_TYPE.LINEAR, start, end, value);
	}

	public static float EaseOutQuad(float start, float end, float value)
	{
		return EaseMethod(EEASE_TYPE.EASE_OUT_QUAD, start, end, value);
	}

	public static float EaseOutCubic(float start, float end, float value)
	{
		return EaseMethod(EEASE_TYPE.EASE_OUT_CUBIC, start, end, value);
	}

	public static float EaseOutSine(float start, float end, float value)
	{
		return EaseMethod(EEASE_TYPE.EASE_OUT_SINE, start, end, value);
	}

	public static float EaseOutBack(float start, float end, float value)
	{
		return EaseMethod(EEASE_TYPE.EASE_OUT_BACK, start, end, value);
	}

	public static float EaseOutBounce(float start, float end, float value)
	{
		return EaseMethod(EEASE_TYPE.EASE_OUT_BOUNCE, start, end, value);
	}

	// Progress (0 at the start, 1 at the end) of the curve at time t in [0, 1].
	private static float Ease(EEASE_TYPE type, float t)
	{
		switch (type)
		{
			case EEASE_TYPE.EASE_IN_QUAD: return EaseIn(t, 2);
			case EEASE_TYPE.EASE_OUT_QUAD: return EaseOut(t, 2);
			case EEASE_TYPE.EASE_INOUT_QUAD: return EaseInOut(t, 2);
			case EEASE_TYPE.EASE_IN_CUBIC: return EaseIn(t, 3);
			case EEASE_TYPE.EASE_OUT_CUBIC: return EaseOut(t, 3);
			case EEASE_TYPE.EASE_INOUT_CUBIC: return EaseInOut(t, 3);
			case EEASE_TYPE.EASE_IN_QUART: return EaseIn(t, 4);
			case EEASE_TYPE.EASE_OUT_QUART: return EaseOut(t, 4);
			case EEASE_TYPE.EASE_INOUT_QUART: return EaseInOut(t, 4);
			case EEASE_TYPE.EASE_IN_QUINT: return EaseIn(t, 5);
			case EEASE_TYPE.EASE_OUT_QUINT: return EaseOut(t, 5);
			case EEASE_TYPE.EASE_INOUT_QUINT: return EaseInOut(t, 5);
			case EEASE_TYPE.EASE_IN_SINE: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
			case EEASE_TYPE.EASE_OUT_SINE: return Mathf.Sin(t * Mathf.PI / 2f);
			case EEASE_TYPE.EASE_INOUT_SINE: return (1f - Mathf.Cos(t * Mathf.PI)) / 2f;
			case EEASE_TYPE.EASE_IN_EXPO: return t == 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
			case EEASE_TYPE.EASE_OUT_EXPO: return t == 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
			case EEASE_TYPE.EASE_INOUT_EXPO: return t < 0.5f ? Ease(EEASE_TYPE.EASE_IN_EXPO, t * 2f) / 2f : 0.5f + Ease(EEASE_TYPE.EASE_OUT_EXPO, t * 2f - 1f) / 2f;
			case EEASE_TYPE.EASE_IN_CIRC: return 1f - Mathf.Pow(1f - t * t, 0.5f);
			case EEASE_TYPE.EASE_OUT_CIRC: return Mathf.Pow(1f - (t - 1f) * (t - 1f), 0.5f);
			case EEASE_TYPE.EASE_INOUT_CIRC: return t < 0.5f ? Ease(EEASE_TYPE.EASE_IN_CIRC, t * 2f) / 2f : 0.5f + Ease(EEASE_TYPE.EASE_OUT_CIRC, t * 2f - 1f) / 2f;
			case EEASE_TYPE.EASE_IN_BOUNCE: return 1f - Bounce(1f - t);
			case EEASE_TYPE.EASE_OUT_BOUNCE: return Bounce(t);
			case EEASE_TYPE.EASE_INOUT_BOUNCE: return t < 0.5f ? (1f - Bounce(1f - t * 2f)) / 2f : 0.5f + Bounce(t * 2f - 1f) / 2f;
			case EEASE_TYPE.EASE_IN_BACK: return Back(t);
			case EEASE_TYPE.EASE_OUT_BACK: return 1f - Back(1f - t);
			case EEASE_TYPE.EASE_INOUT_BACK: return t < 0.5f ? Back(t * 2f) / 2f : 0.5f + (1f - Back(2f - t * 2f)) / 2f;
			case EEASE_TYPE.EASE_IN_ELASTIC: return 1f - Elastic(1f - t);
			case EEASE_TYPE.EASE_OUT_ELASTIC: return Elastic(t);
			case EEASE_TYPE.EASE_INOUT_ELASTIC: return t < 0.5f ? (1f - Elastic(1f - t * 2f)) / 2f : 0.5f + Elastic(t * 2f - 1f) / 2f;
			// A punch swings around the start and settles back on it.
			case EEASE_TYPE.PUNCH: return Mathf.Sin(t * Mathf.PI * 6f) * (1f - t);
			// A spring overshoots the end and settles on it.
			case EEASE_TYPE.SPRING: return (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
			default: return t;
		}
	}

	private static float EaseIn(float t, int power)
	{
		return Mathf.Pow(t, power);
	}

	private static float EaseOut(float t, int power)
	{
		return 1f - Mathf.Pow(1f - t, power);
	}

	private static float EaseInOut(float t, int power)
	{
		return t < 0.5f ? EaseIn(t * 2f, power) / 2f : 0.5f + EaseOut(t * 2f - 1f, power) / 2f;
	}

	// Four falling arcs of shrinking height, each ending on 1.
	private static float Bounce(float t)
	{
		const float n = 7.5625f;
		const float d = 2.75f;

		if (t < 1f / d) return n * t * t;
		if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
		if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
		t -= 2.625f / d;
		return n * t * t + 0.984375f;
	}

	// Pulls back about 10 % below the start before moving on.
	private static float Back(float t)
	{
		const float overshoot = 1.70158f;
		return t * t * ((overshoot + 1f) * t - overshoot);
	}

	private static float Elastic(float t)
	{
		if (t == 0f || t == 1f) return t;
		return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
	}
	#endregion
}
