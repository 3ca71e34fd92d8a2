/*
 * Creates, loads and deletes player messages in the "messages" section. Each public call checks
 * reachability and, when offline, calls back at once with an empty list and a general error.
 * Otherwise it hands an action name and a post dictionary to one coroutine. That coroutine waits
 * on the request, builds a BMessage from each entry of a successful "messages" array, calls back
 * and disposes the request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.iOS;
using System;

public class BMessages {

	private const string SECTION = "messages";
	private const string CREATE = "create";
	private const string LOAD = "load";
	private const string DELETE = "delete";

	public BMessages() {

	}

	public void Create(BMessage message, Action<List<BMessage>, BResponse> callback)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			callback(new List<BMessage>(), BResponse.GeneralError("No internet connection"));
			return;
		}

		
		// The BMessage itself is posted as the request dictionary, so its current entries become
		// the body.
		DorraviaServer.Instance.StartCoroutine(this.SendRequest(CREATE, message, callback));
	}
	
	public void Load(string playerID, Action<List<BMessage>, BResponse> callback)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			callback(new List<BMessage>(), BResponse.GeneralError("No internet connection"));
			return;
		}

		Dictionary<string, object> data = new Dictionary<string, object>() { { "playerid", playerID } };
		DorraviaServer.Instance.StartCoroutine(this.SendRequest(LOAD, data, callback));
	}

	public void Delete(string messageID, Action<List<BMessage>, BResponse> callback)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			callback(new List<BMessage>(), BResponse.GeneralError("No internet connection"));
			return;
		}
		
		// Delete needs only the message id; the player is not sent.
		Dictionary<string, object> data = new Dictionary<string, object>() { { "messageid", messageID } };
		DorraviaServer.Instance.StartCoroutine(this.SendRequest(DELETE, data, callback));
	}
	
	private IEnumerator SendRequest(string action, Dictionary<string, object> postdata, Action<List<BMessage>, BResponse> callback)
	{		
		WWW www = BRequest.Prepare(SECTION, action, postdata);
		yield return www;
		
		BResponse response = BRequest.Process(www);
		
		Dictionary<string, object> data = response.json;
		List<BMessage> messages = new List<BMessage>();
		
		// Create and Delete share this parsing, so their callbacks also get any "messages" list
		// the server returns.
		if (response.success && data.ContainsKey(SECTION) && data[SECTION] is IList)
		{
			foreach (IDictionary message in (IList)data[SECTION])
			{
				messages.Add(new BMessage(message));
			}
		}
		
		callback(messages, response);
		www.Dispose();
	}
}
