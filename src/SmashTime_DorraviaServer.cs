/*
 * The game's server object: DorraviaServer plus the clients of the sections this game uses. They are
 * made when ServerManager initializes the server.
 */
public class SmashTime_DorraviaServer : DorraviaServer {

	public BPlayerProfiles PlayerProfiles { get; private set; }
	public BLeaderboards Leaderboards { get; private set; }
	public BMessages Messages { get; private set; }
	public PHeroes Heroes { get; private set; }
	public BLevelFriends LevelFriends { get; private set; }
	public BGameEvents GameEvents { get; private set; }
	public BCodes Codes { get; private set; }
	public BSmashTimeUtils SmashTimeUtils { get; private set; }

	public static SmashTime_DorraviaServer GetInstance() {return (SmashTime_DorraviaServer)Instance;}

	public override void Initialize(string publickey, string privatekey, string apiurl) {
		PlayerProfiles = new BPlayerProfiles();
		Leaderboards = new BLeaderboards();
		Messages = new BMessages();
		Heroes = new PHeroes();
		LevelFriends = new BLevelFriends();
		GameEvents = new BGameEvents();
		Codes = new BCodes();
		SmashTimeUtils = new BSmashTimeUtils();

		base.Initialize(publickey, privatekey, apiurl);
	}
}
