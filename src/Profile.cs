/*
 * Holds a player's profile and fills UI sprites and text meshes with the player's picture and name
 * once those are available. Sprites asked to show the picture before it has loaded are queued, and
 * the first sprite queued calls ServerManager's DownloadImage. UpdateImages later applies the
 * picture to every queued sprite and raises EventImagesUpdated. Text meshes asked to show an empty
 * name are queued the same way and are filled when Name is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Profile {

    string				m_name;
	string				m_imageURL;
	List<tk2dSprite>	m_imagesUpdate;
	List<tk2dTextMesh>	m_textsUpdate;

	#region API

	public event Action EventImagesUpdated;
	public string		ID { get; private set; }
	public string		Gender { get; private set; }
	public string		Birthday { get; private set; }
	/// <summary>
	/// The getter prefers the URL built from ID. The setter stores a value only while the getter
	/// returns null, so with no ID the first non-null value sticks.
	/// </summary>
	public string		ImageURL { get { return GetImageUrl () ?? m_imageURL; } set { if (ImageURL == null) m_imageURL = value; } }
	public bool			FacebookLike { get; private set; }
	public bool			TwitterFollow { get; private set; }
	public string		Email { get; private set; }
	public Texture2D	Image { get; set; }
	public tk2dSprite[] ImagesUpdate { get { return m_imagesUpdate.ToArray (); } }
	public List<String>	Friends { get; set; }
	public int			MaxLevel { get; private set; }
	public DateTime		Created{ get; private set; }
	public DateTime		LastLogin { get; private set; }
    public string       Name {
		get { return m_name; }
		// Setting the name writes it, followed by two spaces, into every waiting text mesh and
		// then empties the queue, so each mesh is filled once.
		set { 
			m_name = value; 
			for (int i = 0; i < m_textsUpdate.Count; ++i) {
				m_textsUpdate[i].text = Name + "  ";
				m_textsUpdate [i].Commit ();
			}
			m_textsUpdate.Clear();
		}
	}
	
	public string GetImageUrl() {
        return ID != null ? "http://graph.facebook.com/" + ID + "/picture" : null;
	}

	public void SyncData(int maxLevel, bool facebookLike, bool twitterFollow, DateTime created, DateTime login) {
		// Each flag is ORed with PlayerData's flag, so once either side is true the profile
		// reports true.
		FacebookLike	= PlayerData.FacebookLike || facebookLike;
		TwitterFollow	= PlayerData.TwitterFollow || twitterFollow;
		MaxLevel		= maxLevel;
		Created			= created;
		LastLogin		= login;
    }

	public Profile (string id, string displayName, string gender, string birthday, string imageURL, bool facebookLike, bool twitterFollow, string email) {
		ID				= id;
		m_name			= displayName;
		Gender			= gender;
		Birthday		= birthday;
        ImageURL        = GetImageUrl();
		FacebookLike	= facebookLike;
		TwitterFollow	= twitterFollow;
		Email			= email;
		Image			= new Texture2D (1, 1);
		m_imagesUpdate	= new List<tk2dSprite>();
		m_textsUpdate	= new List<tk2dTextMesh>();
		Friends			= new List<String>();
		MaxLevel		= 0;
		Created			= DateTime.Now;
		LastLogin		= DateTime.Now;
    }

	public Profile(BPlayerProfile profile) {
		ID				= profile.playerID;
		m_name			= profile.playerName;
		Gender			= profile.playerGender;
		Birthday		= profile.playerBirthday;
		ImageURL		= GetImageUrl();
		FacebookLike	= PlayerData.FacebookLike || profile.facebookLike;
		TwitterFollow	= PlayerData.TwitterFollow || profile.twitterFollow;
		Email			= profile.email;
		Image			= new Texture2D (1, 1);
		m_imagesUpdate	= new List<tk2dSprite>();
		m_textsUpdate	= new List<tk2dTextMesh>();
		Friends			= new List<String>();
		MaxLevel		= profile.maxLevel;
		Created			= profile.creationDate;
		LastLogin		= profile.lastLogin;
	}

    #region Images

    public void UpdateImages() {
		for (int i = 0; i < m_imagesUpdate.Count; ++i) {
			PictureIntoTexture (m_imagesUpdate[i]);
		}
		m_imagesUpdate.Clear ();

		if (EventImagesUpdated != null)
			EventImagesUpdated ();
	}
	
	public void PictureIntoTexture(tk2dSprite sprite) {
		if (sprite == null || sprite.GetComponent<MeshFilter> () == null)
			return;

		Mesh			mesh = sprite.GetComponent<MeshFilter> ().mesh;
		
		// A width above 1 means the 1x1 placeholder from the constructor has been replaced. Only
		// four-vertex quads have their UVs reset to cover the whole texture.
		if (Image.width > 1 && mesh.uv.Length == 4) {
			mesh.uv = new Vector2[]{new Vector2 (0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1)};
			sprite.GetComponent<Renderer> ().material.mainTexture = Image;
        }
        else if (!m_imagesUpdate.Contains(sprite)) {
            m_imagesUpdate.Add(sprite);
	        // Only the first queued sprite requests the download, so one request serves the whole
	        // batch until UpdateImages clears the queue.
	        if (m_imagesUpdate.Count == 1)
		        ServerManager.Instance.DownloadImage(this);
		}
	}
	#endregion Images

	public void NameIntoText(tk2dTextMesh text) {
		if (!string.IsNullOrEmpty (Name)) {
			text.text = Name + "  ";
			text.Commit ();
			return;
		}
		// With no name yet, the mesh is queued once and blanked until the Name setter fills it.
		if(!m_textsUpdate.Contains(text))
			m_textsUpdate.Add (text);
		text.text = string.Empty;
		text.Commit ();
	}

	#endregion API
}
