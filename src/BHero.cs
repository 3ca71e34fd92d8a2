/*
 * A player's hero on the server: its type (EHERO_TYPE as int), board level and unlocked skins.
 * heroID is given by the server.
 */
using System.Collections;
using System.Collections.Generic;

public class BHero : BDictionary {

	public BHero() {

	}

	public BHero(IDictionary data) : base(data) {

	}

	public string heroID {
		get { return GetString("heroID"); }
	}

	public string playerID {
		get { return GetString("playerID"); }
		set { SetProperty("playerID", value); }
	}

	public int type {
		get { return GetInt("type"); }
		set { SetProperty("type", value); }
	}

	public int level {
		get { return GetInt("level"); }
		set { SetProperty("level", value); }
	}

	public List<int> skins {
		get { return GetList<int>("skins"); }
		set { SetProperty("skins", value); }
	}
}
