/*
 * Shows the new high-score popup, listing the arena high score in the arena scene and the current
 * game score elsewhere. On enable it moves the hero into the popup's container on the UI layer and
 * plays a happy animation and sounds. Share posts a screenshot and logs fb_share on success. For
 * unregistered players, Share pushes the popup aside until a social popup's close event brings it
 * back. Close, reached through SharedScore after a successful share, plays the exit clip, then
 * returns the hero to its old position and layer, destroys the popup and raises EventClosed.
 */
using System;
using UnityEngine;

public class HighScorePopup : AnimatedMenu
{
    #region PrivateConstants
    private const float _DORRAVIA_INIT_ROTATION = -60f;
    private const float _BANNER_INIT_Z = -0.37f;
    private const float _BANNER_FINAL_Z = -0.06f;
    private const float _DORRAVIA_EXTRA_Z = 0.03f;
    /// <summary>
    /// Horizontal shift that moves the popup off screen while the social popup is shown.
    /// </summary>
    private const float _SOCIAL_OFFSET = 9999f;
    /// <summary>
    /// Local x that ResetPosition restores after a social popup closes.
    /// </summary>
    private const float _ORIGINAL_POS = 100f;
    #endregion

    #region Public Events
    /// <summary>
    /// Raised once, just after the popup destroys itself at the end of Close.
    /// </summary>
    public static event Action EventClosed;
    #endregion

    #region Inspector Variables
    public tk2dTextMesh scoreLabel;
    public GameObject sparks;
    public GameObject dorravia;
    public Transform banner;
    public Transform heroContainer;
    #endregion

    #region Private Variables
    private Vector3 _originalHeroPosition;
    private Transform _heroTransform;
    #endregion

    #region Enable/Disable
    protected override void OnEnable()
    {
        // All three handlers are removed in OnDisable, so they act only while the popup is active.
        SocialNetworkPlugin.EventShared += SharedScore;
        SocialPopup.EventClosed += ResetPosition;
        SocialPopupSimple.EventClosed += ResetPosition;

        var score = Loader.CurrentScene == ESCENE.ARENA ? ArenaManager.GetInstance().CurrentArena.HighScore : GameManager.Instance.CurrentScore;

        // Group separators are replaced by spaces, so 1234567 shows as "1 234 567".
        scoreLabel.text = score.ToString("#,0").Replace(',', ' ');

        sparks.SetActive(false);
        // Sets the banner and Dorravia to their opening depths; Close moves both to other depths
        // before the exit clip.
        banner.localPosition = new Vector3(banner.localPosition.x, banner.localPosition.y, _BANNER_INIT_Z);
        dorravia.transform.localPosition = new Vector3(dorravia.transform.localPosition.x, dorravia.transform.localPosition.y, -0.4F);

        // Transforming Player
        _heroTransform = GameManager.Instance.Hero.transform;
        // Saves the hero's world position so that Close can put it back after unparenting.
        _originalHeroPosition = _heroTransform.position;
        _heroTransform.parent = heroContainer;
        _heroTransform.localScale = Vector3.one;
        // Offsets the hero by -0.01 on each axis inside the container.
        _heroTransform.localPosition = Vector3.zero - (Vector3.one * 0.01F);
        SystemManager.SetLayerRecursive(_heroTransform, LayerMask.NameToLayer("UI"));

        // Playing Sounds
        GameManager.Instance.Hero.PlayMenuAnimation(EHERO_ANIMATION.HAPPY);
        // Sounds wait for Dorravia's start delay so that they line up with its entrance.
        SystemManager.Instance.TimeExecution(dorravia.GetComponent<AnimatedUI>().startDelay, () =>
            {
                SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_DORRAVIA_HAPPY, ESOUND_TYPE.FX);
                SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_HIGHSCORE, ESOUND_TYPE.FX);
            });
    }

    private void OnDisable()
    {
        SocialNetworkPlugin.EventShared -= SharedScore;
        SocialPopup.EventClosed -= ResetPosition;
        SocialPopupSimple.EventClosed -= ResetPosition;
    }
    #endregion

    #region Private Methods
    private void SharedScore(bool success)
    {
        // A failed share only logs a warning, and the popup stays open.
        if (success)
            Close();
        else
            Debug.LogWarning("There Was a Problem Sharing to Facebook");
    }

    void Close()
    {
        banner.localPosition = new Vector3(banner.localPosition.x, banner.localPosition.y, _BANNER_FINAL_Z);
        dorravia.transform.localPosition = new Vector3(dorravia.transform.localPosition.x, dorravia.transform.localPosition.y, -0.09F);

        var anim = GetComponent<Animation>();
        anim.Play("HighScorePopUp Exit");

        // The hero is restored only after the exit clip ends; destroying the popup first would
        // also destroy the hero, which is still its child.
        SystemManager.Instance.TimeExecution(anim["HighScorePopUp Exit"].length, () =>
            {
                _heroTransform.parent = null;
                _heroTransform.position = _originalHeroPosition;
                SystemManager.SetLayerRecursive(_heroTransform, LayerMask.NameToLayer("Default"));
                Destroy(gameObject);

                if (EventClosed != null)
                    EventClosed();
            });
    }
    #endregion

    #region Animation Methods
    void Share()
    {
        SocialNetworkPlugin.Instance.ShareScreenshot(LanguageManager.Instance.GetText(30503).Text, LanguageManager.Instance.GetText(30504).Text,
            check =>
            {
                if (check)
                {
                    var dataString = new System.Collections.Generic.Dictionary<string, string>
                { { "a_site", GameManager.Instance.GameMode == EGAME_MODE.LEVEL ? "level score" : "arena score" } };
                    var dataFloat = new System.Collections.Generic.Dictionary<string, double>
                { { "m_level", SmashTime_AnalyticsPlugin.GetInstance().GetLevelOrArena(false) } };
                    AnalyticsPlugin.Instance.RegisterEvent("fb_share", dataString, dataFloat);
                }
            });

        // Moves the popup aside for players without a social registration. ResetPosition brings it
        // back when SocialPopup or SocialPopupSimple closes.
        if (!PlayerData.IsSocialRegistered)
            transform.localPosition += Vector3.right * _SOCIAL_OFFSET;
    }

    void EnableSparkles()
    {
        sparks.SetActive(true);
        // Rewinds the spark animation so that it plays from the start each time.
        sparks.GetComponent<Animation>().Rewind();
    }

    void RotateDorravia()
    {
        // Rotates Dorravia from -60° on z back to its current rotation over 1.1 s.
        iTween.RotateFrom(dorravia, iTween.Hash("z", _DORRAVIA_INIT_ROTATION, "time", 1.1F));
    }

    void ResetPosition()
    {
        // Restores only x and keeps the current y and z.
        transform.localPosition = new Vector3(_ORIGINAL_POS, transform.localPosition.y, transform.localPosition.z);
    }
    
    #endregion
}
