/*
 * Talks to the "players" section: sync, save and load of player profiles. Sync posts the player's
 * scores together with the hero list and app version. From a successful reply it rebuilds the
 * profile, messages, scores and heroes, and hands all four plus the response to one five-argument
 * callback. Save posts a single profile and returns the server's copy; Load posts query options
 * and returns a profile list. Each call checks reachability first and calls back at once with
 * empty results and a general error when offline.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.iOS;
using System;

public class BPlayerProfiles {
	
	private const string SECTION = "players";
	private const string SAVE = "save";
	private const string LOAD = "load";
	private const string SYNC = "sync";
	
	public BPlayerProfiles() {
		
	}
	
	public void Sync(BScores scores, List<BHero> heroes, Action<BPlayerProfile, List<BMessage>, List<BPlayerScore>, List<BHero>, BResponse> callback)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			callback(new BPlayerProfile(), new List<BMessage>(), new List<BPlayerScore>(), new List<BHero>(), BResponse.GeneralError("No internet connection"));
			return;
		}
		
		// When PlayerData.Cracked is set, the sync still runs, but the caller's BScores object is
		// changed in place: its score list is emptied and maxLevel is forced to 1.
		if (PlayerData.Cracked) {
            scores.scores = new List<BPlayerScore>();
            scores.player.maxLevel = 1;
		}

		DorraviaServer.Instance.StartCoroutine(this.SendSyncRequest(scores, heroes, callback));
	}
	
	public void Save(BPlayerProfile player, Action<BPlayerProfile, BResponse> callback)
	{
		// Save also refuses to run when PlayerData.Cracked is set, and reports the same general
		// error.
		if (Application.internetReachability == NetworkReachability.NotReachable || PlayerData.Cracked)
		{
			callback(new BPlayerProfile(), BResponse.GeneralError("No internet connection"));
			return;
		}
		
		DorraviaServer.Instance.StartCoroutine(this.SendSaveRequest(player, callback));
	}
	
	public void Load(BPlayerProfileOptions options, Action<List<BPlayerProfile>, BResponse> callback)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			callback(new List<BPlayerProfile>(), BResponse.GeneralError("No internet connection"));
			return;
		}
		
		DorraviaServer.Instance.StartCoroutine(this.SendLoadRequest(options, callback));
	}
	
	private IEnumerator SendSaveRequest(Dictionary<string, object> postdata, Action<BPlayerProfile, BResponse> callback)
	{		
		WWW www = BRequest.Prepare(SECTION, SAVE, postdata);
		yield return www;
		
		BResponse response = BRequest.Process(www);
		// On failure the callback gets a null profile, not an empty one as Sync gives. On success,
		// a "player" value that is not a dictionary is passed on as null through the as-cast.
		BPlayerProfile player = !response.success ? null : new BPlayerProfile(response.json["player"] as IDictionary);
		
		callback(player, response);
		www.Dispose();
	}

	/// <summary>
	/// Adds keys to the caller's dictionary with Dictionary.Add, which throws if "heroes" or
	/// "version" is already present, so the same BScores object cannot be synced twice unchanged.
	/// </summary>
	private IEnumerator SendSyncRequest(Dictionary<string, object> postdata, List<BHero> inputHeroes, Action<BPlayerProfile, List<BMessage>, List<BPlayerScore>, List<BHero>, BResponse> callback)
	{		
		// Send also heroes data
		postdata.Add("heroes", inputHeroes);
		// Application.version is Unity's application version string.
		postdata.Add("version", Application.version);

		WWW www = BRequest.Prepare(SECTION, SYNC, postdata);
		yield return www;

		// The defaults are created before parsing, so even a failed sync calls back with non-null
		// collections.
		BPlayerProfile player = new BPlayerProfile();
		List<BMessage> messages = new List<BMessage>();
		List<BPlayerScore> scores = new List<BPlayerScore>();
		List<BHero> heroes = new List<BHero>();

		BResponse response = BRequest.Process(www);
		Dictionary<string, object> data = response.json;

		if (response.success)
		{
			// A "player" value that is not a dictionary reaches the BPlayerProfile constructor as
			// null.
			if (data.ContainsKey("player")) {
				player = new BPlayerProfile(data["player"] as IDictionary);
			}

			if (data.ContainsKey("messages") && data["messages"] is IList)
			{
				foreach (IDictionary message in (IList)data["messages"])
				{
					messages.Add(new BMessage(message));
				}
			}

			if (data.ContainsKey("scores") && data["scores"] is IList)
			{
				foreach (IDictionary score in (IList)data["scores"])
				{
					scores.Add(new BPlayerScore(score));
				}
			}

			if (data.ContainsKey("heroes") && data["heroes"] is IList)
			{
				foreach (IDictionary hero in (IList)data["heroes"])
				{
					heroes.Add(new BHero(hero));
				}
			}
		}

		// The request is disposed after the callback returns.
		callback(player, messages, scores, heroes, response);
		www.Dispose();
	}

	private IEnumerator SendLoadRequest(Dictionary<string, object> postdata, Action<List<BPlayerProfile>, BResponse> callback)
	{		
		WWW www = BRequest.Prepare(SECTION, LOAD, postdata);
		yield return www;
		
		BResponse response = BRequest.Process(www);
		
		Dictionary<string, object> data = response.json;
		List<BPlayerProfile> profiles = new List<BPlayerProfile>();
		
		if (response.success && data.ContainsKey(SECTION) && data[SECTION] is IList)
		{
			foreach (IDictionary profile in (IList)data[SECTION])
			{
				profiles.Add(new BPlayerProfile(profile));
			}
		}
		
		callback(profiles, response);
		www.Dispose();
	}

	/// <summary>
	/// Inside this class, Action with five type arguments binds to this nested delegate, so Sync's
	/// callback has this type.
	/// </summary>
	public delegate void Action<T1, T2, T3, T4, T5>(T1 p1, T2 p2, T3 p3, T4 p4, T5 p5);
}
