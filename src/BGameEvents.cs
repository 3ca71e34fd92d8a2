/*
 * Client for the "events" section of the server API. Each public method checks network
 * reachability, builds a post dictionary (event id, the current player's id, and other fields) and
 * starts a coroutine on the shared server instance. With no connection, the callback runs at once
 * with an empty list and a general error, and nothing is sent. Two SendRequest overloads, chosen
 * by the callback's list type, wait for the WWW request and parse it through BRequest. They turn
 * each entry under the "events" key into a model object, invoke the callback, then dispose the
 * request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.iOS;
using System;

public class BGameEvents {
	
	private const string SECTION = "events";
	private const string LIST = "list";
	private const string LISTENDED = "listended";
	private const string LOADSCORES = "loadscores";
	private const string SINGLESAVE = "singlesave";
	private const string COLLECT = "collect";
	
	private const string EVENTID = "eventid";
	private const string PLAYERID = "playerid";
	private const string SCORE = "score";
	private const string HERO = "hero";
	private const string SINGLE = "single";
	private const string ENDED = "ended";
	private const string RANK = "rank";
	private const string NAME = "name";
	private const string LANGUAGE = "language";
	
	public BGameEvents() {

	}
	
	public void List(Action<List<BGameEvent>, BResponse> callback)
	{
		// The offline check comes before any request, so in that case the callback fires on the
		// caller's own stack rather than from a coroutine.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			callback(new List<BGameEvent>(), BResponse.GeneralError("No internet connection"));
			return;
		}

		// The current language is posted as its ToString() text.
		Dictionary<string, object> data = new Dictionary<string, object>() {
			{ LANGUAGE, LanguageManager.Instance.CurrentLanguage.ToString() }
		};
		DorraviaServer.Instance.StartCoroutine(this.SendRequest(LIST , data, callback));
	}
	
	public void ListEnded(Action<List<BGameEvent>, BResponse> callback)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			callback(new List<BGameEvent>(), BResponse.GeneralError("No internet connection"));
			return;
		}
		
		Dictionary<string, object> data = new Dictionary<string, object>() {
			{ PLAYERID, PlayerData.UserProfile.ID }
		};
		DorraviaServer.Instance.StartCoroutine(this.SendRequest(LISTENDED , data, callback));
	}
	
	public void LoadScores(int eventId, Action<List<BGameEventScore>, BResponse> callback, bool single = false, bool ended = false)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			callback(new List<BGameEventScore>(), BResponse.GeneralError("No internet connection"));
			return;
		}

		data.Add(EVENTID, eventId);
		data.Add(PLAYERID, PlayerData.UserProfile.ID);
		data.Add(SINGLE, single);
		data.Add(ENDED, ended);
		DorraviaServer.Instance.StartCoroutine(this.SendRequest(LOADSCORES , data, callback));
	}
	
	public void SingleSave(int eventId, int score, EHERO_TYPE hero, Action<List<BGameEventScore>, BResponse> callback)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			callback(new List<BGameEventScore>(), BResponse.GeneralError("No internet connection"));
			return;
		}
		
		data.Add(EVENTID, eventId);
		data.Add(PLAYERID, PlayerData.UserProfile.ID);
		data.Add(NAME, PlayerData.UserProfile.Name);
		data.Add(SCORE, score);
		// The hero enum is posted as its underlying integer value.
		data.Add(HERO, (int)hero);
		DorraviaServer.Instance.StartCoroutine(this.SendRequest(SINGLESAVE , data, callback));
	}
	
	public void Collect(int eventId, Action<List<BGameEventScore>, BResponse> callback)
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			callback(new List<BGameEventScore>(), BResponse.GeneralError("No internet connection"));
			return;
		}
		
		data.Add(EVENTID, eventId);
		data.Add(PLAYERID, PlayerData.UserProfile.ID);
		DorraviaServer.Instance.StartCoroutine(this.SendRequest(COLLECT , data, callback));
	}
	
	/// <summary>
	/// LoadScores, SingleSave and Collect reach this overload because their callback takes a
	/// List&lt;BGameEventScore&gt;.
	/// </summary>
	private IEnumerator SendRequest(string action, Dictionary<string, object> postdata, Action<List<BGameEventScore>, BResponse> callback)
	{		
		WWW www = BRequest.Prepare(SECTION, action, postdata);
		yield return www;
		
		BResponse response = BRequest.Process(www);

		Dictionary<string, object> data = response.json;
		List<BGameEventScore> gameEvents = new List<BGameEventScore>();
		
		// Unlike the BGameEvent overload, this one does not test response.success, so any "events"
		// list in the JSON is parsed whatever the outcome.
		if (data.ContainsKey(SECTION) && data[SECTION] is IList)
		{
			foreach (IDictionary gameEvent in (IList)data[SECTION])
			{
				gameEvents.Add(new BGameEventScore(gameEvent));
				// Copies a rank to the top level of response.json, and the first one wins: with
				// entries ranked 5 then 7, response.json["rank"] becomes 5. A top-level rank that
				// is already there is never overwritten.
				if (gameEvent.Contains(RANK) && !response.json.ContainsKey(RANK))
				{
					response.json.Add(RANK, gameEvent[RANK]);
				}
			}
		}
		
		callback(gameEvents, response);
		// The request is disposed only after the callback returns.
		www.Dispose();
	}
	
	/// <summary>
	/// List and ListEnded reach this overload; it yields events only from a successful response and
	/// an empty list otherwise.
	/// </summary>
	private IEnumerator SendRequest(string action, Dictionary<string, object> postdata, Action<List<BGameEvent>, BResponse> callback)
	{		
		WWW www = BRequest.Prepare(SECTION, action, postdata);
		yield return www;
		
		BResponse response = BRequest.Process(www);

		Dictionary<string, object> data = response.json;
		List<BGameEvent> gameEvents = new List<BGameEvent>();
		
		if (response.success && data.ContainsKey(SECTION) && data[SECTION] is IList)
		{
			foreach (IDictionary gameEvent in (IList)data[SECTION])
			{
				gameEvents.Add(new BGameEvent(gameEvent));
			}
		}
		
		callback(gameEvents, response);
		www.Dispose();
	}
}
