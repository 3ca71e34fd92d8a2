/*
 * Level-friend options as dictionary entries; friendIDs maps to the lowercase key "friendids".
 */
using System.Collections.Generic;

public class BLevelFriendsOptions : BDictionary {

	public BLevelFriendsOptions() {

	}

	public string playerid {
		get { return GetString("playerid"); }
		set { SetProperty("playerid", value); }
	}
	
	public List<string>	friendIDs {
		get { return GetList<string>("friendids"); }
		set { SetProperty("friendids", value); }
	}
}
