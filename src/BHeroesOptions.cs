/*
 * Hero query options stored as dictionary entries. Each property reads or writes the lowercase key
 * of its own name, so an instance can serve directly as request data.
 */
using System.Collections.Generic;

public class BHeroesOptions : BDictionary {

	public BHeroesOptions() {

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

	public int type {
		get { return GetInt("type"); }
		set { SetProperty("type", value); }
	}
}
