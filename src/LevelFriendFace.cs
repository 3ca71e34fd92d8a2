/*
 * Drives one friend tile in a selection list: it shows the friend's picture and name, switches
 * between selected and unselected backgrounds, or greys the tile and shows a cooldown timer.
 * SetUser must run first, since it caches the face renderer and mesh filter that DisableLoading
 * uses when ServerManager reports this friend's picture as downloaded.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LevelFriendFace : MonoBehaviour
{
    #region Constants
    private const int _DAYS_TEXT_ID = 10016;
    #endregion

    #region Public properties
    public tk2dSprite face;
    public tk2dTextMesh friendName;
    public tk2dTextMesh timer;
    public GameObject checkBox;
    public GameObject backgroundOn;
    public GameObject backgroundOff;
    public GameObject backgroundDisabled;
    public GameObject loadingIcon;

    public Profile Profile { get; private set; }

    /// <summary>
    /// A tile counts as available while its disabled background is hidden.
    /// </summary>
    public bool IsAvailable
    {
        get { return !backgroundDisabled.activeInHierarchy; }
    }
    #endregion

    #region Private properties
    private MeshRenderer _renderer;
    private MeshFilter _filter;
    #endregion

    #region MonoBehaviour methods
    void OnEnable()
    {
        ServerManager.EventDownloadedTexture += DisableLoading;
    }

    void OnDisable()
    {
        ServerManager.EventDownloadedTexture -= DisableLoading;
    }
    #endregion

    #region Public methods
    public void SetUser(Profile newProfile)
    {
        _renderer = face.GetComponent<MeshRenderer>();
        _filter = face.GetComponent<MeshFilter>();

        Profile = newProfile;
        Profile.PictureIntoTexture(face);
        Profile.NameIntoText(friendName);
        // Pending image updates mean the picture is still loading, so it stays hidden behind the
        // icon.
        if (Profile.ImagesUpdate.Length > 0)
        {
            _renderer.enabled = false;
            loadingIcon.SetActive(true);
        }
        else
        {
            _renderer.enabled = true;
            loadingIcon.SetActive(false);
            SystemManager.SetColors(face.transform.parent.gameObject, backgroundDisabled.activeInHierarchy ? new Color(1f, 1f, 1f, 0.5f) : Color.white, false);
        }
    }

    public void Toggle()
    {
        // Flips the selection based on which background is showing.
        Toggle(!backgroundOn.activeInHierarchy);
    }

    /// <summary>
    /// Selecting either way also clears any unavailable state and restores full opacity.
    /// </summary>
    public void Toggle(bool value)
    {
        backgroundOff.SetActive(!value);
        backgroundOn.SetActive(value);
        checkBox.SetActive(true);
        backgroundDisabled.SetActive(false);
        SystemManager.SetColors(face.transform.parent.gameObject, Color.white, false);
    }

    public void SetUnavailable(TimeSpan timeSpan)
    {
        SystemManager.SetColors(face.transform.parent.gameObject, new Color(1f, 1f, 1f, 0.5f), false);
        checkBox.SetActive(false);
        backgroundOff.SetActive(false);
        backgroundOn.SetActive(false);
        backgroundDisabled.SetActive(true);
        timer.gameObject.SetActive(true);

        // One day or more shows whole days after the localized label; less shows hours and
        // two-digit minutes, e.g. 5 hours 7 minutes gives 5:07.
        timer.text = timeSpan.TotalDays >= 1 ? LanguageManager.Instance.GetText(_DAYS_TEXT_ID).Text + ": " + timeSpan.Days : (int)timeSpan.TotalHours + ":" + timeSpan.Minutes.ToString("00");
    }
    #endregion

    #region Private methods
    private void DisableLoading(string id)
    {
        if (!id.Equals(Profile.ID)) { return; }

        _renderer.enabled = true;
        loadingIcon.SetActive(false);

        // Tints every vertex of the face mesh directly, half transparent when the tile is
        // disabled.
        Color color = backgroundDisabled.activeInHierarchy ? new Color(1f, 1f, 1f, 0.5f) : Color.white;
        List<Color> col = new List<Color>();
        for (int i = 0; i < _filter.mesh.vertexCount; i++)
        {
            col.Add(color);
        }
        _filter.mesh.colors = col.ToArray();
    }
    #endregion
}
