/*
 * Holds one player's social profile: identity strings, a placeholder image, a friend list, and
 * creation and login times. Only the image and friends can be changed from outside, and the
 * picture address is derived from the ID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SocialProfile
{
    public SocialProfile(string id, string displayName, string gender, string birthday, string email)
    {
        ID = id;
        Name = displayName;
        Gender = gender;
        Birthday = birthday;
        Email = email;

        // A 1x1 texture and an empty list mean Image and Friends start non-null.
        Image = new Texture2D(1, 1);
        Friends = new List<string>();

        Created = DateTime.Now;
        LastLogin = DateTime.Now;
    }

    public SocialProfile()
    {
        ID = string.Empty;
        Name = string.Empty;
        Gender = string.Empty;
        Birthday = string.Empty;
        Email = string.Empty;

        Image = new Texture2D(1, 1);
        Friends = new List<string>();

        Created = DateTime.Now;
        LastLogin = DateTime.Now;
    }

    public string ID { get; protected set; }

    public string Gender { get; protected set; }

    public string Birthday { get; protected set; }

    public string Email { get; protected set; }

    public Texture2D Image { get; set; }

    public List<string> Friends { get; set; }

    public DateTime Created { get; protected set; }

    public DateTime LastLogin { get; protected set; }

    public string Name { get; protected set; }

    public string GetImageUrl()
    {
        // The parameterless constructor sets ID to a non-null value, so only a null id passed to
        // the other constructor yields null here.
        return ID != null ? "http://graph.facebook.com/" + ID + "/picture" : null;
    }
}
