/*
 * Fetches server-side game variables from the "gamevars" section, either all of them or a single
 * one by name. Both public calls return at once with an empty result and a general error when
 * offline. Otherwise they run a coroutine that waits on the request, processes it with BRequest
 * and passes the result to the callback. Each variable is rebuilt as a dictionary that holds its
 * value under its own name and under "value", with the name under "name", and is then wrapped in a
 * GameVar.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.iOS;
using System;

public class BGameVars {

	private const string SECTION = "gamevars";
	private const string LIST = "list";
	private const string LOADSINGLE = "single";

	public BGameVars() {

	}

	public void List(Action<List<GameVar>, BResponse> callback)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			callback(new List<GameVar>(), BResponse.GeneralError("No internet connection"));
			return;
		}

		DorraviaServer.Instance.StartCoroutine(this.SendListRequest(callback));
	}

	public void LoadSingle(string name, Action<GameVar, BResponse> callback)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			callback(new GameVar(), BResponse.GeneralError("No internet connection"));
			return;
		}
		
		DorraviaServer.Instance.StartCoroutine(this.SendSingleRequest(name, callback));
	}
	
	internal IEnumerator SendListRequest(Action<List<GameVar>, BResponse> callback)
	{		
		WWW www = BRequest.Prepare(SECTION, LIST);
		yield return www;

		BResponse response = BRequest.Process(www);
		// data stays null on failure; the success test below comes first in the && chain, so it is
		// never dereferenced then.
		Dictionary<string, object> data = response.success ? response.json : null;
		List<GameVar> gameVars = new List<GameVar>();
		
		// All variables sit in a nested dictionary keyed by the server instance's PublicKey;
		// anything else yields an empty list.
		if (response.success && data.ContainsKey(DorraviaServer.Instance.PublicKey) && data[DorraviaServer.Instance.PublicKey] is IDictionary)
		{
			IDictionary gameVarsDictionary = (IDictionary)data[DorraviaServer.Instance.PublicKey];
			foreach (string name in gameVarsDictionary.Keys)
			{
				// Example: an entry "speed" with value 3 becomes {"speed": 3, "name": "speed",
				// "value": 3}.
				Dictionary<string, object> gamevar = new Dictionary<string, object>()
				{
					{ name, gameVarsDictionary[name] },
					{ "name", name },
					{ "value", gameVarsDictionary[name] }
				};
				gameVars.Add(new GameVar(gamevar));
			}
		}
		
		callback(gameVars, response);
		www.Dispose();
	}
	
	internal IEnumerator SendSingleRequest(string name, Action<GameVar, BResponse> callback)
	{		
		WWW www = BRequest.Prepare(SECTION, LOADSINGLE, new Dictionary<string, object>() { { "name", name } } );
		yield return www;
		
		BResponse response = BRequest.Process(www);

		Dictionary<string, object> data = response.success ? response.json : null;
		GameVar gameVar = new GameVar();
		
		// On failure, or when the reply lacks the requested name, the callback receives a
		// default-constructed GameVar.
		if (data != null && data is IDictionary && data.ContainsKey (name)) {
			Dictionary<string, object> gamevar = new Dictionary<string, object>()
			{
				{ name, data [name] },
				{ "name", name },
				{ "value", data [name] }
			};
			gameVar = new GameVar (gamevar);
		}
		
		callback(gameVar, response);
		www.Dispose();
	}
}
