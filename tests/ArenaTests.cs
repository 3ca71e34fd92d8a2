using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using Xunit;

// Timed arena events from the map (online from the server's events, offline against NPCs), their ends,
// ranks and prizes.
public class ArenaTests : GameTest
{
	static ArenaManager Game => ArenaManager.GetInstance();
	static string Scene => SceneManager.GetActiveScene().name;

	// The map's arena button, then the (first) event of the list.
	static void OpenFirstEvent()
	{
		Do("click arenaButton");
		Do("frames 60");
		Do("click Arena");
		Do("frames 60");
	}

	// Play on the arena menu; the arena loads and counts down.
	static void Play() { Do("click Play"); Do("frames 330"); }

	// Taps every enemy on the field (golden bouncinis too) and now and then the ground, which breaks combo
	// streaks, until the end menu shows.
	static void PlayToTheEnd()
	{
		for (int i = 0; i < 4000 && !ArenaUIManager.GetInstance().endMenu.gameObject.activeSelf; i++)
		{
			EngineHost.Frame();
			if (i % 2 == 0)
				foreach (Enemy enemy in Game.ActiveEnemies.ToArray()) enemy.GetComponent<tk2dUIItem>().SimulateClick();
			if (i % 60 == 0) Do("click Zone 1");
		}
		Do("frames 400");
	}

	// The end menu's coins are collected and its high score popup (after a new high score) closes: the arena menu
	// shows the leaderboard.
	static void Collect()
	{
		Do("click collectButton");
		Do("frames 200");
		Do("click Highscore Popup(Clone)/Close");
		Do("frames 200");
	}

	// The end menu, its high score popup, the arena menu and the event list close: back on the map.
	static void BackToMap()
	{
		Collect();
		for (int i = 0; i < 2; i++) { Do("click Close"); Do("frames 200"); }
	}

	// A Facebook button, then the social popup's.
	static void SignIn()
	{
		Do("send SocialNetworkPlugin Connect");
		Do("frames 30");
		Do("click Facebook");
		Do("frames 100");
	}

	static int Now => (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;

	[Fact]
	public void OfflineWeeklyArenaFromMapScoresAndCollectsDoubledCoins()
	{
		PlayerData.MaxLevel = 5;
		Boot(700);
		OpenFirstEvent();
		Assert.Equal(PlayerData.OFFLINE_ARENA_EVENT_ID, PlayerData.CurrentArena.EventId);
		Play();
		Assert.Equal("Arena", Scene);
		Assert.Equal(4, PlayerData.GetHeroEnergy(EHERO_TYPE.AGNES));

		PlayToTheEnd();
		// 60 seconds and the golden bouncini of the last 5 seconds (+10); then the time ran out.
		Assert.InRange(Game.GameplayTimer, 69f, 71f);
		Assert.Equal(0, Game.TimeOutTimer);
		Assert.True(Game.CurrentScore > 0);
		Assert.Equal(Game.CurrentScore, PlayerData.OfflineArenaHighscore);

		int coins = Game.CoinsCounter;
		Do("click videoButton");
		Do("frames 60");
		Collect();
		Assert.Equal(2 * coins, PlayerData.Coins);
		Assert.Contains(Analytics.Recorded, e => e.Key == "arena_end");

		// Replays in the same scene draw their waves and their last seconds' golden bouncini again, game after game:
		// each starts with the patterns and bonuses that the last one left set aside for reuse.
		for (int game = 2; game <= 4; game++)
		{
			Play();
			Assert.Equal(EARENA_STATE.PLAYING, Game.CurrentState.StateType);
			PlayToTheEnd();
			Assert.InRange(Game.GameplayTimer, 69f, 71f);
			Collect();
		}
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void OnlineEventScoreGoesToServerAndEndedEventPrizeIsCollectedOnce()
	{
		using var server = new GameServerProcess();
		PlayerData.MaxLevel = 5;
		PlayerData.NextReward_Timestamp = int.MaxValue;   // today's daily reward taken: the map shows
		Boot(700);
		SignIn();
		OpenFirstEvent();
		Assert.Equal(1, PlayerData.CurrentArena.EventId);
		Play();
		PlayToTheEnd();
		Assert.Equal(Game.CurrentScore, ServerManager.Instance.GetGameEventScores(1).Find(s => s.PlayerID == PlayerData.UserProfile.ID).Score);

		// On the map again: event 2 has ended with the player 2nd of 2, whose prize is 30 crystals.
		BackToMap();
		Assert.Equal("Menu", Scene);
		Do("click Collect Prize");
		Do("frames 100");
		Assert.Equal(30, PlayerData.Crystals);
		// Collected again, the server refuses it: the popup stays and nothing more is paid.
		MainNotification.Instance.ActivateEventEndNotification(2, 2, EHERO_TYPE.AGNES);
		Do("frames 1");
		Do("click Collect Prize");
		Do("frames 100");
		Assert.Equal(30, PlayerData.Crystals);
		Assert.NotNull(Find<EventEndNotification>());
		ServerManager.Instance.RequestEndedEvents();
		Do("frames 30");
		Assert.Empty(ServerManager.Instance.EndedEvents);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void EndedOfflineEventRanksAgainstNpcsAndPaysOnce()
	{
		PlayerData.MaxLevel = 5;
		PlayerData.OfflineArenaHighscore = 250;
		EncryptedPlayerPrefs.SetInt("OfflineArenaEndTimestamp", Now - 3600);
		Boot(700);
		// NPCs scored 300, 200 and 100: 2nd, in the 1-3 range of 500 coins.
		Assert.Equal("You finished in place 2!", Find<EventEndNotification>().rankText.text);
		Do("click Collect Prize");
		Do("frames 60");
		Assert.Equal(500, PlayerData.Coins);
		Assert.Null(Find<EventEndNotification>());
		Assert.True(PlayerData.OfflineArenaEndTimestamp > Now);

		NewRun();
		Boot(700);
		Assert.Null(Find<EventEndNotification>());
		Assert.Equal(500, PlayerData.Coins);
	}

	[Fact]
	public void PrizeFollowsTheRankRange()
	{
		PlayerData.MaxLevel = 5;
		Boot(700);
		// The offline event's ranges: 1-3 500 coins, 4-10 300, 11-15 200, 16-20 100; none past 20.
		int coins = 0;
		foreach ((int rank, int prize) in new[] { (1, 500), (3, 500), (4, 300), (10, 300), (11, 200), (15, 200), (16, 100), (20, 100), (21, 0) })
		{
			MainNotification.Instance.ActivateEventEndNotification(PlayerData.OFFLINE_ARENA_EVENT_ID, rank, EHERO_TYPE.AGNES);
			Do("frames 1");
			Do("click Collect Prize");
			Do("frames 60");
			Assert.Equal(coins += prize, PlayerData.Coins);
		}
	}

	[Fact]
	public void ArenaNeedsLevel5InternetAndEnergy()
	{
		PlayerData.MaxLevel = 4;
		Boot(700);
		PlayerData.SetHeroEnergy(EHERO_TYPE.AGNES, 0);
		Do("send MenuManager ActivateArenaListMenu");
		Do("frames 60");
		Assert.False(MenuManager.Instance.ArenaListMenu.gameObject.activeSelf);
		Assert.Equal("Arena locked", MainNotification.Instance.textNotification_Title.text);
		Assert.False(MenuManager.Instance.mapMenu.arenaButton.activeSelf);   // the map has no arena button yet

		PlayerData.MaxLevel = 5;
		MenuManager.Instance.mapMenu.arenaButton.SetActive(true);   // as the map shows it from level 5 on
		Do("click Close");   // the level menu that the map opened
		Do("frames 30");
		OpenFirstEvent();
		Do("offline");
		Play();
		Assert.Equal("No connection", MainNotification.Instance.textNotification_Title.text);
		Do("send ArenaMenu ConnectFacebook");   // the leaderboard's Facebook button, offline: the menu stays
		Do("frames 10");
		Assert.NotNull(Find<ArenaMenu>());
		Do("online");
		Play();
		Assert.NotNull(Find<MapTutorialScreen>()); // the energy popup's first time
		Assert.Equal(0, PlayerData.GetHeroEnergy(EHERO_TYPE.AGNES));
		Assert.Equal("Menu", Scene);
	}

	[Fact]
	public void EventForAnotherHeroAsksForThatHero()
	{
		// Event 2 running, for Aniki Bobo only, whom the player doesn't own.
		using var server = new GameServerProcess(DataDir, seed => { seed["events"][1]["timeStart"] = -1; seed["events"][1]["timeEnd"] = 24; seed["events"][1]["allowedHeroes"][0] = 1; });
		PlayerData.MaxLevel = 5;
		PlayerData.NextReward_Timestamp = int.MaxValue;
		PlayerData.Crystals = 60;
		Boot(700);
		SignIn();
		Do("click arenaButton");
		Do("frames 60");
		Do("click Arena(Clone)");
		Do("frames 60");
		Assert.True(MainNotification.Instance.heroNotification.activeSelf);
		Assert.Null(PlayerData.CurrentArena);
		Assert.True(MenuManager.Instance.ArenaListMenu.gameObject.activeSelf);

		// The popup's buy button: the hero is bought for its crystals, and the popups close.
		Do("click Hero Select");
		Do("frames 60");
		Assert.True(PlayerData.HeroUnlocked(EHERO_TYPE.ANIKI_BOBO));
		Assert.Equal(EHERO_TYPE.ANIKI_BOBO, PlayerData.CurrentHero);
		Assert.Equal(10, PlayerData.Crystals);
		Assert.False(MainNotification.Instance.heroNotification.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	// An event for a hero that the game doesn't have is left out of the list: the next event takes its slot.
	[Fact]
	public void EventForAHeroNotInTheGameIsLeftOut()
	{
		using var server = new GameServerProcess(DataDir, seed =>
		{
			seed["events"][0]["allowedHeroes"] = new System.Text.Json.Nodes.JsonArray(99);
			seed["events"][1]["timeStart"] = -1;
			seed["events"][1]["timeEnd"] = 24;
		});
		PlayerData.MaxLevel = 5;
		PlayerData.NextReward_Timestamp = int.MaxValue;
		Boot(700);
		SignIn();
		Do("click arenaButton");
		Do("frames 60");
		ArenaSlot slot = Assert.Single(UnityEngine.Object.FindObjectsOfType<ArenaSlot>());
		Assert.Equal("Agnes Cup", slot.title.text);
	}

	[Fact]
	public void GoldenBounciniTimeIsCappedAt99()
	{
		PlayerData.MaxLevel = 5;
		Boot(700);
		OpenFirstEvent();
		Play();
		Assert.Equal(EARENA_STATE.PLAYING, Game.CurrentState.StateType);
		float before = Game.TimeOutTimer;
		Game.SmashedGoldenBouncini();
		Assert.Equal(before + ArenaManager.TIME_EXTENSION, Game.TimeOutTimer);
		for (int i = 0; i < 4; i++) Game.SmashedGoldenBouncini();
		Assert.Equal(99, Game.TimeOutTimer);
		Assert.Equal("99", ((ArenaHUD)ArenaUIManager.GetInstance().hud).timerHUD.time.text);
	}
}
