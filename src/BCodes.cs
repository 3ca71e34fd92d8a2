/*
 * Checks a promo code on the server for the logged-in player; the server marks it used. The callback
 * always gets a BCode: the reward, or the error code (from the server, or GENERAL_ERROR when offline
 * or without a reply).
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class BCodes {

	private const string SECTION = "codes";
	private const string VALIDATE = "validate";

	public BCodes() {

	}

	public void Validate(string code, Action<BCode, BResponse> callback)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			BResponse response = BResponse.GeneralError("No internet connection");
			callback(new BCode() { errorCode = response.errorcode }, response);
			return;
		}

		Dictionary<string, object> data = new Dictionary<string, object>() {
			{ "code", code },
			{ "playerid", PlayerData.UserProfile.ID }
		};
		DorraviaServer.Instance.StartCoroutine(this.SendRequest(VALIDATE, data, callback));
	}

	private IEnumerator SendRequest(string action, Dictionary<string, object> postdata, Action<BCode, BResponse> callback)
	{
		WWW www = BRequest.Prepare(SECTION, action, postdata);
		yield return www;

		BResponse response = BRequest.Process(www);

		BCode code = new BCode() { errorCode = response.errorcode };
		if (response.success && response.json.ContainsKey("code") && response.json["code"] is IDictionary)
		{
			code = new BCode((IDictionary)response.json["code"]);
		}

		callback(code, response);
		www.Dispose();
	}
}
