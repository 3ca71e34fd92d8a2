/*
 * A player's face (profile picture) on the map, board or leaderboards. Setting ProfileID shows that
 * profile's picture now if it is loaded, else when ServerManager reports it loaded.
 */
using UnityEngine;

public class UserFace : MonoBehaviour
{
	public tk2dSprite picture;

	protected string _profileID;

	public string ProfileID
	{
		get { return _profileID; }
		set
		{
			_profileID = value;
			Profile profile = ServerManager.Instance.GetProfile(value);
			if (profile != null)
				SetFace(profile);
		}
	}

	protected void OnEnable()
	{
		ServerManager.EventProfileLoaded += SetFace;
	}

	protected void OnDisable()
	{
		ServerManager.EventProfileLoaded -= SetFace;
	}

	protected virtual void SetFace(Profile profile)
	{
		if (profile.ID.Equals(_profileID))
			profile.PictureIntoTexture(picture);
	}

	// An NPC's face, by sprite name.
	public void SetFace(string spriteName)
	{
		picture.SetSprite(spriteName);
	}
}
