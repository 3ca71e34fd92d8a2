/*
 * Fills one leaderboard row from a score entry: rank text shrunk by digit count, the name or a
 * localized text for the local user, the grouped score, an avatar, a hero portrait and frame
 * colors. For signed-in users the avatar is fetched through Profile.PictureIntoTexture and stays
 * hidden behind a loading icon. While enabled, the row listens to
 * ServerManager.EventDownloadedTexture and shows the picture when the downloaded id matches its
 * player.
 */
using System.Collections.Generic;
using UnityEngine;

public class LeaderboardPlayerFace : MonoBehaviour
{
    #region Constants
    private const int _TOP_PLAYER_LIMIT = 3;
    private const float _SCALE_FACTOR = 0.8f;
    private const int _RANK_LIMIT = 999;
    private const int _YOU_ID = 10030;

    private readonly Dictionary<EHERO_TYPE, string> _HERO_FACES = new Dictionary<EHERO_TYPE, string>()
    {
        {EHERO_TYPE.AGNES, "hero_agnes"},
        {EHERO_TYPE.ANIKI_BOBO, "hero_anikibobo"},
        {EHERO_TYPE.HAKA, "hero_haka"},
        {EHERO_TYPE.ZOE, "hero_zoe"},
        {EHERO_TYPE.SEBASTIAN, "hero_sebastian"},
        {EHERO_TYPE.TUCCA, "hero_tucca"},
        {EHERO_TYPE.HOGAR, "hero_hogar"},
        {EHERO_TYPE.CATRINA, "hero_catrina"}
    };
    #endregion

    #region Public properties
    public tk2dTextMesh rankText;
    public tk2dTextMesh nameText;
    public tk2dTextMesh scoreText;
    public tk2dSprite playerFace;
    public tk2dSprite heroFace;
    public List<tk2dBaseSprite> backgrounds;
    public List<tk2dSprite> ornaments;
    public GameObject loadingIcon;
    public Renderer crown;

    /// <summary>
    /// Rank last passed to SetInfo; LeaderboardContainer reads it to pick the neighbouring score
    /// when recycling rows.
    /// </summary>
    public int Rank { get; private set; }
    #endregion

    #region Private properties
    private bool _notAtlas;
    private string _playerId;
    private List<Renderer> _ornamentRenderers;
    #endregion

    #region MonoBehaviour methods
    void Awake()
    {
        // Renderers are cached in the same order as ornaments, so both lists share indices.
        _ornamentRenderers = new List<Renderer>();
        for (int i = 0; i < ornaments.Count; i++)
        {
            _ornamentRenderers.Add(ornaments[i].GetComponent<Renderer>());
        }
    }

    void OnEnable()
    {
        ServerManager.EventDownloadedTexture += DisableLoading;
    }

    void OnDisable()
    {
        ServerManager.EventDownloadedTexture -= DisableLoading;
    }
    #endregion

    #region Update management methods
    public void SetInfo(int rank, string name, int score, string playerId, EHERO_TYPE hero, Color? color = null, Color? ornamentColor = null, Material mat = null, bool isNPC = false)
    {
        _playerId = playerId;

        Rank = rank;
        // Ranks above 999 are shown in thousands with one decimal, e.g. 1500 becomes 1.5k.
        string displayRank = Rank <= _RANK_LIMIT ? rank.ToString() : string.Format("{0:0.0}k", Rank / 1000d);
        int numbers = displayRank.Length;

        crown.enabled = rank <= _TOP_PLAYER_LIMIT;

        rankText.text = displayRank;
        // Each extra character scales the text by 0.8: two digits give 0.8, and 1.5k gives 0.8
        // cubed, 0.512.
        rankText.transform.localScale = Vector3.one * Mathf.Pow(_SCALE_FACTOR, numbers - 1);
        nameText.text = PlayerData.UserProfile != null && _playerId == PlayerData.UserProfile.ID
            ? LanguageManager.Instance.GetText(_YOU_ID).Text
            : name;
        // Groups thousands and turns comma separators into spaces, e.g. 12345 becomes 12 345 where
        // the culture groups with commas.
        scoreText.text = score.ToString("#,0").Replace(',', ' ');

        _notAtlas = true;
        if (PlayerData.UserProfile != null && !isNPC)
        {
            Profile profile = new Profile(_playerId, string.Empty, string.Empty, string.Empty, string.Empty, false, false, string.Empty);
            profile.PictureIntoTexture(playerFace);
            // The picture stays hidden until DisableLoading receives this player's id.
            playerFace.GetComponent<MeshRenderer>().enabled = false;
            loadingIcon.SetActive(true);
        }
        else
        {
            loadingIcon.SetActive(false);
            if (isNPC)
            {
                // NPC ids name a sprite directly; other rows without a profile keep their current
                // face sprite.
                playerFace.SetSprite(playerId);
                playerFace.GetComponent<MeshRenderer>().enabled = true;
            }
        }

        // Undefined hero values fall back to PlayerData.INITIAL_HERO before the lookup.
        if (!System.Enum.IsDefined(typeof(EHERO_TYPE), hero)) { hero = PlayerData.INITIAL_HERO; }
        heroFace.SetSprite(_HERO_FACES[hero]);

        // Without a color, the backgrounds keep whatever tint the row had before.
        if (color != null)
        {
            for (int i = 0; i < backgrounds.Count; i++)
            {
                backgrounds[i].color = (Color)color;
            }
        }

        for (int i = 0; i < ornaments.Count; i++)
        {
            // Ornaments show only when an ornament color is given, which LeaderboardContainer does
            // for the local player's row.
            _ornamentRenderers[i].enabled = ornamentColor != null;

            if (ornamentColor == null) { continue; }

            ornaments[i].color = (Color)ornamentColor;

            if (mat != null) { _ornamentRenderers[i].material = mat; }
        }
    }
    #endregion

    #region
    void DisableLoading(string playerId)
    {
        if (playerId != _playerId) { return; }

        playerFace.GetComponent<MeshRenderer>().enabled = true;
        loadingIcon.SetActive(false);
    }
    #endregion
}
