/*
 * A player's score in one leaderboard table ("Level n"): points, stars and the hero used. When saved
 * it may carry the player's profile and friends list.
 */
using System.Collections;
using System.Collections.Generic;

public class BPlayerScore : BDictionary {

	public BPlayerScore() {

	}

	public BPlayerScore(IDictionary data) : base(data) {

	}

	public string table {
		get { return GetString("table"); }
		set { SetProperty("table", value); }
	}

	public string playerid {
		get { return GetString("playerid"); }
		set { SetProperty("playerid", value); }
	}

	public BPlayerProfile player {
		get { return Get<BPlayerProfile>("player"); }
		set { SetProperty("player", value); }
	}

	public int points {
		get { return GetInt("points"); }
		set { SetProperty("points", value); }
	}

	public int stars {
		get { return GetInt("stars"); }
		set { SetProperty("stars", value); }
	}

	public EHERO_TYPE hero {
		get { return Get<EHERO_TYPE>("hero"); }
		set { SetProperty("hero", value); }
	}

	public List<string> friendslist {
		get { return GetList<string>("friendslist"); }
		set { SetProperty("friendslist", value); }
	}

	public int version {
		get { return GetInt("version"); }
		set { SetProperty("version", value); }
	}
}
