/*
 * Asks the server to delete stored documents: Delete fails at once when offline, otherwise a
 * coroutine on DorraviaServer.Instance sends the options as post data and passes the processed
 * reply to the callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BDocuments {

	private const string SECTION = "documents";

	private const string DELETE = "delete";

	public BDocuments() {
	}

	public void Delete(BDocumentOptions options, System.Action<BResponse> callback) {

		if(Application.internetReachability == NetworkReachability.NotReachable) {

			callback(BResponse.GeneralError("No internet connection"));
			// Returning here means no request is started, and the callback runs once,
			// synchronously, before Delete returns.
			return;

		}

		DorraviaServer.Instance.StartCoroutine(SendDeleteRequest(
			SECTION, DELETE,
			options,
			callback
        ));

	}

    private IEnumerator SendDeleteRequest(string section, string action, Dictionary<string, object> postdata, System.Action<BResponse> callback) {

        WWW www = BRequest.Prepare(section, action, postdata);

        yield return www;

        BResponse response = BRequest.Process(www);

        callback(response);
        www.Dispose();

    }

}
