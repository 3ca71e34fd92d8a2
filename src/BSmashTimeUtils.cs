/*
 * Lists from the server for this game: partner discounts (image URL, link to open) and arena event
 * banners (banner name, image URL), each as key/value pairs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class BSmashTimeUtils {

	private const string SECTION = "utils";
	private const string DISCOUNTS = "discounts";
	private const string BANNERS = "banners";

	public BSmashTimeUtils() {

	}

	public void Discounts(Action<List<KeyValuePair<string, string>>, bool> callback)
	{
		// Each pair is an item's "image" field with its "url" field, from the reply's "discounts"
		// list.
		Request(DISCOUNTS, "image", "url", callback);
	}

	public void GetBanners(Action<List<KeyValuePair<string, string>>, bool> callback)
	{
		// Pairs each banner's "name" with its "image".
		Request(BANNERS, "name", "image", callback);
	}

	private void Request(string action, string key, string value, Action<List<KeyValuePair<string, string>>, bool> callback)
	{
		// Offline, the callback runs at once with an empty list and false, and no request is made.
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			callback(new List<KeyValuePair<string, string>>(), false);
			return;
		}

		DorraviaServer.Instance.StartCoroutine(this.SendRequest(action, key, value, callback));
	}

	private IEnumerator SendRequest(string action, string key, string value, Action<List<KeyValuePair<string, string>>, bool> callback)
	{
		WWW www = BRequest.Prepare(SECTION, action);
		yield return www;

		BResponse response = BRequest.Process(www);
		List<KeyValuePair<string, string>> links = new List<KeyValuePair<string, string>>();

		// The list sits under the action's own name; a failed reply, or one without that list,
		// still reaches the callback with an empty list, and the flag is the server's success.
		if (response.success && response.json.ContainsKey(action) && response.json[action] is IList)
		{
			foreach (IDictionary link in (IList)response.json[action])
			{
				// Each item has to be a JSON object holding both fields; their values are turned
				// to text.
				links.Add(new KeyValuePair<string, string>(link[key].ToString(), link[value].ToString()));
			}
		}

		// The request is disposed only after the callback has run.
		callback(links, response.success);
		www.Dispose();
	}
}
