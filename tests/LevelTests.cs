using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// Story levels from the map and their ends, the level 1 tutorial, friends' help, mystics, A/B variants.
public class LevelTests : GameTest
{
	static LevelManager Game => LevelManager.GetInstance();
	static LevelUIManager UI => LevelUIManager.GetInstance();
	static ELEVEL_STATE State => Game.CurrentState.StateType;

	// A returning player (level 1 won) boots to the map, which opens level 2's menu.
	static void ToMap(int coins = 0, int ab = 1)
	{
		PlayerData.MaxLevel = 2;
		PlayerData.Coins = coins;
		PlayerData.ABValue = ab;
		Boot(700);
	}

	// Play on the level menu; the level loads and counts down.
	internal static void Play() => Until(() => { Do("click Play"); return SceneManager.GetActiveScene().name == "Level" && State == ELEVEL_STATE.PLAYING; });

	internal static void Until(Func<bool> done, int frames = 3000)
	{
		for (int i = 0; i < frames && !done(); i++) EngineHost.Frame();
		Assert.True(done());
	}

	// Taps the enemies on the field until the level has none left to send.
	internal static void SmashAll() => Until(() => { Do("click Purple Enemy"); return Game.EnemiesLeft == 0 && Game.ActiveEnemies.Count == 0; });

	// Waits for an enemy to reach the hero.
	static void Caught() => Until(() => State == ELEVEL_STATE.HERO_CAUGHT && UI.heroDanger.gameObject.activeSelf);

	static bool Sent(string name, string value = null) => Analytics.Recorded.Any(e => e.Key == name && (value == null || e.Value.Values.Contains(value)));

	[Fact]
	public void PlayFromMapSpendsEnergyAndWins()
	{
		ToMap();
		Assert.Equal(2, PlayerData.CurrentLevel);
		Play();
		Assert.Equal(4, PlayerData.GetHeroEnergy(EHERO_TYPE.AGNES));

		SmashAll();
		Until(() => UI.winMenu.gameObject.activeSelf);
		Do("frames 300");
		int stars = Game.StarUnlocked;
		Assert.Equal(Game.CurrentScore, PlayerData.GetScore(2));
		Assert.Equal(stars, PlayerData.GetStars(2));
		Assert.Equal(3, PlayerData.MaxLevel);
		Assert.Equal(new[] { 100, 300, 600 }[stars - 1], PlayerData.Coins);
		Assert.True(Sent("level_end", "level passed"));
		var killed = Amazon.MobileAnalytics.MobileAnalyticsManager.MobileAnalyticsManager.Recorded.Find(e => e.EventType == EREGISTER_EVENT.ENEMIES_KILLED);
		Assert.Equal("level passed", killed.Attributes[EREGISTER_ATTRIBUTE.LEVEL_RESULT]);
		Assert.True(killed.Metrics[EREGISTER_METRIC.PURPLE] > 0);

		// The leaderboard ranks the player's new score with the level's NPC; next leads to the map (A/B bucket 1).
		var scores = UI.winMenu.leaderboard.GetComponentsInChildren<LeaderboardPlayerFace>().Select(f => f.rankText.text + " " + f.scoreText.text);
		Assert.Equal(Game.CurrentScore > 8 ? new[] { "1 " + Game.CurrentScore, "2 8" } : new[] { "1 8", "2 " + Game.CurrentScore }, scores.OrderBy(x => x));
		Do("click nextLevelButtonAnim");
		Until(() => SceneManager.GetActiveScene().name == "Menu");
	}

	[Fact]
	public void LevelMenuRefusesWithoutEnergyOrCrystals()
	{
		ToMap();
		PlayerData.SetHeroEnergy(EHERO_TYPE.AGNES, 0);
		Do("click Mystic 1");
		Do("frames 30");
		Assert.Null(PlayerData.CurrentMystic1);
		Assert.Equal(0, PlayerData.Crystals);

		// The first time the energy tutorial explains, then the energy popup offers more.
		Do("click Play");
		Do("frames 60");
		Assert.False(PlayerData.ShowEnergyTutorial);
		Do("click Play");
		Do("frames 60");
		Assert.True(MainNotification.Instance.Opened);
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
		Assert.Equal(0, PlayerData.GetHeroEnergy(EHERO_TYPE.AGNES));
	}

	[Fact]
	public void HeroSavedForCoinsThenNoCoinsToContinue()
	{
		ToMap(1000);
		Play();
		Caught();
		Do("click Save Hero");
		Assert.Equal(0, PlayerData.Coins);
		Assert.True(Sent("save_me"));
		Until(() => State == ELEVEL_STATE.PLAYING);

		// The enemy that reached the hero missed the kill mission: the level ends with it failed.
		SmashAll();
		Until(() => UI.continueMenu.gameObject.activeSelf);
		Assert.Equal(ELEVEL_STATE.MISSION_FAIL, State);
		Do("click buyButton");
		Assert.Equal(ELEVEL_STATE.MISSION_FAIL, State);
		Assert.True(UI.continueMenu.gameObject.activeSelf);

		Do("click Quit");
		Until(() => UI.gameOverMenu.gameObject.activeSelf);
	}

	[Fact]
	public void MissionFailedContinuesWithTheFailedWaves()
	{
		ToMap(1150);
		Play();
		Caught();
		Do("click Save Hero");
		Until(() => State == ELEVEL_STATE.PLAYING);
		SmashAll();
		Until(() => UI.continueMenu.gameObject.activeSelf);

		Do("click buyButton");
		Assert.Equal(0, PlayerData.Coins);
		Assert.Equal(ELEVEL_STATE.PLAYING, State);
		Assert.Contains(Game.CurrentLevel.levelFailedWaves[0], Game.ActiveWaves);
		SmashAll();
		Until(() => UI.winMenu.gameObject.activeSelf);
		Assert.True(Game.CurrentLevel.Missions[0].IsCompleted);
		Assert.True(PlayerData.GetStars(2) > 0);
	}

	// Level 2's A variant walks one enemy of its second wave off its path and out of the field: it is missed, the
	// mission fails, and the continue wave brings it back.
	[Fact]
	public void EnemyThatLeavesTheFieldComesBackInTheContinueWave()
	{
		ToMap(150, ab: 0);
		Play();
		// Every enemy but that one is smashed.
		Until(() =>
		{
			foreach (Enemy enemy in Game.ActiveEnemies.ToArray())
				if (enemy.WavePath?.ElementId != 0) enemy.GetComponent<tk2dUIItem>().SimulateClick();
			return UI.continueMenu.gameObject.activeSelf;
		});
		Assert.Equal(1, EnemyManager.Instance.MissedEnemiesCounters[EENEMY_TYPE.PURPLE]);
		Assert.Equal(ELEVEL_STATE.MISSION_FAIL, State);

		Do("click buyButton");
		Assert.Equal(ELEVEL_STATE.PLAYING, State);
		Assert.Single(Game.ContinueEnemies);
		Until(() => Game.ActiveEnemies.Count == 1);
		Assert.Empty(Game.ContinueEnemies);
		SmashAll();
		Until(() => UI.winMenu.gameObject.activeSelf);
		Assert.True(Game.CurrentLevel.Missions[0].IsCompleted);
	}

	[Fact]
	public void SaveMeWithoutCoinsOffersCoinsThenConsolationPrize()
	{
		ToMap();
		Play();
		Caught();
		Do("click Save Hero");
		Assert.Equal(ELEVEL_STATE.HERO_CAUGHT, State);
		Assert.Equal(0, PlayerData.Coins);
		Assert.True(MainNotification.Instance.Opened);
		Assert.True(PlayerData.CurrentPack.PackValue >= 1000);

		Do("click Give Up");
		Until(() => UI.gameOverMenu.gameObject.activeSelf);
		Do("frames 30");
		Do("click box");
		Do("frames 30");
		Assert.Equal(50, PlayerData.Coins);
		Assert.True(Sent("level_end", "hero eaten"));
		Do("frames 30");
		Do("click Restart");
		Until(() => UI.levelMenu.gameObject.activeSelf);
	}

	[Fact]
	public void PauseMenuResumesRestartsAndQuits()
	{
		ToMap();
		Play();
		Do("click Dorravia");
		Assert.Equal(ELEVEL_STATE.PAUSE, State);
		Do("click Resume");
		Until(() => State == ELEVEL_STATE.PLAYING);
		Assert.False(UI.pauseMenu.gameObject.activeSelf);

		Do("focus false");   // leaving the app pauses the level
		Do("click Restart");
		Until(() => UI.levelMenu.gameObject.activeSelf);
		Assert.Equal(ELEVEL_STATE.START, State);
		Play();
		Assert.Equal(3, PlayerData.GetHeroEnergy(EHERO_TYPE.AGNES));

		Do("click Dorravia");
		Do("click Map");
		Until(() => SceneManager.GetActiveScene().name == "Menu");
		Assert.True(Sent("level_left"));
	}

	// A restart while the cup is down for a smashed enemy's returning ball: the new game starts with the cup idle.
	[Fact]
	public void RestartWhileTheCupIsDownStartsWithTheCupIdle()
	{
		ToMap();
		Play();
		var cup = Dorravia.Instance.GetComponent<tk2dSpriteAnimator>();
		Until(() => { Do("click Purple Enemy"); return cup.CurrentClip.name == "Go Down"; });
		Do("click Dorravia");
		Do("click Restart");
		Until(() => UI.levelMenu.gameObject.activeSelf);
		Play();
		Assert.True(Dorravia.Instance.IsDorraviaIdle());
	}

	// Level 2 again after each restart, its star scores set around the final score so that 0 to 3 are reached.
	[Fact]
	public void StarsAtEachStarScore()
	{
		ToMap();
		for (int stars = 0; stars <= 3; stars++)
		{
			Play();
			SmashAll();
			int score = Game.CurrentScore;
			int[] starScores = Game.CurrentLevel.StarScores;
			for (int i = 0; i < 3; i++) starScores[i] = score + i + 1 - stars;
			Game.CurrentLevel.firstStarScore = starScores[0];
			Until(() => (stars == 0 ? UI.gameOverMenu : (AnimatedMenu)UI.winMenu).gameObject.activeSelf);
			Assert.Equal(stars, PlayerData.GetStars(2));
			Do("send " + (stars == 0 ? "GameOverMenu" : "WinMenu") + " RestartClicked");
			Until(() => UI.levelMenu.gameObject.activeSelf);
		}
	}

	[Fact]
	public void TutorialStepsThroughAndMarksItselfDone()
	{
		Boot(300);
		Storyboard tutorial = Game.CurrentLevel.Storyboard;
		Until(() => Object.FindObjectOfType<ScrollableText>() != null);
		Do("frames 60");
		Assert.StartsWith("Tap a monster", Object.FindObjectOfType<ScrollableText>().GetComponent<tk2dTextMesh>().text);
		Assert.Single(Game.ActiveWaves);
		Assert.False(tutorial.IsFinished);

		Until(() => { Do("click Purple Enemy"); return tutorial.IsFinished; });
		Assert.Equal(1, PlayerPrefs.GetInt("StoryboardLevelDone_1_0"));
		Assert.Null(Object.FindObjectOfType<ScrollableText>());
		Assert.Equal(ELEVEL_STATE.PLAYING, State);
	}

	// The same tutorial with no balloon in its steps still ends, marks itself done and hands the level back.
	[Fact]
	public void TutorialWithNoBalloonStillMarksItselfDone()
	{
		Boot(0);
		Until(() => Game?.CurrentLevel?.Storyboard != null);
		Storyboard tutorial = Game.CurrentLevel.Storyboard;
		foreach (Storyboard.StoryboardStep step in tutorial.storyboardSteps)
			step.animationTriggers = step.animationTriggers.Where(a => a != Storyboard.ESTEP_ENTERACTION.SHOW_BALLOON).ToArray();

		Until(() => { Do("click Purple Enemy"); return tutorial.IsFinished; });
		Assert.Equal(1, PlayerPrefs.GetInt("StoryboardLevelDone_1_0"));
		Assert.Equal(ELEVEL_STATE.PLAYING, State);
	}

	[Fact]
	public void MysticBoughtActsForItsTime()
	{
		Mystic.MYSTICS_DURATION = 5; // of 60, to keep the test short
		PlayerData.Crystals = 3;
		ToMap();
		foreach (int slot in new[] { 1, 2, 3 }) Do("click Mystic " + slot);
		Do("frames 30");
		Assert.Equal(0, PlayerData.Crystals);
		Assert.Equal(EMYSTIC_TYPE.STRENGTH, PlayerData.CurrentMystic1.MysticType);
		Assert.Equal(EMYSTIC_TYPE.PROTECTION, PlayerData.CurrentMystic2.MysticType);
		Assert.Equal(EMYSTIC_TYPE.DEFENSE, PlayerData.CurrentMystic3.MysticType);

		Play();
		MysticsEffect effect = Object.FindObjectOfType<MysticsEffect>();
		Assert.True(effect.mystics[0].GetComponent<Renderer>().enabled);
		Assert.StartsWith("Summons_Wolf", effect.mystics[0].CurrentSprite.name);
		Assert.True(UI.mysticsClock.gameObject.activeSelf);
		Assert.Equal(1 + (int)PlayerData.CurrentMystic1.CurrentEvolution, Game.AttackPower);

		Do("frames 100");
		Assert.Equal("2", UI.mysticsClock.mysticsTimer.text);
		Do("frames 100");
		Assert.Equal("0", UI.mysticsClock.mysticsTimer.text);
		Assert.Equal(1, Game.AttackPower);
		Assert.False(Game.AreMysticsActive);
		// Their faces on the HUD fade out.
		Do("frames 150");
		Assert.Equal(0f, effect.mystics[0].color.a);
	}

	// A saved smash mystic: a tap on the background hits the enemies on the field around it and spends a charge.
	[Fact]
	public void SmashMysticHitsTheEnemiesAroundABackgroundTap()
	{
		var smash = new Smash("smash|" + (int)EMYSTIC_TYPE.SMASH + "|" + (int)EMYSTIC_EVOLUTION.THIRD + "|10|0|1");
		PlayerData.SaveMystic(smash);
		PlayerData.CurrentMystic1 = smash;
		ToMap();
		Play();
		Until(() => Game.ActiveEnemies.Count == 3 && Game.ActiveEnemies.All(e => e.CachedTransform.position.y < 6));
		Vector3 middle = Game.ActiveEnemies.Select(e => e.CachedTransform.position).OrderBy(p => p.x).ElementAt(1);
		Vector2 tap = SystemManager.Instance.mainCamera.ScreenCamera.WorldToScreenPoint(middle);
		EngineHost.FindObjectByName("Zone 1").GetComponent<tk2dUIItem>().SimulateClick(tap);
		Do("frames 100");
		Assert.Equal(3, EnemyManager.Instance.KilledCounters[EENEMY_TYPE.PURPLE]);
		Assert.Equal(2, Game.Mystics[EMYSTIC_TYPE.SMASH][0].CurrentEnergy);
	}

	[Fact]
	public void FriendsUsedEaseTheGoals()
	{
		ToMap();
		PlayerData.FriendsUsed = 2;
		Play();
		Assert.Equal(4, Game.CurrentLevel.Missions[0].Goal);
		Assert.Equal(0, PlayerData.FriendsUsed);
	}

	[Theory]
	[InlineData(0, 4, 9)]
	[InlineData(5, 3, 10)]
	public void ABValuePicksTheLevelVariant(int ab, int firstStar, int thirdStar)
	{
		ToMap(ab: ab);
		LevelMenu menu = Object.FindObjectOfType<LevelMenu>();
		Assert.Equal(firstStar + "", menu.goalTexts[0].text);
		Assert.Equal(thirdStar + "", menu.goalTexts[2].text);
		Play();
		Assert.Equal(new[] { firstStar, 6, thirdStar }, Game.CurrentLevel.StarScores);
	}

	// Level 3 (the map's first level past the A/B ones) kills every enemy: its mission (type -1) shows on the HUD
	// with the first enemy's colour, as with its sprite; smashing them all wins it.
	[Fact]
	public void KillAllLevelShowsOnTheHudAndIsWon()
	{
		PlayerData.MaxLevel = 15;
		Boot(700);
		Do("click Text Back");   // the rate question
		Do("frames 30");
		Do("click Level 15");
		Play();
		MissionObjective objective = ((LevelHUD)UI.hud).missionsContainer.elements[0];
		Assert.Equal(-1, objective.Mission.EnemyType);
		Assert.Equal(GameHUD.BLARGH_COUNTER_COLORS[0], objective.counter.color);
		Assert.Equal(GameHUD.BLOB_FULL_SPRITE[0], objective.sprite.CurrentSprite.name);
		// Quick taps, more than the score pop-ups that the pool holds, with no frame between.
		Until(() => Game.ActiveEnemies.Count > 10);
		foreach (Enemy enemy in Game.ActiveEnemies.ToArray()) enemy.GetComponent<tk2dUIItem>().SimulateClick();
		Assert.Empty(EngineHost.Exceptions);
		SmashAll();
		Until(() => UI.winMenu.gameObject.activeSelf);
		Assert.True(PlayerData.GetStars(15) > 0);
		Assert.Equal(16, PlayerData.MaxLevel);
	}

	// Every level that the map offers (LevelsData) has its prefab for both A/B buckets, with the data's energy and
	// star scores.
	[Fact]
	public void EveryLevelOfTheMapHasItsPrefab()
	{
		var data = Resources.Load<LevelsData>("RuntimePrefabs/GameData/LevelsData");
		for (int n = 1; n <= data.commonLevelsData.Length; n++)
			foreach (string bucket in new[] { "A", "B" })
			{
				LevelData info = data.commonLevelsData[n - 1].levelName != "" ? data.commonLevelsData[n - 1] : (bucket == "A" ? data.aLevelsData : data.bLevelsData)[n - 1];
				Level level = Resources.Load<Level>("RuntimePrefabs/Levels/" + n + bucket);
				Assert.Equal(new[] { info.energy, info.firstStarScore, info.secondStarScore, info.thirdStartScore }, new[] { level.energy, level.firstStarScore, level.secondStarScore, level.thirdStarScore });
			}
	}
}
