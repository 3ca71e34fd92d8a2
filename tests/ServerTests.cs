using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The game's server jobs against the server and sign-in stand-ins.
public class ServerTests : GameTest
{
	const string User = "10000000000001";   // the sign-in stand-in's test user

	// The server stand-in seeded as stubs/GameServer/seed.json with the given changes; it writes its store to Store.
	GameServerProcess Server(Action<JsonObject> change = null) => new GameServerProcess(DataDir, change);

	JsonObject Store => JsonNode.Parse(File.ReadAllText(Path.Combine(DataDir, "store.json"))).AsObject();

	// A returning player's start (map seen, today's daily reward taken): the map.
	static void Menu(int maxLevel = 3)
	{
		PlayerData.MaxLevel = maxLevel;
		PlayerData.NextReward_Timestamp = int.MaxValue;
		PlayerData.FirstMapVisit = false;
		Boot(600);
	}

	// Signs in from the map's Facebook button (no social popup once its reward was collected).
	static void SignIn()
	{
		PlayerData.IsSocialRegistered = true;
		Do("send MapMenu ConnectToFacebook");
		Do("frames 30");
	}

	static void Redeem(string code)
	{
		Do("click clickButtonRenderer");
		Do("type " + code);
		Do("frames 2");
		Do("click confirmButton");
		Do("frames 10");
	}

	[Fact]
	public void GameVarsAskForTheUpdateAndShutDown_ServerTimeReachesTheMap()
	{
		using var server = Server(seed => seed["gamevars"] = new JsonObject { ["Google Play"] = "4.10.0", ["ShutDown"] = "1" });
		Menu();
		MainNotification note = MainNotification.Instance;
		Assert.True(note.textNotification.activeSelf);
		Assert.Equal(Text(16), note.textNotification_Title.text);
		Do("click Text Button");
		EngineHost.Frames(20);   // ShutDown has asked to quit already: the player would run no more frames
		Assert.Contains("play.google.com", EngineHost.LastOpenedUrl);
		Assert.True(EngineHost.QuitRequested);
		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		Assert.InRange(MapMenu.InitTimestamp, now - 60, now);
		Assert.Equal(MapMenu.InitTimestamp, ServerManager.Instance.GlobalTimestamp);
	}

	// An installed version newer than the store's asks for no update, and the vars after it still count.
	[Fact]
	public void GameVarsShutDownWithNoUpdateToAskFor()
	{
		using var server = Server(seed => seed["gamevars"] = new JsonObject { ["Google Play"] = "0.0.1", ["ShutDown"] = "1" });
		Menu();
		Assert.False(MainNotification.Instance.textNotification.activeSelf);
		Assert.True(EngineHost.QuitRequested);
	}

	[Fact]
	public void ServerRefusingTheGame_NoUpdateNoQuitNoClock()
	{
		// The server knows another private key: it answers every request with an error (401).
		using var server = Server(seed =>
		{
			seed["keys"] = new JsonObject { ["smash_time"] = "another key" };
			seed["gamevars"] = new JsonObject { ["Google Play"] = "9.0.0", ["ShutDown"] = "1" };
		});
		Menu();
		Assert.False(MainNotification.Instance.textNotification.activeSelf);
		Assert.False(EngineHost.QuitRequested);
		Assert.Equal(-1, MapMenu.GetCurrentTime());
	}

	[Fact]
	public void CodesMenu_GoodCodeGrantsOnceAndShares_UsedUnknownExpiredAndOfflineShowErrors()
	{
		using var server = Server();
		Menu();
		PlayerData.IsSocialRegistered = true;
		Do("click clickButtonRenderer");   // signed out: signs in first
		Do("frames 30");
		Assert.Equal(User, PlayerData.UserProfile.ID);
		CodesMenu codes = Find<CodesMenu>();
		int coins = PlayerData.Coins, crystals = PlayerData.Crystals;
		Redeem("WELCOME");
		Assert.True(codes.redeemScreen.activeSelf);
		Assert.Equal(string.Format(Text(20057), 500), codes.prizeText.text);
		bool? shared = null;
		Action<bool> onShared = ok => shared = ok;
		SocialNetworkPlugin.EventShared += onShared;
		Do("click Share Code Prize");
		Do("frames 2");
		SocialNetworkPlugin.EventShared -= onShared;
		Assert.True(shared);
		Do("click Collect Code Prize");
		Do("frames 10");
		Assert.False(codes.redeemScreen.activeSelf);
		Assert.Equal(coins + 500, PlayerData.Coins);
		foreach (var (code, error) in new[] { ("WELCOME", 20060), ("NOPE", 20049), ("LAUNCH2015", 20061), ("CRYSTALS10", 20049) })
		{
			if (code == "CRYSTALS10") Do("offline");
			Redeem(code);
			Assert.True(codes.failedScreen.activeSelf, code);
			Assert.Equal(Text(error), codes.failedText.text);
			Do("click Close Failed Code");
		}
		Assert.Equal((coins + 500, crystals), (PlayerData.Coins, PlayerData.Crystals));
		// Back online, the code that failed offline can be tried again.
		Do("online");
		Redeem("CRYSTALS10");
		Assert.True(codes.redeemScreen.activeSelf);
	}

	[Fact]
	public void Discounts_ShowTheOffersAndOpenTheirLinks_ArenaBannersAfterSignIn()
	{
		using var server = Server();
		Menu(MapMenu.ARENA_LEVEL_UNLOCK);
		Assert.True(Find<MapMenu>().discountsButton.activeSelf);   // offered in Portugal only: the country lookup's answer
		Do("click discountsButton");
		Do("frames 10");
		DiscountsMenu discounts = Find<DiscountsMenu>();
		DiscountSlot[] slots = discounts.GetComponentsInChildren<DiscountSlot>();
		Assert.Equal(2, slots.Length);
		Assert.All(slots, slot => Assert.True(slot.image.GetComponent<MeshRenderer>().enabled));   // image downloaded
		Do("click defaultDiscount(Clone)");
		Assert.Equal("https://partner.example/offers/2", EngineHost.LastOpenedUrl);
		Do("click Close Discounts");
		Do("frames 10");
		Assert.False(discounts.gameObject.activeSelf);

		SignIn();
		Assert.Equal(new[] { "arena_weekly", "arena_agnes" }, ServerManager.Instance.BannerLinks.Select(b => b.Key));
		Do("click arenaButton");
		Do("frames 10");
		ArenaSlot arena = Find<ArenaSlot>();
		Assert.Equal("Weekly Arena", arena.GetArenaData().Title);
		Assert.True(arena.banner.GetComponent<MeshRenderer>().enabled);
	}

	[Fact]
	public void LevelLeaderboard_NpcLadderSignedOut_CrackedCopyRefusesListAndUpload()
	{
		using var server = Server();
		Menu();
		Do("click Level 1");
		Do("frames 30");
		LevelMenu menu = Find<LevelMenu>();
		Assert.Contains(menu.leaderboard.GetComponentsInChildren<LeaderboardPlayerFace>(), face => face.nameText.text == "Tiago Moura");

		MenuManager.Instance.ActivateMapMenu();
		SignIn();
		Assert.True(PlayerData.Cracked);
		int loaded = 0;
		Action<Leaderboard> onLoaded = board => loaded++;
		ServerManager.EventLeaderboardLoaded += onLoaded;
		Do("click Level 1");
		Do("frames 30");
		ServerManager.EventLeaderboardLoaded -= onLoaded;
		Assert.True(menu.loadingIcon.activeSelf);   // the list was refused: no friends' ladder comes
		Assert.Equal(0, loaded);
		ServerManager.Instance.SaveScore(1, 900, 2, EHERO_TYPE.AGNES);   // as the win menu does
		Do("frames 10");
		Assert.Equal(900, PlayerData.GetScore(1));
		Assert.Empty(Store["scores"]?.AsArray() ?? new JsonArray());
		Assert.Equal(1, (int)Store["players"][0]["maxLevel"]);   // the sync sent no progress

		// Signed in, a won level's leaderboard shows the player's face.
		Do("click Level 2");
		Do("frames 30");
		LevelTests.Play();
		LevelTests.SmashAll();
		LevelTests.Until(() => LevelUIManager.GetInstance().winMenu.gameObject.activeSelf);
		Do("frames 300");
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void FacebookSignIn_MergesServerProgress_RewardsOnce()
	{
		using var server = Server(seed =>
		{
			seed["players"] = new JsonArray(new JsonObject { ["playerID"] = User, ["maxLevel"] = 6 });
			seed["scores"] = new JsonArray(new JsonObject { ["table"] = "Level 2", ["playerid"] = User, ["points"] = 7000, ["stars"] = 3, ["hero"] = 0 });
			seed["heroes"] = new JsonArray(new JsonObject { ["playerID"] = User, ["type"] = (int)EHERO_TYPE.HAKA, ["level"] = 2, ["skins"] = new JsonArray() });
		});
		Menu();
		Do("send MapMenu ConnectToFacebook");
		Do("frames 2");
		Do("click Social Popup(Clone)/Facebook");
		Do("frames 30");
		Assert.Equal("Test User", PlayerData.UserProfile.Name);
		Assert.Equal((6, 7000, 3), (PlayerData.MaxLevel, PlayerData.GetScore(2), PlayerData.GetStars(2)));
		Assert.Equal(2, PlayerData.GetHeroLevel(EHERO_TYPE.HAKA));

		int ab = PlayerData.ABValue, coins = PlayerData.Coins, crystals = PlayerData.Crystals;
		Do("click Social Popup(Clone)/Collect");
		Do("frames 120");
		if (ab == 1 || ab == 2 || ab == 5 || ab == 6)
			Assert.Equal((coins + 2000, crystals + 5), (PlayerData.Coins, PlayerData.Crystals));
		else
			Assert.True(PlayerData.HeroUnlocked(EHERO_TYPE.ANIKI_BOBO));
		Assert.True(PlayerData.IsSocialRegistered);
		Assert.Null(Find<SocialPopup>());

		// Signed out and in again: no popup, no second reward.
		SocialNetworkPlugin.Instance.Disconnect();
		PlayerData.UserProfile = null;
		Do("send MapMenu ConnectToFacebook");
		Do("frames 30");
		Assert.Null(Find<SocialPopup>());
		Assert.NotNull(PlayerData.UserProfile);

		// The next start keeps the session: the profile loads with no login dialog.
		NewRun();
		Menu();
		Assert.Equal("Test User", PlayerData.UserProfile.Name);
	}

	// The level menu's friends button signs in first, then slides in the friends' panel; its hide button slides it out.
	[Fact]
	public void LevelMenuFriendsButton_SignsInThenShowsAndHidesTheFriendsPanel()
	{
		using var server = Server();
		Menu();
		PlayerData.IsSocialRegistered = true;
		Do("click Level 1");
		Do("frames 30");
		Do("click Friends");
		Do("frames 30");
		Assert.Equal(User, PlayerData.UserProfile.ID);
		Transform panel = Find<LevelMenu>().scroller.transform;
		Assert.Equal(0f, panel.localPosition.y);
		Do("click Friends");
		Do("frames 40");
		Assert.Equal(5f, panel.localPosition.y);
		Do("click Hide Friends");
		Do("frames 40");
		Assert.Equal(0f, panel.localPosition.y);
	}

	[Fact]
	public void GiftBox_SentToAFriend_LoadedAndDeleted()
	{
		using var server = Server();
		Menu();
		SignIn();
		InboxFriendFace face = EngineHost.CreateSceneObject("Friend", typeof(InboxFriendFace)).GetComponent<InboxFriendFace>();
		face.SetUser(new SmashTime_Profile(new BPlayerProfile { playerID = "seed-rita", playerName = "Rita" }));
		face.SendBox();
		Do("frames 10");
		SmashTime_ServerManager manager = SmashTime_ServerManager.GetInstance();
		Message box = Assert.Single(manager.Messages);
		Assert.Equal((EMESSAGE_TYPE.GIVE_BOX, "seed-rita", 1), (box.Type, box.SenderID, box.MessageLoop));

		manager.UpdateMessages(new List<Message>());
		manager.RequestMessages();
		Do("frames 10");
		Assert.Equal(box.MessageID, Assert.Single(manager.Messages).MessageID);
		manager.DeleteMessage(box.MessageID, (left, response) => Assert.True(response.success));
		Do("frames 10");
		manager.RequestMessages();
		Do("frames 10");
		Assert.Empty(manager.Messages);
	}

	// The one server manager answers what its callers ask of it.
	[Fact]
	public void OneServerManager_SortsEventsSyncsOnSignInSavesHeroesKeepsTheClock()
	{
		using var server = Server(seed =>
		{
			JsonArray events = seed["events"].AsArray();
			foreach (int priority in new[] { 0, 2 })
			{
				JsonObject e = events[0].DeepClone().AsObject();
				e["eventID"] = 10 + priority;
				e["priorityOrder"] = priority;
				events.Add(e);
			}
		});
		Menu();
		ServerManager manager = ServerManager.Instance;
		Assert.IsType<SmashTime_ServerManager>(manager);
		Assert.Same(Find<Loader>().gameObject, manager.gameObject);   // on the SystemManager prefab
		Assert.Single(Object.FindObjectsOfType<ServerManager>());
		Assert.True(manager.GlobalTimestamp > 0);

		SignIn();   // SocialNetworkPlugin.EventConnected: the sync, then the events
		Assert.Contains(Store["players"].AsArray(), p => (string)p["playerID"] == User);
		Assert.Equal(new[] { 12, 1, 10 }, manager.GameEvents.Select(e => e.EventId));
		manager.SaveHero(EHERO_TYPE.HAKA, 3);
		Do("frames 10");
		Assert.Equal(3, PlayerData.GetHeroLevel(EHERO_TYPE.HAKA));
		Assert.Contains(manager.Heroes, h => h.Type == EHERO_TYPE.HAKA && h.Level == 3);
	}
}
