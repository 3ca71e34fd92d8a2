/*
 * A friend whose help the player used in a level, and when.
 */
using System;
using System.Collections;

public class BLevelFriend {

	public string friendID;
	public DateTime timestamp;

	public BLevelFriend(IDictionary data) {
		BDictionary values = new BDictionary(data);
		friendID = values.GetString("friendID");
		timestamp = values.Get<DateTime>("timestamp");
	}
}
