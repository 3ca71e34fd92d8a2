/*
 * Exposes a single shared options object whose public methods and properties, grouped by Category
 * attributes, act as debug buttons and read-only displays. Buttons change player data or static
 * game flags, then call OnPropertyChanged with the name of the matching string property so
 * listeners can re-read it. The test-level flow runs from a RunTestLevel method through the
 * DownloadTestLevel coroutine, which uses the bundle field both as its download handle and as a
 * busy flag. Hero god mode keeps its own flag and subscribes SetGodMode to two game events so the
 * setting is re-applied when they fire.
 */
using System;
using System.Collections;
using System.ComponentModel;
using UnityEngine;

public class SROptions
{
    /// <summary>
    /// Read by SetGodMode and HeroGodMode, and changed only by ToggleHeroGodMode, where it also
    /// records whether SetGodMode is currently subscribed.
    /// </summary>
    bool _isHeroGodMode;

    /// <summary>
    /// Used unchanged only when levelNumber is outside 1 to 4; every case overwrites it, and the
    /// value persists into later calls.
    /// </summary>
    string bundleUrl = "https://levels.example/testlevel?raw=1";

    /// <summary>
    /// Downloads a bundle, reports progress every frame, stores the first asset's Level as
    /// LevelManager.TestLevel, loads it, and then clears bundle.
    /// </summary>
    IEnumerator DownloadTestLevel(int levelNumber)
    {
        switch (levelNumber)
        {
            case 1:
                bundleUrl = "https://levels.example/testlevel1?raw=1";
                break;

            case 2:
                bundleUrl = "https://levels.example/testlevel2?raw=1";
                break;

            case 3:
                bundleUrl = "https://levels.example/testlevel3?raw=1";
                break;

            case 4:
                bundleUrl = "https://levels.example/testlevel4?raw=1";
                break;
        }

        // bundle is assigned before the first yield, so the RunTestLevel guards refuse a second
        // download while this one is in flight.
        bundle = new WWW(bundleUrl);

        // The do-while sends at least one LevelProgress notification even if the request finishes
        // at once.
        do
        {
            Current.OnPropertyChanged("LevelProgress");

            yield return null;
        }
        while (!bundle.isDone);

        if (bundle.error == null)
        {
            var theBundle = bundle.assetBundle;
            // Only the first name returned is used, and its GameObject must carry a Level
            // component.
            var levelName = theBundle.GetAllAssetNames()[0];
            var theLevel = theBundle.LoadAsset<GameObject>(levelName).GetComponent<Level>();
            LevelManager.TestLevel = theLevel;

            Loader.Instance.LoadLevel();
        }

        // Unload(false) frees the bundle's data but keeps already loaded assets alive, so
        // LevelManager.TestLevel stays usable.
        var loadedBundle = bundle.assetBundle;
        if (loadedBundle != null)
        {
            loadedBundle.Unload(false);
        }
        bundle.Dispose();
        // Resetting to null re-enables the RunTestLevel buttons and makes LevelProgress show
        // "N/A%".
        bundle = null;
        Current.OnPropertyChanged("LevelProgress");
    }

    [Category("Data")]
    public void Clear_All_Data()
    {
        PlayerPrefs.DeleteAll();
    }

    [Category("Data")]
    public string Device_ID
    {
        get
        {
            return AnalyticsPlugin.Instance.DeviceID;
        }
    }

    [Category("Data")]
    public string AB_Version
    {
        get
        {
            // 65 is the character code of 'A'. For example, ABValue 0 gives "A", 2 gives "C" and 7
            // gives "H".
            return ((char)(65 + PlayerData.ABValue)).ToString();
        }
    }

    [Category("Data")]
    public void SwitchAB()
    {
        // Cycles through the values 0 to 7. From 7, the increment reaches 8, which resets to 0.
        PlayerData.ABValue++;

        if(PlayerData.ABValue >= 8)
        {
            PlayerData.ABValue = 0;
        }

        Current.OnPropertyChanged("AB_Version");
    }

    [Category("Notification")]
    public void NotificationSound()
    {
        // Schedules the notification 150 seconds from the current local time. The last argument
        // names the sound.
        PushNotificationsPlugin.SendLocalNotification(2, "Notification 150 seconds with sound Test", DateTime.Now.AddSeconds(150.0), "notification_energyrefill");
    }

    [Category("Logs")]
    public void ToggleWaveLogs()
    {
        Arena.ShowWaveLogs = !Arena.ShowWaveLogs;
        Current.OnPropertyChanged("WaveLogs");
    }

    [Category("Logs")]
    public string WaveLogs
    {
        get
        {
            return Arena.ShowWaveLogs.ToString();
        }
    }

    [Category("Gameplay Cheats")]
    public void ToggleHeroGodMode()
    {
        // Subscriptions follow the flag's old value, so each toggle adds or removes exactly one
        // handler per event.
        if (_isHeroGodMode)
        {
            GameManager.EventMysticsSet -= SetGodMode;
            Hero.GodModeTimedOut -= SetGodMode;
        }
        else
        {
            GameManager.EventMysticsSet += SetGodMode;
            Hero.GodModeTimedOut += SetGodMode;
        }

        // The flip happens before SetGodMode runs, so SetGodMode applies the new value.
        _isHeroGodMode = !_isHeroGodMode;
        Current.OnPropertyChanged("HeroGodMode");

        // Outside level and arena scenes nothing is applied now. The subscribed events apply it
        // later.
        if (Loader.CurrentScene == ESCENE.LEVEL || Loader.CurrentScene == ESCENE.ARENA)
        {
            SetGodMode();
        }
    }

    [Category("Gameplay Cheats")]
    public string HeroGodMode
    {
        get
        {
            return _isHeroGodMode.ToString();
        }
    }

    void SetGodMode()
    {
        // Uses the first GOD_MODE entry in GameManager.Instance.Mystics and casts it to GodMode.
        if (Loader.CurrentScene == ESCENE.LEVEL || Loader.CurrentScene == ESCENE.ARENA)
        {
            (GameManager.Instance.Mystics[EMYSTIC_TYPE.GOD_MODE][0] as GodMode).ToggleGodMode(_isHeroGodMode);
        }
    }

    [Category("Levels")]
    public void SkipTutorial()
    {
        Loader.Instance.LoadMenu();
    }

    [Category("Levels")]
    public void LevelsDone()
    {
        // Covers level numbers 1 to 30 inclusive, calling SetScore with the same fixed arguments
        // for each.
        for (int i = 1; i <= 30; ++i)
        {
            PlayerData.SetScore(i, 3, 3, EHERO_TYPE.AGNES);
        }
    }

    [Category("Levels")]
    public void Unlock_All_Levels()
    {
        // Same range as LevelsDone, 1 to 30.
        for (int i = 1; i <= 30; ++i)
        {
            PlayerData.UnlockLevel(i);
        }
    }

    [Category("Levels")]
    public void Unlock_Next_Level()
    {
        // For example, when MaxLevel is 5, level 6 is unlocked.
        PlayerData.UnlockLevel(PlayerData.MaxLevel + 1);
    }

    [Category("Levels")]
    public int TotalStars
    {
        get
        {
            return PlayerData.TotalStars;
        }
    }

    [Category("Crystals")]
    public void Crystal_0()
    {
        PlayerData.Crystals = 0;
    }

    [Category("Crystals")]
    public void Crystal_1()
    {
        // The crystal and coin buttons add without any upper bound here.
        PlayerData.Crystals++;
    }

    [Category("Crystals")]
    public void Crystal_10()
    {
        PlayerData.Crystals += 10;
    }

    [Category("Crystals")]
    public void Crystal_50()
    {
        PlayerData.Crystals += 50;
    }

    [Category("Coins")]
    public void Coins_0()
    {
        PlayerData.Coins = 0;
    }

    [Category("Coins")]
    public void Coins_1()
    {
        PlayerData.Coins++;
    }

    [Category("Coins")]
    public void Coins_1000()
    {
        PlayerData.Coins += 1000;
    }

    [Category("Coins")]
    public void Coins_10000()
    {
        PlayerData.Coins += 10000;
    }

    [Category("Heroes")]
    public void Unlock_Skins()
    {
        var hero = PlayerData.CurrentHero;

        // Unlocks skin indices 0 to Count-1 for the current hero only, where Count is the size of
        // that hero's HERO_NAMES entry.
        for (int i = 0; i < HeroData.HERO_NAMES[hero].Count; ++i)
        {
            PlayerData.SetUnlockedSkin(hero, i);
        }
    }

    [Category("Heroes")]
    public void Unlock_Catrina()
    {
        PlayerData.UnlockHero(EHERO_TYPE.CATRINA);
    }

    [Category("Heroes")]
    public void SwitchDailyPrizeDebug()
    {
        DailyRewardMenu.UseDebug = !DailyRewardMenu.UseDebug;
        Current.OnPropertyChanged("DailyRewardDebug");
    }

    [Category("Heroes")]
    public string DailyRewardDebug
    {
        get
        {
            return DailyRewardMenu.UseDebug.ToString();
        }
    }

    [Category("Heroes")]
    public void Unlock_XmasAgnes()
    {
        // Sets only skin index 6 of AGNES.
        PlayerData.SetUnlockedSkin(EHERO_TYPE.AGNES, 6);
    }

    [Category("Piracy")]
    public void Piracy_Check()
    {
        GameServicesManager.Instance.CrackCheck();
    }

    [Category("Piracy")]
    public void Piracy_Clear()
    {
        // Only clears the Cracked flag. It does not run a check.
        PlayerData.Cracked = false;
    }

    [Category("Level Tests")]
    public void RunTestLevel1()
    {
        // Skips the button while a download is in progress. The other RunTestLevel methods use the
        // same guard.
        if(bundle == null)
        {
            SystemManager.Instance.StartCoroutine(DownloadTestLevel(1));
        }
    }

    [Category("Level Tests")]
    public void RunTestLevel2()
    {
        if (bundle == null)
        {
            SystemManager.Instance.StartCoroutine(DownloadTestLevel(2));
        }
    }

    [Category("Level Tests")]
    public void RunTestLevel3()
    {
        if (bundle == null)
        {
            SystemManager.Instance.StartCoroutine(DownloadTestLevel(3));
        }
    }

    [Category("Level Tests")]
    public void RunTestLevel4()
    {
        if (bundle == null)
        {
            SystemManager.Instance.StartCoroutine(DownloadTestLevel(4));
        }
    }

    WWW bundle;

    [Category("Level Tests")]
    public string LevelProgress
    {
        get
        {
            var progress = string.Empty;

            if(bundle == null)
            {
                progress = "N/A";
            }
            else
            {
                progress = bundle.isDone ? "100" : (bundle.progress * 100f).ToString("0");
            }

            return progress + "%";
        }
    }

    /// <summary>
    /// Created eagerly, and it is the only instance Current returns. The methods above notify
    /// through Current, so listeners must subscribe on this object.
    /// </summary>
    static readonly SROptions _current = new SROptions();

    public static SROptions Current
    {
        get
        {
            return SROptions._current;
        }
    }

    public event SROptionsPropertyChanged PropertyChanged;

    /// <summary>
    /// Does nothing when there are no subscribers. propertyName should match a property name.
    /// </summary>
    public void OnPropertyChanged(string propertyName)
    {
        if (PropertyChanged != null)
        {
            PropertyChanged(this, propertyName);
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NumberRangeAttribute : Attribute
    {
        public readonly double Max;
        public readonly double Min;

        public NumberRangeAttribute(double min, double max)
        {
            this.Min = min;
            this.Max = max;
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IncrementAttribute : Attribute
    {
        public readonly double Increment;

        public IncrementAttribute(double increment)
        {
            Increment = increment;
        }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public sealed class SortAttribute : Attribute
    {
        public readonly int SortPriority;

        public SortAttribute(int priority)
        {
            SortPriority = priority;
        }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public sealed class DisplayNameAttribute : Attribute
    {
        public readonly string Name;
        public DisplayNameAttribute(string name)
        {
            Name = name;
        }
    }
}
