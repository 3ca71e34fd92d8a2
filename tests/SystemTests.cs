/*
 * Drives the whole game through its engine host with typed player commands, then checks the
 * effects on PlayerData, the active scene, the engine host's records and the analytics recorders.
 * Tests that need the game server's answers start their own GameServerProcess and dispose it
 * through using. Several tests call NewRun part-way, so settings made before Boot and checked
 * after the restart show what was actually saved. Waits on network answers go through Until, which
 * steps real frames with real sleeps; other waits use fixed frames commands.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// System jobs: loading and bundles, the genuine check, the map, rewarded videos, options, notifications, analytics,
// debug options, languages, the back button.
public class SystemTests : GameTest
{
	// A returning player's start: the game opens the map.
	static void BootToMap(int maxLevel = 3)
	{
		// The max level is set before Boot, so the very first frames already see a returning
		// player.
		PlayerData.MaxLevel = maxLevel;
		Boot(400);
	}

	// Frames until the condition holds: answers from the network take real time too.
	static void Until(Func<bool> done)
	{
		// At most 1000 frames, each followed by a 10 ms sleep, so the wait gives up after about
		// ten seconds plus the frames' own time. The final assert checks done again, so a timeout
		// fails the test instead of passing silently.
		for (int i = 0; i < 1000 && !done(); i++) { EngineHost.Frame(); Thread.Sleep(10); }
		Assert.True(done());
	}

	[Fact]
	public void TheMapLoadsBehindTheLoadingScreenWithBundlesFromTheHost()
	{
		using var server = new GameServerProcess();
		PlayerData.MaxLevel = 3;
		// Only 70 frames, so the loading screen is still up when it is looked for on the next
		// line.
		Boot(70);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<LoadingScreen>());

		// Loading counts as finished once the loading screen object is gone; the last bundle URL
		// then shows which host served ui_menu.
		Until(() => UnityEngine.Object.FindObjectOfType<LoadingScreen>() == null);
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
		Assert.StartsWith("https://bundles.example/assetbundles/Android/", BundleLoader.Instance.GetLastBundleUrl("ui_menu"));
		Assert.NotNull(EngineHost.FindObjectByName("MapProps").GetComponent<tk2dSpriteCollectionData>());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AFullDiskOrNoNetworkStopsTheLoadAtTheRetryScreenAndRetryGoesOn()
	{
		using var server = new GameServerProcess();
		// With this variable at 10, the first load is expected to stop at the no-memory warning.
		// The finally block clears it, so later tests are not affected.
		Environment.SetEnvironmentVariable("GAME_FREE_DISK_MB", "10");
		try
		{
			// Going offline as well means that once the disk is freed, the retry still stops, this
			// time at the no-connection warning: disk first, then network.
			Do("offline");
			BootToMap();
			LoadingScreen screen = UnityEngine.Object.FindObjectOfType<LoadingScreen>();
			Assert.True(screen.warningScreen.activeSelf);
			Assert.Equal(Text((int)ETEXT.POPUP_NO_MEMORY_TITLE), screen.warningTitle.text);

			Environment.SetEnvironmentVariable("GAME_FREE_DISK_MB", null);
			Do("click Retry");
			Do("frames 100");
			Assert.True(screen.warningScreen.activeSelf);
			Assert.Equal(Text((int)ETEXT.POPUP_NO_CONNECTION_TITLE), screen.warningTitle.text);
			// The scene stays Startup, so the map is not loaded while a warning is up.
			Assert.Equal("Startup", SceneManager.GetActiveScene().name);

			// Online, but the bundle host can't be reached: the failed download stops there too, and its retry loads once.
			Do("online");
			string hosts = Environment.GetEnvironmentVariable("GAME_HOSTS");
			// Renaming the mapped key leaves bundles.example with no mapping, so the bundle host
			// can't be reached even though the device is online.
			Environment.SetEnvironmentVariable("GAME_HOSTS", hosts.Replace("bundles.example=", "unmapped.example="));
			Do("click Retry");
			// The failed download takes real network time, so this waits with Until rather than a
			// fixed frame count.
			Until(() => screen.warningScreen.activeSelf);
			Do("frames 100");
			Assert.Equal("Startup", SceneManager.GetActiveScene().name);
			// The original mapping is put back before the last retry, so that retry can reach the
			// bundles.
			Environment.SetEnvironmentVariable("GAME_HOSTS", hosts);
			Do("click Retry");
			Until(() => Find<LoadingScreen>() == null);
			Assert.Equal("Menu", SceneManager.GetActiveScene().name);
			Assert.True(BundleLoader.Instance.AreBundlesDownloaded());
			// Exactly one loading_info event overall: the failed attempts recorded none, and the
			// successful retry recorded it once.
			Assert.Single(UnityEngine.Analytics.Analytics.Recorded, e => e.Key == "loading_info");

			// The bundles are kept: the next start, offline, loads the map from the cache.
			NewRun();
			// NewRun keeps the save folder. Starting offline means that any need for the bundle
			// host would stop at the retry screen instead of opening the map.
			Do("offline");
			Boot(400);
			Assert.True(MenuManager.Instance.mapMenu.gameObject.activeSelf);
			Assert.Empty(EngineHost.Exceptions);
		}
		finally { Environment.SetEnvironmentVariable("GAME_FREE_DISK_MB", null); }
	}

	[Fact]
	public void EveryStartMarksTheCopyCrackedSoItsProgressIsNotUploaded()
	{
		// The store path is set only around the server's construction, so it is in place when that
		// process starts and no server started later gets it.
		string store = Path.Combine(DataDir, "server.json");
		Environment.SetEnvironmentVariable("GAME_SERVER_STORE", store);
		using var server = new GameServerProcess();
		Environment.SetEnvironmentVariable("GAME_SERVER_STORE", null);
		BootToMap();
		Assert.True(PlayerData.Cracked);

		// Forcing a sign-in triggers the first sync; the wait ends once the store file holds a
		// players entry.
		SmashTime_SocialNetworkPlugin.GetInstance().SocialPopUpForceConnect();
		Until(() => File.Exists(store) && File.ReadAllText(store).Contains("\"players\""));
		// Spaces are removed so the check does not depend on JSON formatting. maxLevel 1, although
		// BootToMap set 3, shows that the cracked copy's sync carried no progress.
		Assert.Contains("\"maxLevel\":1,", File.ReadAllText(store).Replace(" ", ""));
		BResponse refused = null;
		// Saving a score straight through the leaderboard client must also come back unsuccessful
		// for a cracked copy.
		new BLeaderboards().Save(new BPlayerScore { table = "Level 1" }, (scores, table, response) => refused = response);
		Assert.False(refused.success);

		// The debug clear lasts until the next start.
		SROptions.Current.Piracy_Clear();
		Assert.False(PlayerData.Cracked);
		NewRun();
		// Five frames are enough for the start-up check to mark the copy cracked again.
		Boot(5);
		Assert.True(PlayerData.Cracked);
	}

	[Fact]
	public void TheMapScrollsShowsItsLevelsAndANodeOpensItsLevelMenu()
	{
		BootToMap(5);
		MapMenu map = MenuManager.Instance.mapMenu;
		// 31 nodes with a max level of 5, so locked levels are placed on the map too.
		Assert.Equal(31, map.levelsContainer.GetComponentsInChildren<LevelMap>().Length);
		Assert.True(map.playerFace.gameObject.activeInHierarchy);
		Assert.NotEmpty(map.GetComponentsInChildren<UserFace>());
		// Ninety frames let the map settle before its position is sampled, so any movement seen
		// afterwards comes from the drag.
		Do("frames 90");
		float x = map.kineticObject.position.x;
		// A drag on the map: its press, then the finger's move.
		Do("click Map Menu");
		Do("swipe 600 400 100 400");
		Do("frames 60");
		// Only x is compared: the check needs the kinetic object to have moved, not a particular
		// distance.
		Assert.NotEqual(x, map.kineticObject.position.x);

		// A tap on a node: the finger's press, then the node's click.
		Do("touch 300 300");
		Do("frames 3");
		Do("click Level 2");
		Do("frames 30");
		Assert.Equal(2, PlayerData.CurrentLevel);
		Assert.True(UnityEngine.Object.FindObjectOfType<LevelMenu>().gameObject.activeInHierarchy);

		// The mascot tells a tip.
		Do("send MenuManager ActivateMapMenu");
		// The menu manager brings the map back first, so the mascot is on screen to be clicked.
		Do("click dorravia");
		DorraviaMapTips tips = map.GetComponentInChildren<DorraviaMapTips>();
		Assert.True(tips.balloon.gameObject.activeSelf);
		// Any of the 24 tip texts, ids 20501 to 20524, is accepted, so the test does not depend on
		// which tip is picked.
		Assert.Contains(tips.balloonText.text, Enumerable.Range(20501, 24).Select(Text));
	}

	[Fact]
	public void TheRatePopupOpensTheStoreAndTheArenaTutorialComesWithLevelFive()
	{
		BootToMap(6);
		// A returning player at max level 6 is greeted by the rate popup, title text 811.
		Assert.Equal(Text(811), MainNotification.Instance.textNotification_Title.text);
		Do("click Text Upper Button");
		Do("frames 20");
		Assert.StartsWith("market://details?id=", EngineHost.LastOpenedUrl);
		Assert.True(PlayerData.BlockRatePopup);

		PlayerData.UnlockLevel(5);
		// Unlocking level 5 sets the arena tutorial flag; after the restart the map shows its
		// tutorial screen.
		Assert.True(PlayerData.ShowArenaTutorial);
		NewRun();
		BootToMap(6);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<MapTutorialScreen>());
	}

	[Fact]
	public void EachRewardedVideoPaysOnlyForACompletedView()
	{
		PlayerData.ShowEnergyTutorial = false;
		BootToMap(MapMenu.AD_COINS_LEVEL_UNLOCK);
		// The map's video (from its level on): 500 coins, then an hour to wait.
		Do("click adCoinsButton");
		Assert.Equal(500, PlayerData.Coins);
		// The next video comes due more than 59 minutes from now: one hour, with a minute's slack
		// for the test's own running time.
		Assert.True(PlayerData.MapVideoAd > DateTime.Now.AddMinutes(59));
		Do("click adCoinsButton");
		// A second click inside that hour pays nothing, so the coins stay at 500.
		Assert.Equal(500, PlayerData.Coins);

		// The energy popup's video: one energy, none for a view left unfinished.
		PlayerData.SetHeroEnergy(EHERO_TYPE.AGNES, 1);
		Do("send MainHUD OpenEnergys");
		Do("frames 30");
		// A view reported as not shown must pay nothing: energy stays at 1.
		AdColony.OnVideoFinishedWithInfo(new AdColonyAd { shown = false });
		Assert.Equal(1, PlayerData.GetHeroEnergy(EHERO_TYPE.AGNES));
		// WatchVideo completes a view, and energy goes from 1 to 2.
		Do("send MainNotification WatchVideo");
		Assert.Equal(2, PlayerData.GetHeroEnergy(EHERO_TYPE.AGNES));

		// The free store's video slot.
		Do("send MainHUD OpenStore");
		Do("send StoreMenu FreeClicked");
		Do("frames 30");
		int coins = PlayerData.Coins;
		AdColony.OnVideoFinishedWithInfo(new AdColonyAd { shown = false });
		Assert.Equal(coins, PlayerData.Coins);
		Do("click Video Slot");
		// The reward is read from the slot's own quantity, so the check holds for whatever amount
		// the slot is set to.
		Assert.Equal(coins + EngineHost.FindObjectByName("Video Slot").GetComponent<FreeSlot>().quantity, PlayerData.Coins);
	}

	[Fact]
	public void OptionsToggleSoundAndVibrationCycleTheLanguageAndOpenCreditsAndFeedback()
	{
		PlayerData.FirstMapVisit = false;
		BootToMap();
		Do("click Options");
		Do("frames 30");
		Do("click Music");
		Do("click Effects");
		Do("click Vibrate");
		// One click moves the language from English to Portuguese; the texts test clicks twice and
		// lands on Spanish.
		Do("click Language");
		Do("click Credits");
		Do("click Feedback");
		Do("frames 5");

		Assert.True(PlayerData.MusicMuted && PlayerData.SoundFXMuted);
		Assert.False(PlayerData.Vibrate);
		Assert.Equal(ELANGUAGE.PORTUGUESE, LanguageManager.Instance.CurrentLanguage);
		Assert.True(EngineHost.FindObjectByName("Credits Menu").activeInHierarchy);
		// The feedback button opens a mail link.
		Assert.StartsWith("mailto:", EngineHost.LastOpenedUrl);
		// Back closes the credits; they open again.
		Do("back");
		Do("frames 30");
		Assert.False(EngineHost.FindObjectByName("Credits Menu").activeInHierarchy);
		Do("click Credits");
		Assert.True(EngineHost.FindObjectByName("Credits Menu").activeInHierarchy);
		// The restart reads PlayerPrefs back from the save folder, so these settings must have
		// been saved, not just held in memory.
		NewRun();
		Assert.True(PlayerData.MusicMuted && PlayerData.SoundFXMuted && !PlayerData.Vibrate);
		Assert.Equal(ELANGUAGE.PORTUGUESE, PlayerData.Language);
	}

	[Fact]
	public void NotificationsAreScheduledAndCancelledOnTheDeviceAndPushRegisters()
	{
		BootToMap();
		// Push registration takes real time, so the wait runs until exactly one registration has
		// been counted.
		Until(() => EngineHost.PushRegistrations == 1);
		Do("click Level 2");
		Do("frames 30");
		Do("click Play");
		Do("frames 10");
		// Starting a level schedules notification 2 with text 800.
		Assert.Equal(Text(800), EngineHost.Notifications[2]);

		PlayerData.SetHeroEnergy(EHERO_TYPE.AGNES, 0, true);
		// Setting AGNES's energy to 0 with the third argument true removes notification 2 again.
		Assert.False(EngineHost.Notifications.ContainsKey(2));
	}

	[Fact]
	public void WithNotificationsOffNothingIsScheduledOrRegistered()
	{
		// Notifications are switched off before boot, so neither the energy change nor start-up
		// may schedule or register anything.
		PlayerData.Notifications = false;
		BootToMap();
		PlayerData.SetHeroEnergy(EHERO_TYPE.AGNES, 1);
		Do("frames 30");
		Assert.Empty(EngineHost.Notifications);
		Assert.Equal(0, EngineHost.PushRegistrations);
	}

	[Fact]
	public void AnalyticsEventsReachBothRecordersWithTheirAttributesAndMetrics()
	{
		BootToMap();
		var aws = Amazon.MobileAnalytics.MobileAnalyticsManager.MobileAnalyticsManager.Recorded.Find(e => e.EventType == "loading_info");
		Assert.Equal("MENU", aws.Attributes["a_to"]);
		Assert.True(aws.Metrics["m_load_duration"] > 0);
		var unity = UnityEngine.Analytics.Analytics.Recorded.Find(e => e.Key == "loading_info").Value;
		Assert.Equal("MENU", unity["a_to"]);
		// The Unity recorder's value is compared with the AWS metric written as text, so both
		// recorders must hold the same duration.
		Assert.Equal(aws.Metrics["m_load_duration"].ToString(), unity["m_load_duration"]);

		// The session pauses and resumes with the app's focus.
		Do("focus false");
		Do("focus true");
		// The filter keeps only pause and resume session events; a focus loss and regain must give
		// exactly one of each, in that order.
		Assert.Equal(new[] { "_session.pause", "_session.resume" },
			Amazon.MobileAnalytics.MobileAnalyticsManager.MobileAnalyticsManager.Recorded.ConvertAll(e => e.EventType).FindAll(t => t.StartsWith("_session.p") || t.StartsWith("_session.r")));
	}

	[Fact]
	public void EachDebugOptionDoesWhatItsNameSays()
	{
		using var server = new GameServerProcess();
		BootToMap();
		SROptions o = SROptions.Current;
		// The debug command and direct calls are both used. The totals 11001 and 61 are the sums
		// 10000+1000+1 and 50+10+1.
		Do("debug Coins_10000"); Do("debug Coins_1000"); Do("debug Coins_1");
		o.Crystal_50(); o.Crystal_10(); o.Crystal_1();
		Assert.Equal((11001, 61), (PlayerData.Coins, PlayerData.Crystals));
		o.Coins_0(); o.Crystal_0();
		Assert.Equal((0, 0), (PlayerData.Coins, PlayerData.Crystals));

		int ab = PlayerData.ABValue;
		o.SwitchAB();
		// The A/B value wraps modulo 8, so 7 steps to 0, and AB_Version shows it as a letter: 0 as
		// A, 7 as H.
		Assert.Equal((ab + 1) % 8, PlayerData.ABValue);
		Assert.Equal(((char)('A' + PlayerData.ABValue)).ToString(), o.AB_Version);
		o.Unlock_Next_Level();
		// From the max level of 3 set at boot, one unlock gives 4; unlocking all gives 30.
		Assert.Equal(4, PlayerData.MaxLevel);
		o.Unlock_All_Levels();
		Assert.Equal(30, PlayerData.MaxLevel);
		o.LevelsDone();
		// 90 stars is 30 levels at 3 stars each.
		Assert.Equal(90, o.TotalStars);
		o.Unlock_Catrina(); o.Unlock_XmasAgnes(); o.Unlock_Skins();
		Assert.True(PlayerData.HeroUnlocked(EHERO_TYPE.CATRINA));
		// The number of AGNES skins to check is taken from her names list.
		Assert.All(Enumerable.Range(0, HeroData.HERO_NAMES[EHERO_TYPE.AGNES].Count), i => Assert.True(PlayerData.GetUnlockedSkin(EHERO_TYPE.AGNES, i)));
		o.ToggleWaveLogs(); o.SwitchDailyPrizeDebug();
		// Each toggle is compared with the flag it flips rather than with a fixed value, so the
		// check holds whatever the flags started as.
		Assert.Equal((Arena.ShowWaveLogs.ToString(), DailyRewardMenu.UseDebug.ToString()), (o.WaveLogs, o.DailyRewardDebug));
		Assert.Equal(AnalyticsPlugin.Instance.DeviceID, o.Device_ID);
		o.NotificationSound();
		Assert.Equal("Notification 150 seconds with sound Test", EngineHost.Notifications[2]);
		o.Piracy_Check();
		// Unlike the direct call in the cracked-copy test, which clears the flag until the next
		// start.
		Do("debug Piracy_Clear");   // not offered: the copy stays cracked
		Assert.True(PlayerData.Cracked);

		// A test level from the level host, with the hero in god mode, then back to the map.
		o.RunTestLevel1();
		// The test level is loaded from the level host; the wait needs both the Level scene and
		// the loading screen to be gone.
		Until(() => SceneManager.GetActiveScene().name == "Level" && UnityEngine.Object.FindObjectOfType<LoadingScreen>() == null);
		Assert.Equal("N/A%", o.LevelProgress);
		// A test level is not a map level: its progress reads N/A% and the current level is 0.
		Assert.Equal(0, PlayerData.CurrentLevel);
		o.ToggleHeroGodMode();
		Assert.Equal("True", o.HeroGodMode);
		o.SkipTutorial();
		// Skipping the tutorial leaves the test level and returns to the Menu scene.
		Until(() => SceneManager.GetActiveScene().name == "Menu");

		o.Clear_All_Data();
		// Clearing all data brings the max level back to 1.
		Assert.Equal(1, PlayerData.MaxLevel);
	}

	[Fact]
	public void TextsAndFontsFollowTheChosenLanguage()
	{
		BootToMap();
		tk2dTextMesh timer = MainHUD.Instance.timer;
		string english = timer.text;
		Do("click Options");
		Do("frames 30");
		Do("click Language");
		// Two clicks from English: Portuguese, then Spanish.
		Do("click Language");

		Assert.Equal(ELANGUAGE.SPANISH, LanguageManager.Instance.CurrentLanguage);
		// The timer already on screen takes the new language's text and font without the HUD being
		// reopened.
		Assert.Equal(Text(10031), timer.text);
		Assert.NotEqual(english, timer.text);
		Assert.Equal("UbuntuBolddata", timer.font.name);
		Do("back");   // the quit question: its title has the title font
		Do("frames 2");
		tk2dTextMesh title = MainNotification.Instance.textNotification_Title;
		Assert.Equal("BottleKapsdata", title.font.name);
		// A language of another alphabet takes that alphabet's fonts.
		LanguageManager.Instance.CurrentLanguage = ELANGUAGE.CHINESE;
		Assert.Equal("FangYuandata", timer.font.name);
		Assert.Equal("FangYuandata", title.font.name);
	}

	[Fact]
	public void BackClosesTheTopPopupAndOnTheMapAsksToQuit()
	{
		PlayerData.ShowEnergyTutorial = false;
		PlayerData.FirstMapVisit = false;
		BootToMap();
		Do("send MainHUD OpenStore");
		// The energy popup opens on top of the store, so the first back must close only the popup
		// and leave the store open.
		Do("send MainNotification ActivateEnergyNotification");
		Do("frames 10");
		Do("back");
		Do("frames 10");
		Assert.False(MainNotification.Instance.energyNotification.activeSelf);
		Assert.True(MainHUD.Instance.storeMenu.gameObject.activeSelf);
		Do("back");
		Do("frames 10");
		Assert.False(MainHUD.Instance.storeMenu.gameObject.activeSelf);

		// The store closes two popups at once, and their back handlers with them.
		Do("send MainNotification ActivateEnergyNotification");
		Do("send MainNotification ActivateStoreNotification true");
		Do("send MainHUD OpenStore");
		Do("frames 10");
		Do("back");
		Do("frames 10");

		// The buy popup reopened from under the store popup leaves no stale back handler when it closes.
		PlayerData.Crystals = 0;
		foreach (string name in new[] { "heroButton(Clone)#3", "Buy Hero", "Buy Confirm", "Store Back", "Buy Back" })
		{
			Do("click " + name);
			Do("frames 10");
		}
		Assert.False(MainNotification.Instance.buyNotification.activeSelf);
		// With no popup left, back on the map shows the quit question, title text 6, and its
		// button asks the engine to quit.
		Do("back");
		Do("frames 10");
		Assert.Equal(Text(6), MainNotification.Instance.textNotification_Title.text);
		Do("click Text Button");
		Do("frames 20");
		Assert.True(EngineHost.QuitRequested);
	}
}
