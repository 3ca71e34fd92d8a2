/*
 * Saves a hero or loads heroes for a set of profiles through the "heroes" section. When offline,
 * both calls return at once with an empty list and a general error. Otherwise they share one
 * coroutine that waits on the request, turns each entry of a successful "heroes" array into a
 * BHero, calls back and disposes the request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.iOS;
using System;

public class PHeroes {

	private const string SECTION = "heroes";
	private const string SAVE = "save";
	private const string LOAD = "load";

	public PHeroes() {

	}

	public void Save(BHero hero, Action<List<BHero>, BResponse> callback)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			callback(new List<BHero>(), BResponse.GeneralError("No internet connection"));
			return;
		}

		// The BHero itself is posted as the request dictionary.
		DorraviaServer.Instance.StartCoroutine(this.SendRequest(SAVE, hero, callback));
	}

	public void Load(List<string> profileIDs, Action<List<BHero>, BResponse> callback)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			callback(new List<BHero>(), BResponse.GeneralError("No internet connection"));
			return;
		}

		// The profile ids are posted as a list under "profileids", the key BHeroesOptions also
		// uses.
		Dictionary<string, object> data = new Dictionary<string, object>() { { "profileids", profileIDs } };
		DorraviaServer.Instance.StartCoroutine(this.SendRequest(LOAD, data, callback));
	}

	private IEnumerator SendRequest(string action, Dictionary<string, object> postdata, Action<List<BHero>, BResponse> callback)
	{		
		WWW www = BRequest.Prepare(SECTION, action, postdata);
		yield return www;
		
		BResponse response = BRequest.Process(www);
		
		Dictionary<string, object> data = response.json;
		List<BHero> heroes = new List<BHero>();
		
		// A failed reply, or one with no "heroes" list, yields an empty list; the callback still
		// runs.
		if (response.success && data.ContainsKey(SECTION) && data[SECTION] is IList)
		{
			foreach (IDictionary hero in (IList)data[SECTION])
			{
				heroes.Add(new BHero(hero));
			}
		}
		
		callback(heroes, response);
		www.Dispose();
	}
}
