/*
 * Fills one arena row from a GameEvent: title, subtitle, time left as text and as a shrinking bar,
 * a horizontally scrolling strip of prize entries, the player's rank and a banner image. SetInfo
 * is the entry point. It rebuilds the prizes by reusing or cloning defaultPrize and fetches the
 * banner through SetImage. DisableLoading matches a finished download back to the slot by URL.
 * While enabled, the slot listens for banner loads and, when it has a rank star, for score loads,
 * so data that arrives later still updates it. Update toggles the prize arrows and moves the strip
 * while a move flag is set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class ArenaSlot : MonoBehaviour
{
    /// <summary>
    /// Units per second the strip moves while a move flag is set.
    /// </summary>
    private const float _PRIZE_MOVE_SPEED = 4f;
    private const float _PRIZE_SPACING_X = 3.25f;
    /// <summary>
    /// Adjustment to the left scroll limit; being negative it brings the limit 0.5 units closer to
    /// zero.
    /// </summary>
    private const float _PRIZE_END_OFFSET = -0.5f;
    private const int _MAX_VISIBLE_PRIZES = 2;
    private const int _TEXT_LEFT_ID = 20033;
    private const int _TEXT_DAYS_ID = 20034;
    private const int _TEXT_HOURS_ID = 20035;
    private const string _RANK_PREFIX = "#";
    private const string _DEFAULT_BANNER = "Banner_General";

    public tk2dTextMesh title;
    public tk2dTextMesh subtitle;
    public GameObject rankStar;
    public tk2dTextMesh rankText;
    public GameObject eventTimer;
    public tk2dTextMesh eventTimerText;
    public tk2dUIMask eventTimerMask;
    public KineticSlider prizeArea;
    public ArenaPrize defaultPrize;
    public tk2dBaseSprite banner;
    public Renderer arrowLeft;
    public Renderer arrowRight;
    public GameObject loadingIcon;

    /// <summary>
    /// Prize entries from left to right, created once in OnEnable with defaultPrize first.
    /// </summary>
    private List<ArenaPrize> _prizeList;
    /// <summary>
    /// -1 when no rank is known.
    /// </summary>
    private int _playerRank;
    private GameEvent _arena;
    /// <summary>
    /// Full timer mask width, captured in Awake before SetInfo replaces the mask component.
    /// </summary>
    private float _timerMaskSize;
    private bool _hasInitSize;
    private bool _movingLeft;
    private bool _movingRight;
    private MeshRenderer _bannerRenderer;
    /// <summary>
    /// URL being downloaded, or the banner name when the default sprite was used; DisableLoading
    /// compares incoming URLs against it.
    /// </summary>
    private string _imgUrl;

    void Awake()
    {
        _timerMaskSize = eventTimerMask.size.x;
        _bannerRenderer = banner.GetComponent<MeshRenderer>();
    }

    void OnEnable()
    {
        if (prizeArea != null && _prizeList == null)
        {
            _prizeList = new List<ArenaPrize>();
            // More than one child means earlier clones remain, so every ArenaPrize except the
            // template is destroyed.
            if (prizeArea.transform.childCount > 1)
            {
                ArenaPrize[] prizes = prizeArea.GetComponentsInChildren<ArenaPrize>();
                for (int i = 0; i < prizes.Length; ++i)
                {
                    if (prizes[i] != defaultPrize)
                        Destroy(prizes[i].gameObject);
                }
            }
            _prizeList.Add(defaultPrize);
        }

        if (rankStar != null)
        {
            // With no event set yet, the rank starts as unknown.
            if (_arena != null)
                UpdateRank();
            else
                _playerRank = -1;
            ServerManager.EventGameEventScoresLoaded += UpdateRank;
        }

        // The parameterless SetImage overload handles this, using the stored event.
        ServerManager.EventBannersLoaded += SetImage;
    }

    void OnDisable()
    {
        if (rankStar != null)
            ServerManager.EventGameEventScoresLoaded -= UpdateRank;
        ServerManager.EventBannersLoaded -= SetImage;
        // Drops any pending download listener so a disabled slot no longer reacts.
        ServerManager.EventDownloadedTexture -= DisableLoading;
    }

    void Update()
    {
        if (prizeArea == null)
            return;

        float x = prizeArea.kineticObject.transform.localPosition.x;
        // At the left limit the right arrow hides, at the right limit the left arrow hides, and in
        // between both are shown again.
        if (x <= prizeArea.minLimit.x)
        {
            arrowRight.enabled = false;
        }
        else if (x >= prizeArea.maxLimit.x)
        {
            arrowLeft.enabled = false;
        }
        else if (!arrowRight.enabled || !arrowLeft.enabled)
        {
            arrowRight.enabled = true;
            arrowLeft.enabled = true;
        }

        // _movingLeft pushes the strip toward +x up to maxLimit and _movingRight toward -x down to
        // minLimit; the flags stay set until StopMove.
        if (_movingLeft)
        {
            if (prizeArea.kineticObject.localPosition.x < prizeArea.maxLimit.x)
                prizeArea.kineticObject.localPosition = prizeArea.kineticObject.localPosition + Vector3.right * Time.deltaTime * _PRIZE_MOVE_SPEED;
        }
        else if (_movingRight)
        {
            if (prizeArea.kineticObject.localPosition.x > prizeArea.minLimit.x)
                prizeArea.kineticObject.localPosition = prizeArea.kineticObject.localPosition - Vector3.right * Time.deltaTime * _PRIZE_MOVE_SPEED;
        }
    }

    public void SetInfo(GameEvent arenaEvent)
    {
        _arena = arenaEvent;
        if (_arena == null)
            return;

        eventTimer.SetActive(true);
        LanguageManager.Instance.SetText(_TEXT_LEFT_ID, eventTimerText, ConvertTime(_arena.TimeNow, _arena.TimeEnd));
        // Fraction of the event still remaining: a 10-day event with 2.5 days left gives 0.25, so
        // the mask becomes a quarter of its full width.
        float scale = (float)(_arena.TimeEnd - _arena.TimeNow).Ticks/(_arena.TimeEnd - _arena.TimeStart).Ticks;
        GameObject maskGo = eventTimerMask.gameObject;
        Vector2 newSize = new Vector2(_timerMaskSize * scale, eventTimerMask.size.y);
        float depth = eventTimerMask.depth;
        tk2dBaseSprite.Anchor anchor = eventTimerMask.anchor;
        // Destroy takes effect at the end of the frame, so the replacement mask is added one frame
        // later with the captured size, depth and anchor.
        Destroy(eventTimerMask);
        SystemManager.Instance.NextFramesExecution(1, () =>
        {
            eventTimerMask = maskGo.AddComponent<tk2dUIMask>();
            eventTimerMask.size = newSize;
            eventTimerMask.depth = depth;
            eventTimerMask.anchor = anchor;
            eventTimerMask.Build();
        });
        title.text = _arena.Title;
        subtitle.text = _arena.SubTitle;

        if (defaultPrize != null)
            defaultPrize.gameObject.SetActive(true);

        if (_prizeList != null)
        {
            // Entries are reused by index; when the list is short, the template is cloned 3.25
            // units further right per index. Each label reads "min-max".
            for (int i = 0; i < _arena.PrizesLength(); ++i)
            {
                ArenaPrize prize;
                if (_prizeList.Count <= i)
                {
                    prize = ((GameObject)Instantiate(defaultPrize.gameObject)).GetComponent<ArenaPrize>();
                    prize.transform.parent = defaultPrize.transform.parent;
                    prize.transform.localPosition = defaultPrize.transform.localPosition + Vector3.right * i * _PRIZE_SPACING_X;
                    prize.transform.localRotation = defaultPrize.transform.localRotation;
                    prize.transform.localScale = defaultPrize.transform.localScale;
                    _prizeList.Add(prize);
                }
                else
                {
                    prize = _prizeList[i];
                }
                prize.SetInfo(_arena.GetRangeMinAt(i) + "-" + _arena.GetRangeMaxAt(i), _arena.GetQuantityAt(i), (EREWARD_TYPE)_arena.GetTypeAt(i), true);
            }

            // i is both decremented and incremented, so it stays at the prize count; each pass
            // removes the entry at that index until the list matches the prize count.
            for (int i = _arena.PrizesLength(); i < _prizeList.Count; --i, ++i)
            {
                GameObject obj = _prizeList[i].gameObject;
                _prizeList.Remove(_prizeList[i]);
                Destroy(obj);
            }
            // Left scroll limit: five prizes give -((5 - 2) × 3.25 - 0.5) = -9.25; two or fewer
            // give 0.
            prizeArea.minLimit.x = _prizeList.Count > _MAX_VISIBLE_PRIZES ? -((_prizeList.Count - _MAX_VISIBLE_PRIZES) * _PRIZE_SPACING_X + _PRIZE_END_OFFSET) : 0f;
        }

        if (PlayerData.UserProfile != null)
        {
            // When logged in, the banner is set only once links are loaded; otherwise the
            // banner-load notification calls SetImage later.
            if (ServerManager.Instance != null && ServerManager.Instance.BannerLinks != null && ServerManager.Instance.BannerLinks.Count > 0)
                SetImage(arenaEvent.BannerName);
            if (rankStar != null)
                UpdateRank();
        }
        else
        {
            // Offline there is no URL, so SetImage falls back to the default sprite.
            SetImage(arenaEvent.BannerName);
        }
    }

    public void SetImage(string bannerName)
    {
        // The banner stays hidden behind the spinner until an image is ready.
        loadingIcon.SetActive(true);
        _bannerRenderer.enabled = false;

        string imgUrl = PlayerData.UserProfile != null ? ServerManager.Instance.BannerLinks.Find(a => a.Key == bannerName).Value : string.Empty;
        if (string.IsNullOrEmpty(imgUrl))
        {
            banner.SetSprite(_DEFAULT_BANNER);
            banner.Build();
            loadingIcon.SetActive(false);
            _bannerRenderer.enabled = true;
            _imgUrl = bannerName;

            // A download still pending from an earlier call no longer toggles this slot.
            ServerManager.EventDownloadedTexture -= DisableLoading;
        }
        else
        {
            ServerManager.Instance.DownloadImage(imgUrl, banner, true);
            _imgUrl = imgUrl;
            // DisableLoading reveals the banner when the download notification with this URL
            // arrives.
            ServerManager.EventDownloadedTexture += DisableLoading;
        }
    }

    public void SetImage()
    {
        if (_arena == null)
            return;
        SetImage(_arena.BannerName);
    }

    private void DisableLoading(string url)
    {
        // Notifications for other slots' downloads are ignored.
        if (_imgUrl != url)
            return;

        ServerManager.EventDownloadedTexture -= DisableLoading;
        loadingIcon.gameObject.SetActive(false);
        _bannerRenderer.enabled = true;
    }

    public GameEvent GetArenaData()
    {
        return _arena;
    }

    private string ConvertTime(DateTime timeNow, DateTime timeEnd)
    {
        TimeSpan timeLeft = timeEnd - timeNow;
        // With at least one whole day left, days are rounded up: 1 day 3 hours shows 2. Under a
        // day, hours are rounded up: 30 minutes shows 1.
        if (timeLeft.Days > 0)
            return Mathf.CeilToInt((float)timeLeft.TotalDays) + " " + LanguageManager.Instance.GetText(_TEXT_DAYS_ID).Text;
        else
            return Mathf.CeilToInt((float)timeLeft.TotalHours) + " " + LanguageManager.Instance.GetText(_TEXT_HOURS_ID).Text;
    }

    private void UpdateRank()
    {
        try
        {
            // A null anywhere in this chain, such as a missing score list, profile or event, lands
            // in the catch and hides the star.
            _playerRank = ServerManager.Instance.GetGameEventScores(_arena.EventId).Find(a => a.PlayerID == PlayerData.UserProfile.ID).Rank;
            // Ranks of 0 and above show as "#" plus the rank, e.g. "#12"; -1 hides the star.
            if (_playerRank > -1)
            {
                rankStar.SetActive(true);
                rankText.text = _RANK_PREFIX + _playerRank;
            }
            else
            {
                rankStar.SetActive(false);
            }
        }
        catch (NullReferenceException)
        {
            _playerRank = -1;
            rankStar.SetActive(false);
        }
    }

    private void MovePrizesLeft()
    {
        // Sets the flag that Update reads to move the strip.
        _movingLeft = true;
    }

    private void MovePrizesRight()
    {
        _movingRight = true;
    }

    private void StopMove()
    {
        // Clearing both flags stops the strip where it is.
        _movingLeft = false;
        _movingRight = false;
    }
}
