/*
 * Leaderboard query options kept as dictionary entries, so an instance is posted as-is by
 * BLeaderboards.List. Each property reads or writes the key of the same name, and options.table is
 * also handed back to the caller's callback.
 */
using System.Collections.Generic;

public class BLeaderboardOptions : BDictionary {

	public BLeaderboardOptions() {

	}

	public string table {
		get { return GetString("table"); }
		set { SetProperty("table", value); }
	}

	public BDictionary filters {
		get { return GetDictionary("filters"); }
		set { SetProperty("filters", value); }
	}

	public List<string>	friendslist {
		get { return GetList<string>("friendslist"); }
		set { SetProperty("friendslist", value); }
	}
	
	public string playerid {
		get { return GetString("playerid"); }
		set { SetProperty("playerid", value); }
	}
	
	/// <summary>
	/// page and perpage are stored exactly as set; no range is enforced here.
	/// </summary>
	public int page {
		get { return GetInt("page"); }
		set { SetProperty("page", value); }
	}
	
	public int perpage {
		get { return GetInt("perpage"); }
		set { SetProperty("perpage", value); }
	}

	public int version {
		get { return GetInt("version"); }
		set { SetProperty("version", value); }
	}

}
