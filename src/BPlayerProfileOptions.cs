/*
 * Player profile query options as dictionary entries; properties map to the keys "filters",
 * "profileids" and "playerid", and BPlayerProfiles.Load posts an instance unchanged.
 */
using System.Collections.Generic;

public class BPlayerProfileOptions : BDictionary {

	public BPlayerProfileOptions() {

	}

	public BDictionary filters {
		get { return GetDictionary("filters"); }
		set { SetProperty("filters", value); }
	}

	public List<string>	profileids {
		get { return GetList<string>("profileids"); }
		set { SetProperty("profileids", value); }
	}

	public string playerid {
		get { return GetString("playerid"); }
		set { SetProperty("playerid", value); }
	}
}
