using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Energy, heroes, skins, store, daily reward, achievements, hero board, crystal bowl.
public class EconomyTests : GameTest
{
	const EHERO_TYPE Agnes = EHERO_TYPE.AGNES;

	// A returning player on the map.
	static void Map()
	{
		PlayerData.MaxLevel = 2;
		PlayerData.FirstMapVisit = false;
		Boot(300);
		// The first start downloads every bundle of the manifest, which takes real time.
		for (int i = 0; i < 1000 && Find<LoadingScreen>() != null; i++) EngineHost.Frame();
	}

	static void Click(string name, int frames = 30)
	{
		Do("click " + name);
		EngineHost.Frames(frames);
	}

	static int Energy => PlayerData.GetHeroEnergy(PlayerData.CurrentHero);

	// The energy tab: the first time a free full refill, then a refill for 4000 coins and +1 for a video.
	[Fact]
	public void EnergyTabRefillsFreeFirstThenForCoinsOrAVideo()
	{
		Map();
		PlayerData.SetHeroEnergy(Agnes, 1);
		Click("Energy Tab");
		Click("Free Refill");
		Assert.Equal(5, Energy);
		Assert.Null(Object.FindObjectOfType<MapTutorialScreen>());

		PlayerData.SetHeroEnergy(Agnes, 1);
		PlayerData.Coins = 5000;
		Click("Energy Tab");
		Click("Energy Refill");
		Assert.Equal(5, Energy);
		Assert.Equal(1000, PlayerData.Coins);

		PlayerData.SetHeroEnergy(Agnes, 1);
		Click("Energy Tab");
		Click("Energy Video");
		Assert.Equal(2, Energy);

		// Under 4000 coins a refill changes nothing, and the store notification offers the smallest pack
		// that covers the shortfall, on the way to the store.
		int coins = PlayerData.Coins;
		Click("Energy Tab");
		Click("Energy Refill");
		Assert.Equal(2, Energy);
		Assert.Equal(coins, PlayerData.Coins);
		Assert.True(MainNotification.Instance.storeNotification.activeSelf);
		Assert.Equal(4000, PlayerData.CurrentPack.PackValue);
		Click("Store Go");
		Assert.True(MainHUD.Instance.storeMenu.gameObject.activeSelf);
		Assert.True(EngineHost.FindObjectByName("Coins 1 Slot").activeInHierarchy);
		Assert.Empty(EngineHost.Exceptions);
	}

	// Energy rules: one point per 15 minutes up to the maximum; a level costs its energy and needs it.
	[Fact]
	public void EnergyRegeneratesToItsCapAndALevelNeedsItsCost()
	{
		PlayerData.ShowEnergyTutorial = false;
		Map();
		PlayerData.SetHeroEnergy(Agnes, 2);
		PlayerData.AgnesEnergyRegenTicks = DateTime.Now.AddMinutes(-40).Ticks;
		Assert.Equal(4, Energy);
		Assert.InRange(TimeSpan.FromTicks(PlayerData.GetEnergyTicks(Agnes)).TotalMinutes, 4.9, 5);
		PlayerData.AgnesEnergyRegenTicks = DateTime.Now.AddHours(-10).Ticks;
		Assert.Equal(5, Energy);
		PlayerData.SetHeroEnergy(Agnes, 9);
		Assert.Equal(5, Energy);

		// Level 1 costs 1: played with energy, refused (energy popup) without.
		PlayerData.SetHeroEnergy(Agnes, 0);
		Click("Level 1");
		Click("Play");
		Assert.True(MainNotification.Instance.energyNotification.activeSelf);
		Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Click("Energy Back");
		PlayerData.SetHeroEnergy(Agnes, 3);
		Click("Play", 10);
		Assert.Equal(2, Energy);
	}

	// Heroes: select an owned hero; buy a locked one with crystals; too few crystals open the buy-more flow.
	[Fact]
	public void HeroesAreSelectedOrBoughtWithCrystals()
	{
		Map();
		PlayerData.Crystals = 60;
		Click("heroButton(Clone)#2");
		Click("Buy Hero");
		Click("Buy Confirm");
		Assert.True(PlayerData.HeroUnlocked(EHERO_TYPE.HAKA));
		Assert.Equal(EHERO_TYPE.HAKA, PlayerData.CurrentHero);
		Assert.Equal(10, PlayerData.Crystals);
		// The unlock effect closes with a tap.
		HeroesMenu heroes = MenuManager.Instance.mapMenu.heroesMenu;
		Assert.True(heroes.unlockEffect.activeSelf);
		Click("unlockEffect");
		Assert.False(heroes.unlockEffect.activeSelf);

		Click("heroButton(Clone)#1");
		Assert.Equal(Agnes, PlayerData.CurrentHero);

		Click("heroButton(Clone)#3");
		Click("Buy Hero");
		Click("Buy Confirm");
		Assert.False(PlayerData.HeroUnlocked(EHERO_TYPE.ANIKI_BOBO));
		Assert.Equal(10, PlayerData.Crystals);
		Assert.True(MainNotification.Instance.storeNotification.activeSelf);
		Assert.Equal(60, PlayerData.CurrentPack.PackValue);
		// Its back reopens the hero's buy popup; with the crystals, the hero is bought and charged.
		Click("Store Back");
		Assert.True(MainNotification.Instance.buyNotification.activeSelf);
		PlayerData.Crystals = 60;
		Click("Buy Confirm");
		Assert.True(PlayerData.HeroUnlocked(EHERO_TYPE.ANIKI_BOBO));
		Assert.Equal(10, PlayerData.Crystals);

		// Haka becomes available at level 17.
		Assert.False(PlayerData.HeroAvailable(EHERO_TYPE.HAKA));
		PlayerData.MaxLevel = 17;
		Assert.True(PlayerData.HeroAvailable(EHERO_TYPE.HAKA));
		Assert.Equal(EHERO_TYPE.HAKA, PlayerData.LatestHeroAvailable());

		// A bought hero plays a level.
		Click("Store Go");
		Do("back");
		Do("frames 10");
		Click("heroButton(Clone)#2");
		Click("Level 1");
		Click("Play", 200);
		Assert.IsType<Haka>(GameManager.Instance.Hero);
		Assert.Empty(EngineHost.Exceptions);

		// The next start, with Haka selected, loads Haka's skins (the loader clears the collections for the map) and reaches the map.
		NewRun();
		Program.Boot();
		for (int i = 0; i < 60 && EngineHost.FindObjectByName("HakaSkins") == null; i++)
		{
			EngineHost.Frames(1);
			System.Threading.Thread.Sleep(20);
		}
		Assert.NotNull(EngineHost.FindObjectByName("HakaSkins"));
		EngineHost.Frames(300);
		Assert.True(MenuManager.Instance.mapMenu.gameObject.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	// A skin whose achievement is complete is unlocked from the skins menu; locked skins cannot be
	// picked; the skin's ability lowers a level's energy cost and raises the game's chest coins.
	[Fact]
	public void SkinsUnlockByAchievementAndTheirAbilitiesApply()
	{
		Map();
		PlayerData.Coins = 5000;
		Click("Hero Tab");
		Click("Unlock");
		Assert.True(PlayerData.GetUnlockedSkin(Agnes, 2));
		Assert.Equal(2, PlayerData.GetCurrentSkin(Agnes));
		Assert.True(MenuManager.Instance.SkinsMenu.unlockEffect.activeSelf);
		Click("unlockEffect");
		Assert.False(MenuManager.Instance.SkinsMenu.unlockEffect.activeSelf);
		Click("Skin Slot(Clone)#4");
		Assert.False(PlayerData.GetUnlockedSkin(Agnes, 3));
		Click("Skin Slot(Clone)#1");
		Assert.Equal(0, PlayerData.GetCurrentSkin(Agnes));

		// Skin 4 gives one energy: level 1 (cost 1) is free.
		PlayerData.SetUnlockedSkin(Agnes, 4);
		PlayerData.SetCurrentSkin(Agnes, 4);
		Do("send SkinsMenu GoBack");
		Click("Level 1");
		Assert.Equal("x 0", Object.FindObjectOfType<LevelMenu>().levelCost.text);
		Click("Play", 10);
		Assert.Equal(5, Energy);
		EngineHost.Frames(200);
		Assert.IsType<AgnesPsico>(GameManager.Instance.Hero.Skin);
		// Skin 3 gives 5 % more chest coins.
		PlayerData.SetCurrentSkin(Agnes, 3);
		Assert.Equal(105, GameManager.Instance.ChestExtraCoins(100));
		Assert.Empty(EngineHost.Exceptions);
	}

	// The store: a real-money pack fails unpaid and credits nothing; the free offers pay once (the video each
	// time); a coin pack is bought with crystals, and with too few crystals the buy-more flow opens.
	[Fact]
	public void StorePacksAndFreeOffers()
	{
		Map();
		Click("Store Tab");
		string failed = null;
		Action<string> onFailed = error => failed = error;
		StorePlugin.BuyItemFailed += onFailed;
		Assert.Equal("0.99", EngineHost.FindObjectByName("Crystals 1 Slot").GetComponent<PaySlot>().price.text);
		Click("Crystals 1 Slot");
		StorePlugin.BuyItemFailed -= onFailed;
		Assert.Equal("PaymentDeclined", failed);
		Assert.Equal(0, PlayerData.Crystals);
		Assert.False(StorePlugin.Instance.Buying);

		Click("Free Tab");
		Click("Facebook Slot");
		Click("Facebook Slot");
		Click("Twitter Slot");
		Click("Video Slot");
		Click("Video Slot");
		Assert.True(PlayerData.FacebookLike && PlayerData.TwitterFollow);
		Assert.Equal(10, PlayerData.Crystals);
		// 500 a video (the options menu on the map pays its own video prize too).
		int options = Object.FindObjectOfType<OptionsMenu>() != null ? 500 : 0;
		Assert.Equal(2 * (500 + options), PlayerData.Coins);

		// A coin-pack slot opens the buy notification.
		int coins = PlayerData.Coins;
		Click("Pay Tab");
		Click("Coins 1 Slot");
		Click("Buy Confirm");
		Assert.Equal(5, PlayerData.Crystals);
		Assert.Equal(coins + 4000, PlayerData.Coins);
		Click("Coins 2 Slot");
		Click("Buy Confirm");
		Assert.Equal(5, PlayerData.Crystals);
		Assert.Equal(coins + 4000, PlayerData.Coins);
		Assert.True(MainNotification.Instance.storeNotification.activeSelf);
		Assert.Equal(10, PlayerData.CurrentPack.PackValue);
		Assert.Empty(EngineHost.Exceptions);
	}

	// By the server's clock the map opens the daily reward; it is collected once a day, the next one
	// comes at the next midnight.
	[Fact]
	public void DailyRewardIsCollectedOnceADay()
	{
		using var server = new GameServerProcess();
		Map();
		EngineHost.Frames(100);
		DailyRewardMenu menu = Object.FindObjectOfType<DailyRewardMenu>();
		Assert.NotNull(menu);
		Click("Collect", 100);
		Assert.Equal(1, PlayerData.Crystals);
		Assert.Equal(1, PlayerData.DailyRewards);
		long midnight = new DateTimeOffset(DateTime.UtcNow.Date.AddDays(1)).ToUnixTimeSeconds();
		Assert.Equal(midnight, PlayerData.NextReward_Timestamp);
		Assert.False(menu.gameObject.activeSelf);

		// Opened again the same day (the map's button), it has nothing to collect.
		Click("dailyPrizeButton");
		EngineHost.Frames(30);
		Do("send DailyRewardMenu CollectReward");
		EngineHost.Frames(100);
		Assert.Equal(1, PlayerData.Crystals);
		Assert.Empty(EngineHost.Exceptions);
	}

	// Daily reward rules: a missed day takes the streak back to the start of its row of five, and rewards taken
	// before come again as coins; the fifteenth is the big prize, after which none is offered.
	[Fact]
	public void DailyStreakResetsAfterAMissedDayAndEndsWithTheBigPrize()
	{
		using var server = new GameServerProcess();
		int now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		PlayerData.DailyRewards = 7;
		PlayerData.NextReward_Timestamp = now - 2 * 86400;
		Map();
		EngineHost.Frames(100);
		Click("Collect", 100);
		Assert.Equal(5, PlayerData.DailyRewards_ResetDays);
		Assert.Equal(6, PlayerData.DailyRewards);
		Assert.Equal(1000, PlayerData.Coins);
		Assert.Equal(0, PlayerData.Crystals);

		NewRun();
		PlayerData.DailyRewards = 14;
		PlayerData.NextReward_Timestamp = now - 3600;
		Map();
		EngineHost.Frames(100);
		Click("Collect", 100);
		Assert.Equal(15, PlayerData.DailyRewards);
		Assert.Equal(4, PlayerData.Crystals);

		NewRun();
		PlayerData.NextReward_Timestamp = now - 3600;
		Map();
		EngineHost.Frames(100);
		Assert.Null(Object.FindObjectOfType<DailyRewardMenu>());
		Assert.Empty(EngineHost.Exceptions);
	}

	// Google Play Games' progress (percent) of an achievement of the table.
	static double Reported(int id)
	{
		string storeID = AchievementsManager.Instance.GetAchievment(id).StoreID;
		double percent = 0;
		Social.LoadAchievements(all => percent = all.Where(a => a.id == storeID).Select(a => a.percentCompleted).FirstOrDefault());
		return percent;
	}

	// Kills in a level and the coins it pays count towards the hero's achievements, kept and reported
	// to Google Play Games when the map loads.
	[Fact]
	public void PlayingALevelAdvancesTheHerosAchievements()
	{
		PlayerData.MaxLevel = 2;
		PlayerData.ABValue = 1;
		Boot(700);
		Do("click Play");
		Do("frames 330");
		for (int i = 0; i < 3000 && !LevelUIManager.GetInstance().winMenu.gameObject.activeSelf; i++)
		{
			Do("click Purple Enemy");
			EngineHost.Frame();
		}
		EngineHost.Frames(300);
		int kills = EnemyManager.Instance.KilledCounters.Values.Sum();
		Assert.InRange(kills, 1, 9);
		Do("send WinMenu NextLevelClicked");
		EngineHost.Frames(300);
		Assert.Equal("Menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.Equal(kills, PlayerData.GetAchievementValue(6));
		Assert.Equal(kills * 10.0, Reported(6), 3);
		Assert.Equal(PlayerData.Coins, PlayerData.GetAchievementValue(2));
		Do("send Menu Manager ActivateAchievementsUI");
		Assert.Empty(EngineHost.Exceptions);
	}

	// Achievement rules: an achievement counts only for its hero and completes at its goal (notified, reported at
	// 100 %); days played count from the last day seen; a level's result and the arenas entered count too.
	[Fact]
	public void AchievementsCountForTheirHeroUpToTheirGoal()
	{
		PlayerData.SetAchievementValue(-5, PlayerData.Today_Timestamp - 3);
		Map();
		GameAchievement coins = AchievementsManager.Instance.GetAchievment(2);
		PlayerData.Coins = 4999;
		Assert.False(coins.Completed);
		Assert.Equal(4999, PlayerData.GetAchievementValue(2));
		Assert.False(MainHUD.Instance.notificationIcon.gameObject.activeSelf);
		PlayerData.Coins += 2;
		Assert.True(coins.Completed);
		Assert.Equal(5000, coins.CurrentValue);
		Assert.Equal(100, Reported(2));
		Assert.True(MainHUD.Instance.notificationIcon.gameObject.activeSelf);
		Assert.Equal(0, AchievementsManager.Instance.GetAchievment(14).CurrentValue);
		Assert.Equal(3, AchievementsManager.Instance.GetAchievment(5).CurrentValue);

		PlayerData.CurrentHero = EHERO_TYPE.ANIKI_BOBO;
		PlayerData.SetScore(2, 9001, 3, EHERO_TYPE.ANIKI_BOBO);
		Assert.True(AchievementsManager.Instance.GetAchievment(11).Completed);
		Assert.Equal(3, AchievementsManager.Instance.GetAchievment(10).CurrentValue);
		for (int i = 0; i < 3; i++) SmashTime_AchievementsManager.GetInstance().EnteredArena();
		Assert.True(AchievementsManager.Instance.GetAchievment(13).Completed);
		Assert.Empty(EngineHost.Exceptions);
	}

	// The hero board (no menu of the code opens the board; it is set up here as a scene holds it): moving the hero's
	// piece opens the tiles' chests, raises and saves the hero's level, and past the last tile starts over.
	[Fact]
	public void BoardMovesRaiseTheHerosLevelAndPayTheTiles()
	{
		Map();
		var path = new GameObject("Path").transform;
		var tiles = new BoardTile[4];
		for (int i = 3; i >= 0; i--)
		{
			var tile = new GameObject("Tile " + i);
			tile.AddComponent<tk2dSprite>();
			tile.transform.parent = path;
			tiles[i] = tile.AddComponent<BoardTile>();
			tiles[i].nextTile = i < 3 ? tiles[i + 1] : null;
		}
		tiles[1].prizeType = tiles[3].prizeType = EPRIZE_TYPE.COIN;
		tiles[1].prizeTier = tiles[3].prizeTier = 3;
		tiles[2].prizeTier = 2;
		var go = new GameObject("Board");
		go.SetActive(false);
		var board = go.AddComponent<Board>();
		board.startTile = tiles[0];
		board.playerPiece = go.AddComponent<tk2dSprite>();
		board.prizeInfo = new GameObject("Prize").AddComponent<tk2dTextMesh>();
		board.disablerCollider = go.AddComponent<BoxCollider2D>();
		go.SetActive(true);

		// Level 1 stands on tile 1, whose chest is open.
		board.MoveNext(2);
		EngineHost.Frames(60);
		Assert.False(board.isMoving);
		Assert.Equal(3, PlayerData.GetHeroLevel(Agnes));
		Assert.Equal(2, PlayerData.Crystals);
		Assert.Equal(100, PlayerData.Coins);
		board.MoveNext();
		EngineHost.Frames(30);
		Assert.Equal(4, PlayerData.GetHeroLevel(Agnes));
		Assert.Equal(3, PlayerData.Crystals);
		Assert.Empty(EngineHost.Exceptions);
	}

	// The crystal bowl (no spawner of the code drops crystals; the bowl is set up as a scene holds it and the physics'
	// trigger message sent): a falling crystal adds the bowl's multiplier once.
	[Fact]
	public void CrystalBowlAddsItsMultiplierPerCrystal()
	{
		var go = new GameObject("Bowl");
		go.SetActive(false);
		var bowl = go.AddComponent<CrystalBowl>();
		bowl.multiplier = 3;
		bowl.multiplierText = new GameObject("Text").AddComponent<tk2dTextMesh>().gameObject;
		go.SetActive(true);
		var crystal = new GameObject("Crystal");
		crystal.AddComponent<Rigidbody2D>();
		Collider2D body = crystal.AddComponent<BoxCollider2D>();
		go.SendMessage("OnTriggerEnter2D", body);
		go.SendMessage("OnTriggerEnter2D", body);
		EngineHost.Frames(20);
		Assert.Equal(3, PlayerData.Crystals);
		Assert.Equal(go.transform, crystal.transform.parent);
		Assert.Empty(EngineHost.Exceptions);
	}
}
