// Stand-in for the AdColony Unity plugin (AdColony, AdColonyAd): once Configure has named the zones, each
// zone has a video ready (reported through OnAdAvailabilityChange); ShowVideoAd plays it to the end at
// once: OnVideoStarted, OnV4VCResult (success, one unit of the zone's reward) and
// OnVideoFinishedWithInfo with a shown ad. Each step is logged.
using System.Collections.Generic;
using UnityEngine;

public class AdColonyAd
{
	public bool shown;
}

public class AdColony : MonoBehaviour
{
	public delegate void VideoStartedDelegate();
	public delegate void VideoFinishedWithInfoDelegate(AdColonyAd ad);
	public delegate void AdAvailabilityChangeDelegate(bool available, string zoneId);
	public delegate void V4VCResultDelegate(bool success, string name, int amount);

	public static VideoStartedDelegate OnVideoStarted;
	public static VideoFinishedWithInfoDelegate OnVideoFinishedWithInfo;
	public static AdAvailabilityChangeDelegate OnAdAvailabilityChange;
	public static V4VCResultDelegate OnV4VCResult;

	static readonly List<string> _zones = new List<string>();

	static AdColony()
	{
		EngineHost.ResetHooks.Add(_zones.Clear);
	}

	public static void Configure(string app_version, string app_id, params string[] zone_ids)
	{
		Debug.Log("[AdColony] configured " + app_id + " " + app_version);
		foreach (string zone in zone_ids)
		{
			_zones.Add(zone);
			if (OnAdAvailabilityChange != null)
				OnAdAvailabilityChange(true, zone);
		}
	}

	public static bool IsVideoAvailable(string zone_id)
	{
		return _zones.Contains(zone_id);
	}

	public static bool ShowVideoAd(string zone_id)
	{
		if (!IsVideoAvailable(zone_id))
			return false;
		Debug.Log("[AdColony] video of zone " + zone_id + " played to the end");
		if (OnVideoStarted != null)
			OnVideoStarted();
		if (OnV4VCResult != null)
			OnV4VCResult(true, zone_id, 1);
		if (OnVideoFinishedWithInfo != null)
			OnVideoFinishedWithInfo(new AdColonyAd { shown = true });
		return true;
	}
}
