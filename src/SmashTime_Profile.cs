/*
 * The game's player profile: the one kept by SmashTime_ServerManager for the player and friends.
 */
public class SmashTime_Profile : Profile
{
	public SmashTime_Profile(string id, string displayName, string gender, string birthday, string imageURL, bool facebookLike, bool twitterFollow, string email)
		: base(id, displayName, gender, birthday, imageURL, facebookLike, twitterFollow, email)
	{
	}

	public SmashTime_Profile(BPlayerProfile profile) : base(profile)
	{
	}
}
