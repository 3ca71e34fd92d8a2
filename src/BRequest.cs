/*
 * Builds the requests to the game's server and reads its replies.
 * A request is a POST to <api url>/<section>/<action> with the form fields "publickey" (the game's
 * public key), "data" (the post data as a JSON object, "{}" when there is none) and "hash" (HMAC-SHA256
 * of "data" keyed with the private key, lowercase hex). The reply is a JSON object with "success",
 * "errorcode" and "errormessage" beside the action's own fields.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

public class BRequest {

	public static WWW Prepare(string section, string action, Dictionary<string, object> postdata = null) {

		DorraviaServer server = DorraviaServer.Instance;
		string data = BJSON.JsonEncode(postdata ?? new Dictionary<string, object>());

		WWWForm form = new WWWForm();
		form.AddField("publickey", server.PublicKey);
		form.AddField("data", data);
		form.AddField("hash", Sign(data, server.PrivateKey));

		return new WWW(server.ApiUrl + "/" + section + "/" + action, form);

	}

	public static BResponse Process(WWW www) {

		if (!string.IsNullOrEmpty(www.error))
			return BResponse.GeneralError(www.error);

		Dictionary<string, object> json = BJSON.JsonDecode(www.text) as Dictionary<string, object>;
		if (json == null)
			return BResponse.GeneralError("Invalid reply from server");

		return new BResponse(json);

	}

	private static string Sign(string data, string privatekey) {

		using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(privatekey))) {
			byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(data));
			return System.BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant();
		}

	}
}
