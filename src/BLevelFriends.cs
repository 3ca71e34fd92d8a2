/*
 * Saves and loads the current player's level-friend list in the "level_friends" section. Both
 * calls post PlayerData.UserProfile.ID as "playerid"; when offline they call back at once with an
 * empty list and a general error. The shared coroutine waits on the request, converts each entry
 * of a successful "level_friends" array into a BLevelFriend, calls back, then disposes the
 * request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.iOS;
using System;

public class BLevelFriends {

	private const string SECTION = "level_friends";
	private const string SAVE = "save";
	private const string LOAD = "load";

	public BLevelFriends() {

	}

	public void Save(List<string> levelFriendIds, Action<List<BLevelFriend>, BResponse> callback)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			callback(new List<BLevelFriend>(), BResponse.GeneralError("No internet connection"));
			return;
		}

		// The id list is posted under "friendids", the same key BLevelFriendsOptions uses.
		Dictionary<string, object> data = new Dictionary<string, object>() {
			{ "playerid", PlayerData.UserProfile.ID },
			{ "friendids", levelFriendIds }
		};
		DorraviaServer.Instance.StartCoroutine(this.SendRequest(SAVE, data, callback));
	}
	
	public void Load(Action<List<BLevelFriend>, BResponse> callback)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			callback(new List<BLevelFriend>(), BResponse.GeneralError("No internet connection"));
			return;
		}

		Dictionary<string, object> data = new Dictionary<string, object>() { { "playerid", PlayerData.UserProfile.ID } };
		DorraviaServer.Instance.StartCoroutine(this.SendRequest(LOAD, data, callback));
	}
	
	private IEnumerator SendRequest(string action, Dictionary<string, object> postdata, Action<List<BLevelFriend>, BResponse> callback)
	{		
		WWW www = BRequest.Prepare(SECTION, action, postdata);
		yield return www;
		
		BResponse response = BRequest.Process(www);
		
		Dictionary<string, object> data = response.json;
		List<BLevelFriend> levelFriends = new List<BLevelFriend>();
		
		// Save goes through the same parsing, so its callback gets whatever level-friend list the
		// server returns.
		if (response.success && data.ContainsKey(SECTION) && data[SECTION] is IList)
		{
			foreach (IDictionary levelFriend in (IList)data[SECTION])
			{
				levelFriends.Add(new BLevelFriend(levelFriend));
			}
		}
		
		callback(levelFriends, response);
		www.Dispose();
	}
}
