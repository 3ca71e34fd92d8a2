/*
 * Fetches the server's current time as an integer through a coroutine run on
 * DorraviaServer.Instance, and reports it to a callback with a success flag.
 */
using UnityEngine;
using System.Collections;

public class BGameUtils {

	protected const string SECTION = "gameutils";
	protected const string TIME = "time";

	public BGameUtils() {}

	/// <summary>
	/// Gets the current time.
	/// </summary>
	/// <param name="callback">Callback.</param>
    public void Time(System.Action<int, bool> callback) {

		if(Application.internetReachability == NetworkReachability.NotReachable) {

            callback(-1, false);
			return;

		}

        DorraviaServer.Instance.StartCoroutine(SendTimeRequest(callback));

    }

    internal IEnumerator SendTimeRequest(System.Action<int, bool> callback) {

		WWW www = BRequest.Prepare(SECTION, TIME, null);

		yield return www;

		int timestamp = -1;

		if(!int.TryParse(www.text, out timestamp)) {

			callback(-1, false);

		}
		else {

			callback(timestamp, www.error == null);

		}

		www.Dispose();

	}

}
