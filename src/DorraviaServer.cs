/*
 * The game's link to its server: keeps the keys and the API address that ServerManager passes to
 * Initialize (BRequest reads them for every request) and is the object on which the B* clients run
 * their request coroutines. GameVars and GameUtils are the sections every game has.
 */
using UnityEngine;

public class DorraviaServer : MonoBehaviour {

	private static DorraviaServer _instance;

	public static DorraviaServer Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType(typeof(DorraviaServer)) as DorraviaServer;
			}

			if (_instance == null) {
				// None in the scene: the server object makes itself and lives across scenes. It is the
				// game's own subclass, which ServerManager reaches through SmashTime_DorraviaServer.GetInstance().
				GameObject serverObject = new GameObject("DorraviaServer");
				DontDestroyOnLoad(serverObject);
				_instance = serverObject.AddComponent<SmashTime_DorraviaServer>();
			}

			return _instance;
		}
	}

	public string PublicKey { get; private set; }
	public string PrivateKey { get; private set; }
	public string ApiUrl { get; private set; }

	public BGameVars GameVars { get; private set; }
	public BGameUtils GameUtils { get; private set; }

	public virtual void Initialize(string publickey, string privatekey, string apiurl) {
		PublicKey = publickey;
		PrivateKey = privatekey;
		ApiUrl = apiurl;

		GameVars = new BGameVars();
		GameUtils = new BGameUtils();
	}
}
