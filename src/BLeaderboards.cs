/*
 * Saves and lists leaderboard scores in the "leaderboards" section. Public calls fail early when
 * the device is offline or PlayerData.Cracked is set, calling back synchronously with an empty
 * list and a general error. Otherwise they start a coroutine. Both coroutines post the given
 * object as the request dictionary and turn each entry of a successful "scores" array into a
 * BPlayerScore. They also pass the caller's table name through to the callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.iOS;
using System;

public class BLeaderboards {

	private const string SECTION = "leaderboards";
	private const string SAVE = "save";
	private const string LIST = "list";

	public BLeaderboards() {

	}

	public void Save(BScores scores, Action<List<BPlayerScore>, string, BResponse> callback)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable || PlayerData.Cracked)
		{
			// The table name comes from the first score, so scores.scores must hold at least one
			// entry even on this early-exit path.
			callback(new List<BPlayerScore>(), scores.scores[0].table, BResponse.GeneralError("No internet connection"));
			return;
		}

		DorraviaServer.Instance.StartCoroutine(this.SendSaveRequest(scores, scores.scores[0].table, callback));
	}
	
	public void Save(BPlayerScore score, Action<List<BPlayerScore>, string, BResponse> callback)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable || PlayerData.Cracked)
		{
			callback(new List<BPlayerScore>(), score.table, BResponse.GeneralError("No internet connection"));
			return;
		}

		DorraviaServer.Instance.StartCoroutine(this.SendSaveRequest(score, score.table, callback));
	}

	public void List(BLeaderboardOptions options, Action<List<BPlayerScore>, string, BResponse> callback)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable || PlayerData.Cracked)
		{
			callback(new List<BPlayerScore>(), options.table, BResponse.GeneralError("No internet connection"));
			return;
		}

		DorraviaServer.Instance.StartCoroutine(this.SendListRequest(options, options.table, callback));
	}
	
	/// <summary>
	/// postdata is the scores or options object itself, so its current entries make up the request
	/// body.
	/// </summary>
	private IEnumerator SendSaveRequest(Dictionary<string, object> postdata, string table, Action<List<BPlayerScore>, string, BResponse> callback)
	{		
		WWW www = BRequest.Prepare(SECTION, SAVE, postdata);
		yield return www;
		
		BResponse response = BRequest.Process(www);

		Dictionary<string, object> data = response.json;
		List<BPlayerScore> scores = new List<BPlayerScore>();
		
		// A failed response, or one without a "scores" list, leaves the list empty; the callback
		// still runs.
		if (response.success && data.ContainsKey("scores") && data["scores"] is IList)
		{
            foreach (IDictionary score in (IList)data["scores"])
			{
                scores.Add(new BPlayerScore(score));
			}
		}
		
		callback(scores, table, response);
		www.Dispose();
	}
	
	private IEnumerator SendListRequest(Dictionary<string, object> postdata, string table, Action<List<BPlayerScore>, string, BResponse> callback)
	{		
		WWW www = BRequest.Prepare(SECTION, LIST, postdata);
		yield return www;
		
		BResponse response = BRequest.Process(www);

		Dictionary<string, object> data = response.json;
		List<BPlayerScore> scores = new List<BPlayerScore>();
		
		if (response.success && data.ContainsKey("scores") && data["scores"] is IList)
		{
			foreach (IDictionary score in (IList)data["scores"])
			{
				scores.Add(new BPlayerScore(score));
			}
		}

		callback(scores, table, response);
		www.Dispose();
	}

}
