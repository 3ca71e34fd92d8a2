/*
 * A player's profile on the server (Facebook data, max level, likes); creationDate and lastLogin are
 * set by the server.
 */
using System;
using System.Collections;

public class BPlayerProfile : BDictionary {

	public BPlayerProfile() {

	}

	/// <summary>
	/// Copies each entry of a decoded JSON object under its key's text; null data leaves the
	/// profile empty, and each getter then gives its type's default.
	/// </summary>
	public BPlayerProfile(IDictionary data) : base(data) {

	}

	public string playerID {
		get { return GetString("playerID"); }
		set { SetProperty("playerID", value); }
	}

	public string playerName {
		get { return GetString("playerName"); }
		set { SetProperty("playerName", value); }
	}

	public string playerGender {
		get { return GetString("playerGender"); }
		set { SetProperty("playerGender", value); }
	}

	public string playerBirthday {
		get { return GetString("playerBirthday"); }
		set { SetProperty("playerBirthday", value); }
	}

	public string playerFaceURL {
		get { return GetString("playerFaceURL"); }
		set { SetProperty("playerFaceURL", value); }
	}

	public string email {
		get { return GetString("email"); }
		set { SetProperty("email", value); }
	}

	/// <summary>
	/// Missing or null gives false; a decoded JSON true or false is already a bool and comes back
	/// unchanged.
	/// </summary>
	public bool facebookLike {
		get { return Get<bool>("facebookLike"); }
		set { SetProperty("facebookLike", value); }
	}

	public bool twitterFollow {
		get { return Get<bool>("twitterFollow"); }
		set { SetProperty("twitterFollow", value); }
	}

	public int maxLevel {
		get { return GetInt("maxLevel"); }
		set { SetProperty("maxLevel", value); }
	}

	/// <summary>
	/// Read-only here because the server sets it; the stored text is parsed as UTC, a text without
	/// a zone counting as UTC, and a missing value gives DateTime.MinValue.
	/// </summary>
	public DateTime creationDate {
		get { return Get<DateTime>("creationDate"); }
	}

	public DateTime lastLogin {
		get { return Get<DateTime>("lastLogin"); }
	}
}
