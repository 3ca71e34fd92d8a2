/*
 * Pairs a friend's ID with a timestamp, given directly or copied from a BLevelFriend.
 */
using System;

public class LevelFriend {

	#region API

	public string	FriendID { get; private set; }
	public DateTime	Timestamp { get; private set; }

	#endregion API

	public LevelFriend(string friendID, DateTime timestamp) {
		FriendID = friendID;
		Timestamp = timestamp;
	}

	public LevelFriend(BLevelFriend levelfriend) {
		FriendID = levelfriend.friendID;
		Timestamp = levelfriend.timestamp;
	}
}
