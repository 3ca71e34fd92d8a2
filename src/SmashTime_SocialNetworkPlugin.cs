/*
 * The game's social network plugin: keeps the signed-in user's profile as PlayerData.UserProfile
 * (a SmashTime_Profile, as SmashTime_ServerManager expects) with its friends' ids. Until the player
 * has collected the sign-in reward, signing in goes through the social popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class SmashTime_SocialNetworkPlugin : SocialNetworkPlugin
{
	// The friends request may answer before or after the profile is kept.
	private List<string> _friendIDs = new List<string>();

	public static SmashTime_SocialNetworkPlugin GetInstance()
	{
		return (SmashTime_SocialNetworkPlugin)Instance;
	}

	public override void Connect()
	{
		if (Connected || PlayerData.IsSocialRegistered)
			base.Connect();
		else
			Instantiate(Resources.Load(ResourceData.SOCIAL_POPUP_PREFAB));
	}

	// The social popup's connect button.
	public void SocialPopUpForceConnect()
	{
		base.Connect();
	}

	protected override void PostUpdatePlayerProfile(Profile profile)
	{
		PlayerData.UserProfile = new SmashTime_Profile(profile.ID, profile.Name, profile.Gender, profile.Birthday, profile.ImageURL, profile.FacebookLike, profile.TwitterFollow, profile.Email) { Friends = _friendIDs };

		base.PostUpdatePlayerProfile(profile);
	}

	protected override void PostFriendsCallback(List<Profile> profiles)
	{
		_friendIDs = profiles.ConvertAll(friend => friend.ID);
		if (PlayerData.UserProfile != null)
			PlayerData.UserProfile.Friends = _friendIDs;

		base.PostFriendsCallback(profiles);
	}
}
