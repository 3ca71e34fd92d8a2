/*
 * The game's social network plugin: keeps the signed-in user's profile as PlayerData.UserProfile
 * (a SmashTime_Profile, as SmashTime_ServerManager expects) and its friends' ids.
 */
using System.Collections.Generic;

public class SmashTime_SocialNetworkPlugin : SocialNetworkPlugin
{
	public static SmashTime_SocialNetworkPlugin GetInstance()
	{
		return (SmashTime_SocialNetworkPlugin)Instance;
	}

	// The social popup's connect button.
	public void SocialPopUpForceConnect()
	{
		Connect();
	}

	protected override void PostUpdatePlayerProfile(Profile profile)
	{
		PlayerData.UserProfile = new SmashTime_Profile(profile.ID, profile.Name, profile.Gender, profile.Birthday, profile.ImageURL, profile.FacebookLike, profile.TwitterFollow, profile.Email);

		base.PostUpdatePlayerProfile(profile);
	}

	protected override void PostFriendsCallback(List<Profile> profiles)
	{
		PlayerData.UserProfile.Friends = profiles.ConvertAll(friend => friend.ID);

		base.PostFriendsCallback(profiles);
	}
}
