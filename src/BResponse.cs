/*
 * A reply of the game's server: success flag, error code and message, and the whole JSON object (the
 * clients read their lists from it). GeneralError stands for a request that got no usable reply.
 */
using System.Collections.Generic;

public class BResponse {

	public const int GENERAL_ERROR = -1;

	public bool success;
	public int errorcode;
	public string errormessage;
	public Dictionary<string, object> json;

	public BResponse(Dictionary<string, object> json) {
		BDictionary reply = new BDictionary(json);

		this.json = json;
		success = reply.Get<bool>("success");
		errorcode = reply.GetInt("errorcode");
		errormessage = reply.GetString("errormessage");
	}

	public static BResponse GeneralError(string message) {
		BResponse response = new BResponse(new Dictionary<string, object>());
		response.errorcode = GENERAL_ERROR;
		response.errormessage = message;
		return response;
	}
}
