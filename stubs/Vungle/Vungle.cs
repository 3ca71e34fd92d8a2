// Stand-in for the Vungle Unity plugin (Vungle, AdFinishedEventArgs): after init a video is always
// ready (adPlayableEvent(true)); playAdWithOptions plays it to the end at once: onAdStartedEvent, then
// onAdFinishedEvent with a completed view of the whole video. Each step is logged.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdFinishedEventArgs : EventArgs
{
	public bool IsCompletedView { get; set; }
	public double TimeWatched { get; set; }
	public double TotalDuration { get; set; }
}

public class Vungle
{
	// Length in seconds of the stand-in video.
	const double VideoLength = 30;

	static bool _initialized;

	public static event Action onAdStartedEvent;
	public static event Action<AdFinishedEventArgs> onAdFinishedEvent;
	public static event Action<bool> adPlayableEvent;

	static Vungle()
	{
		EngineHost.ResetHooks.Add(() => _initialized = false);
	}

	public static void init(string androidAppId, string iosAppId, string winAppId = "")
	{
		_initialized = true;
		Debug.Log("[Vungle] init " + androidAppId);
		if (adPlayableEvent != null)
			adPlayableEvent(true);
	}

	public static bool isAdvertAvailable()
	{
		return _initialized;
	}

	public static void playAdWithOptions(Dictionary<string, object> options)
	{
		if (!_initialized)
			return;
		Debug.Log("[Vungle] video played to the end");
		if (onAdStartedEvent != null)
			onAdStartedEvent();
		if (onAdFinishedEvent != null)
			onAdFinishedEvent(new AdFinishedEventArgs { IsCompletedView = true, TimeWatched = VideoLength, TotalDuration = VideoLength });
	}
}
