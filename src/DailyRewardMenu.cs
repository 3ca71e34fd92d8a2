/*
 * Shows a window of daily reward slots drawn from a fixed 15-entry list and lets the player claim
 * one entry per period. Setup is split into coroutines. Awake_Coroutine caches state and sets
 * _forcePrizeGeneration. OnEnable_Coroutine recomputes where the window sits. SetInfo fills the
 * slots, and its first pass runs even without a valid time. CollectReward advances
 * PlayerData.DailyRewards, moves PlayerData.NextReward_Timestamp to the next midnight, fades the
 * text and closes back to the map menu. A missing timestamp is polled by WaitForTimestamp, which
 * gives up after three seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DailyRewardMenu : AnimatedMenu, ILoadable
{
    /// <summary>
    /// Horizontal shift applied on enable so the menu starts away from its resting spot; SetInfo
    /// moves it back once a valid time is known.
    /// </summary>
    private const float _INIT_OFFSET_X = 200f;
    private const float _FADE_ANIMATION_TIME = 0.5f;
    /// <summary>
    /// Seconds in a day; the timestamps compared against it are counted in seconds since 1970.
    /// </summary>
    private const int _FULL_DAY_TICKS = 86400;
    /// <summary>
    /// Coin value that ConvertToCoins gives any hero, skin or unlisted reward type.
    /// </summary>
    private const int _HERO_COINS_CONVERTION = 5000;
    /// <summary>
    /// Seconds WaitForTimestamp waits for a non-negative time before closing the menu.
    /// </summary>
    private const float _TIMEOUT_TIME = 3f;

    /// <summary>
    /// When set, OnEnable_Coroutine zeroes the next-reward time and SetInfo skips the missed-day
    /// reset, so a reward can be claimed on every opening.
    /// </summary>
    public static bool UseDebug = false;

    public bool AwakeLoaded { get; private set; }
    public bool OnEnableLoaded { get; private set; }
    public bool StartLoaded { get; private set; }
    /// <summary>
    /// Set to the reward list size, 15, in Awake_Coroutine.
    /// </summary>
    public static int NumRewards { get; private set; }

    public tk2dTextMesh dorraviaText;
    public AnimatedUI collectButton, backButton;
    public RewardSlot[] rewardSlots;
    public GameObject dorraviaObject;

    /// <summary>
    /// Position of the next or last claimed reward inside the visible slot window, normally
    /// DailyRewards modulo the slot count.
    /// </summary>
    private int _currentReward;
    /// <summary>
    /// Time in seconds of the last valid SetInfo call; stays 0 until then.
    /// </summary>
    private int _currentTimestamp;
    private Vector3 _initPosition;
    private bool _redeemed;
    private Animation _animation;
    /// <summary>
    /// True from Awake_Coroutine until the first SetInfo finishes; that first pass fills the slots
    /// without touching the timestamp, animation, text or buttons.
    /// </summary>
    private bool _forcePrizeGeneration;

    /// <summary>
    /// Rewards in claim order; an entry's index equals the number of rewards claimed before it, and
    /// DailyRewards reaching the count means all are claimed.
    /// </summary>
    private readonly List<RewardData> _REWARD_LIST = new List<RewardData>()
    {
        // Day 1
        new RewardData(EREWARD_TYPE.CRYSTAL, 1),
        new RewardData(EREWARD_TYPE.CRYSTAL, 2),
        // Day 2
        new RewardData(EREWARD_TYPE.CRYSTAL, 1),
        new RewardData(EREWARD_TYPE.CRYSTAL, 1),
        // Day 3
        new RewardData(EREWARD_TYPE.CRYSTAL, 3),
        new RewardData(EREWARD_TYPE.CRYSTAL, 1),
        // Day 4
        new RewardData(EREWARD_TYPE.CRYSTAL, 2),
        new RewardData(EREWARD_TYPE.CRYSTAL, 1),
        // Day 5
        new RewardData(EREWARD_TYPE.CRYSTAL, 1),
        new RewardData(EREWARD_TYPE.CRYSTAL, 4),
        // Day 6
        new RewardData(EREWARD_TYPE.CRYSTAL, 1),
        new RewardData(EREWARD_TYPE.CRYSTAL, 3),
        // Day 7
        new RewardData(EREWARD_TYPE.CRYSTAL, 1),
        new RewardData(EREWARD_TYPE.CRYSTAL, 1),
        // Big Prize
        new RewardData(EREWARD_TYPE.CRYSTAL, 4),
    };

    /// <summary>
    /// Plain reward entry; skinIndex defaults to -1 and is passed to RewardSlot.SetInfo as is.
    /// </summary>
    private class RewardData
    {
        public EREWARD_TYPE type;
        public int quantity;
        public int skinIndex;

        public RewardData(EREWARD_TYPE newType, int newQuantity, int newSkinIndex = -1)
        {
            type = newType;
            quantity = newQuantity;
            skinIndex = newSkinIndex;
        }
    }

    protected override void Awake()
    {
        // base.Awake is deferred to the end of Awake_Coroutine instead of running here.
        Loader.Instance.AddLoadable(this);
    }

    public IEnumerator Awake_Coroutine()
    {
        // The enable offset is always added to this stored value, so repeated enables never stack
        // the shift.
        _initPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
        _animation = GetComponent<Animation>();
        _forcePrizeGeneration = true;
        NumRewards = _REWARD_LIST.Count;
        yield return null;
        base.Awake();
        AwakeLoaded = true;
    }

    public IEnumerator Start_Coroutine()
    {
        yield return null;
        StartLoaded = true;
    }

    protected override void OnEnable()
    {
        // Enables before Awake_Coroutine has finished are ignored, including base.OnEnable.
        if (!AwakeLoaded)
        {
            return;
        }
        
        StartCoroutine(OnEnable_Coroutine());
    }

    public IEnumerator OnEnable_Coroutine()
    {
        if (UseDebug)
        {
            PlayerData.NextReward_Timestamp = 0;
        }
        // Slot position of the next reward in the current window; e.g. with 5 slots and 7 rewards
        // claimed it is 2.
        _currentReward = PlayerData.DailyRewards % rewardSlots.Length;
        transform.localPosition = _initPosition + Vector3.right * _INIT_OFFSET_X;
        // Uses the timestamp of the previous visit, or 0 on the first; SetInfo recomputes it once
        // a valid time arrives.
        _redeemed = _currentTimestamp <= PlayerData.NextReward_Timestamp;

        SetInfo(MapMenu.GetCurrentTime());

        yield return null;

        base.OnEnable();
        OnEnableLoaded = true;
    }

    private void SetInfo(int timestamp)
    {
        // A negative time means no valid clock yet: later enables poll for it, and only the forced
        // first pass carries on with the stored state.
        if (timestamp < 0)
        {
            if (!_firstEnable && gameObject.activeInHierarchy)
            {
                StartCoroutine(WaitForTimestamp());
            }

            if (!_forcePrizeGeneration)
            {
                return;
            }
        }

        if (!_forcePrizeGeneration)
        {
            _animation.Play();

            if (timestamp == -1)
            {
                Close();
                MainNotification.Instance.ActivateTextNotification(105, 107, true, false, 506, 10035);
                return;
            }

            transform.localPosition = _initPosition;
            _currentTimestamp = timestamp;

            // Missed-day reset: more than 86400 seconds past the unlock time, with rewards left,
            // DailyRewards drops to the window start, e.g. 7 claimed with 5 slots becomes 5, and
            // ResetDays records 5 so day labels restart at 1.
            if (!UseDebug && _currentTimestamp > PlayerData.NextReward_Timestamp + _FULL_DAY_TICKS && PlayerData.DailyRewards < _REWARD_LIST.Count)
            {
                PlayerData.DailyRewards -= _currentReward;
                PlayerData.DailyRewards_ResetDays = PlayerData.DailyRewards;
                _currentReward = 0;
            }
            // Claimed in this period while the current time is not past the next unlock time.
            _redeemed = _currentTimestamp <= PlayerData.NextReward_Timestamp;
        }

        int start, end;
        int resetDays = PlayerData.DailyRewards_ResetDays;

        // Every reward claimed: the last window is shown fully redeemed.
        if (PlayerData.DailyRewards == _REWARD_LIST.Count)
        {
            start = _REWARD_LIST.Count - rewardSlots.Length;
            end = _REWARD_LIST.Count;
            _redeemed = true;
            _currentReward = 5;
        }
        else
        {
            // Window starts at the list index that maps to slot 0; with 5 slots and 7 claimed it
            // covers indices 5 to 9.
            start = PlayerData.DailyRewards - _currentReward;
            end = PlayerData.DailyRewards - _currentReward + rewardSlots.Length;
        }

        for (int currentSlot = start; currentSlot < end; ++currentSlot)
        {
            // Highlight the next claimable entry, or the last claimed one once this period's
            // reward is taken.
            bool current = (!_redeemed && currentSlot == PlayerData.DailyRewards) ||
                            (_redeemed && currentSlot == PlayerData.DailyRewards - 1);

            // Entries at or beyond PlayerData.MaxDailyRewards keep their list reward; lower ones
            // turn into coins while MaxDailyRewards exceeds DailyRewards. In every branch the
            // collected flag reduces to the entry's slot position being below _currentReward, and
            // the day label subtracts ResetDays.
            if (PlayerData.MaxDailyRewards <= currentSlot)
            {
                rewardSlots[currentSlot % rewardSlots.Length].SetInfo(_REWARD_LIST[currentSlot].type, currentSlot + 1 - resetDays, _REWARD_LIST[currentSlot].quantity,
                                                                    (_redeemed && _currentReward > currentSlot % rewardSlots.Length) || _currentReward > currentSlot % rewardSlots.Length,
                                                                    current, _REWARD_LIST[currentSlot].skinIndex);
            }
            else if (PlayerData.MaxDailyRewards > PlayerData.DailyRewards)
            {
                // Coin value from ConvertToCoins, e.g. 3 crystals become 3000 coins.
                RewardData tmpRewardData = new RewardData(EREWARD_TYPE.COIN, ConvertToCoins(_REWARD_LIST[currentSlot].type,
                                                          _REWARD_LIST[currentSlot].quantity));

                rewardSlots[currentSlot % rewardSlots.Length].SetInfo(tmpRewardData.type, currentSlot + 1 - resetDays, tmpRewardData.quantity,
                                                        (_redeemed && _currentReward > currentSlot % rewardSlots.Length) || _currentReward > currentSlot % rewardSlots.Length,
                                                        current, tmpRewardData.skinIndex);
            }
            else
            {
                rewardSlots[currentSlot % rewardSlots.Length].SetInfo(_REWARD_LIST[currentSlot].type, currentSlot + 1 - resetDays, _REWARD_LIST[currentSlot].quantity,
                                                                    (_redeemed && _currentReward > currentSlot % rewardSlots.Length) || _currentReward > currentSlot % rewardSlots.Length,
                                                                    current, _REWARD_LIST[currentSlot].skinIndex);
            }
        }

        // The forced first pass leaves text and buttons as they are.
        if (!_forcePrizeGeneration)
        {
            collectButton.gameObject.SetActive(!_redeemed);
            if (!_redeemed)
            {
                LanguageManager.Instance.SetText(20044, dorraviaText);
            }
            else if (PlayerData.DailyRewards >= _REWARD_LIST.Count)
            {
                LanguageManager.Instance.SetText(20052, dorraviaText);
            }
            else
            {
                // Countdown to the next unlock as hours and minutes, e.g. 5400 seconds left gives
                // 1 and 30.
                int remainingSeconds = PlayerData.NextReward_Timestamp - _currentTimestamp;
                System.TimeSpan time = new System.TimeSpan(0, 0, remainingSeconds);
                LanguageManager.Instance.SetText(20045, dorraviaText, time.Hours, time.Minutes);
            }
            collectButton.gameObject.SetActive(!_redeemed);
            backButton.gameObject.SetActive(_redeemed);
        }

        // From here on every SetInfo call needs a valid time to proceed.
        _forcePrizeGeneration = false;

        if (!dorraviaObject.activeInHierarchy)
        {
            dorraviaObject.SetActive(true);
        }
    }

    /// <summary>
    /// Polls the clock each frame; once Time.deltaTime adds up to 3 seconds the menu closes with a
    /// notification, otherwise SetInfo runs with the first non-negative time.
    /// </summary>
    private IEnumerator WaitForTimestamp()
    {
        float currentWaitingTime = 0f;
        while (MapMenu.GetCurrentTime() < 0)
        {
            currentWaitingTime += Time.deltaTime;
            if (currentWaitingTime >= _TIMEOUT_TIME)
            {
                Close();
                MainNotification.Instance.ActivateTextNotification(105, 107, true, false, 506, 10035);
                yield break;
            }
            yield return null;
        }
        SetInfo(MapMenu.GetCurrentTime());
    }

    /// <summary>
    /// Coins stay unchanged, crystals are multiplied by 1000, and heroes, skins and any other type
    /// give a flat 5000.
    /// </summary>
    private int ConvertToCoins(EREWARD_TYPE type, int quantity)
    {
        switch (type)
        {
            case EREWARD_TYPE.COIN:
                return quantity;
            case EREWARD_TYPE.CRYSTAL:
                return quantity * 1000;
            case EREWARD_TYPE.HERO:
            case EREWARD_TYPE.SKIN:
                return _HERO_COINS_CONVERTION;
            default:
                return _HERO_COINS_CONVERTION;
        }
    }

    private void CollectReward()
    {
        // Re-checked so a second call in the same period claims nothing.
        _redeemed = _currentTimestamp <= PlayerData.NextReward_Timestamp;

        if (_redeemed)
        {
            return;
        }

        // Cancelling first leaves a single reset notification pending, 24 hours from now.
        PushNotificationsPlugin.CancelNotification((int)EPUSH_NOTIFICATION.DAILY_REWARDS_RESET);
        PushNotificationsPlugin.SendLocalNotification((int)EPUSH_NOTIFICATION.DAILY_REWARDS_RESET, LanguageManager.Instance.GetText(801).Text, System.DateTime.Now.AddHours(24), "notification_eventprize");

        backButton.gameObject.SetActive(true);
        if (collectButton.gameObject.activeInHierarchy && collectButton.CurrentAnimation != AnimatedUI.EANIMATION_TYPE.CLICKED)
        {
            collectButton.AnimatedUIExit(true);
        }

        // Next unlock is the midnight after the claim, counted from the 1970 epoch: a claim at
        // 90000 seconds, 01:00 on the second day, sets 172800.
        System.DateTime startUnixDate = new System.DateTime(1970, 1, 1);
        System.DateTime currentDate = startUnixDate.AddSeconds(_currentTimestamp);
        System.DateTime currenDateMidnight = new System.DateTime(currentDate.Year, currentDate.Month, currentDate.Day, 0, 0, 0);
        currenDateMidnight = currenDateMidnight.AddDays(1);

        PlayerData.NextReward_Timestamp = (int)currenDateMidnight.Subtract(startUnixDate).TotalSeconds;

        PlayerData.DailyRewardSeen = true;
        // The raised count also moves the next OnEnable_Coroutine to the following slot.
        ++PlayerData.DailyRewards;

        rewardSlots[_currentReward].SetRedeemed();

        // Text fades out over 0.5 s and back in after a 0.5 s delay; FadeText swaps the wording at
        // alpha 0, and Close runs 1.5 s after the claim.
        iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", _FADE_ANIMATION_TIME, "easetype", iTween.EaseType.linear, "onupdate", "FadeText"));
        iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", _FADE_ANIMATION_TIME, "delay", _FADE_ANIMATION_TIME, "easetype", iTween.EaseType.linear, "onupdate", "FadeText"));

        SystemManager.Instance.TimeExecution(_FADE_ANIMATION_TIME * 3, Close);
    }

    private void Close()
    {
        _redeemed = _currentTimestamp <= PlayerData.NextReward_Timestamp;
        PlayerData.DailyRewardSeen = true;

        Animation animation = GetComponent<Animation>();
        animation.Play("DailyReward Exit");
        // The map menu is activated only after the exit clip's full length.
        SystemManager.Instance.TimeExecution(animation["DailyReward Exit"].length, () => { MenuManager.Instance.ActivateMapMenu(); });
    }

    private void FadeText(float value)
    {
        dorraviaText.color = new Color(dorraviaText.color.r, dorraviaText.color.g, dorraviaText.color.b, value);

        // Wording changes only at full transparency, so the swap is hidden.
        if (value != 0f)
        {
            return;
        }

        // Remaining time here comes from the device's UTC clock, not from _currentTimestamp.
        int currentTimeSeconds = (int)System.DateTime.UtcNow.Subtract(new System.DateTime(1970, 1, 1)).TotalSeconds;
        int resetTime = PlayerData.NextReward_Timestamp - currentTimeSeconds;
        System.TimeSpan time = new System.TimeSpan(0, 0, resetTime);

        if (PlayerData.DailyRewards >= _REWARD_LIST.Count)
        {
            LanguageManager.Instance.SetText(20052, dorraviaText);
        }
        else
        {
            LanguageManager.Instance.SetText(20045, dorraviaText, time.Hours, time.Minutes);
        }
    }

    /// <summary>
    /// Marks the current slot and, unless every reward is claimed, rebuilds the menu through
    /// SwitchPrizes.
    /// </summary>
    private void CloseBigPrize()
    {
        rewardSlots[_currentReward].SetRedeemed();
        if (PlayerData.DailyRewards < _REWARD_LIST.Count)
        {
            StartCoroutine(SwitchPrizes());
        }
    }

    private IEnumerator SwitchPrizes()
    {
        Animation menuAnimation = GetComponent<Animation>();
        menuAnimation.Play("DailyReward Exit");
        backButton.AnimatedUIExit(true);

        yield return new WaitForSeconds(menuAnimation.clip.length);
        // Disabling and re-enabling reruns OnEnable, then SetInfo runs again with the server's
        // global timestamp.
        gameObject.SetActive(false);

        gameObject.SetActive(true);
        SetInfo(ServerManager.Instance.GlobalTimestamp);
    }

    private void SlotSound()
    {
        // No slot sound while the loader is busy.
        if (!Loader.Instance.IsLoading)
        {
            SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_UI_DAILYPRIZES, ESOUND_TYPE.FX);
        }
    }

    public void Share()
    {
        // The analytics share event is registered on every callback, whatever its flag.
        SocialNetworkPlugin.Instance.ShareScreenshot(LanguageManager.Instance.GetText(30501).Text, LanguageManager.Instance.GetText(30502).Text, (bool check) =>
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>() { { "a_site", "promo code" } };
            AnalyticsPlugin.Instance.RegisterEvent("fb_share", parameters);
        });
    }
}
