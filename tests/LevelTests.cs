using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using Xunit;

// J6, J7, J22, J23, J28: story levels from the map, their ends, the tutorial, mystics, friends' help, A/B variants.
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

	// Play on the level menu, then the level loads and counts down.
	static void Play() { Do("click Play"); Do("frames 330"); }

	static void Until(Func<bool> done, int frames = 3000)
	{
		for (int i = 0; i < frames && !done(); i++) EngineHost.Frame();
		Assert.True(done());
	}

	// Taps the enemies on the field until the level has none left to send.
	static void SmashAll() => Until(() => { Do("click Purple Enemy"); return Game.EnemiesLeft == 0 && Game.ActiveEnemies.Count == 0; });

	static bool Sent(string name) => Analytics.Recorded.Any(e => e.Key == name);

	[Fact]
	public void PlayFromMapSpendsEnergyAndWinning()
	{
		ToMap();
		Assert.Equal(2, PlayerData.CurrentLevel);
		Play();
		Assert.Equal("Level", SceneManager.GetActiveScene().name);
		Assert.Equal(4, PlayerData.GetHeroEnergy(EHERO_TYPE.AGNES));
		Assert.Equal(ELEVEL_STATE.PLAYING, State);

		SmashAll();
		Until(() => UI.winMenu.gameObject.activeSelf);
		Do("frames 300");
		int stars = Game.StarUnlocked;
		Assert.True(stars > 0);
		Assert.Equal(Game.CurrentScore, PlayerData.GetScore(2));
		Assert.Equal(stars, PlayerData.GetStars(2));
		Assert.Equal(3, PlayerData.MaxLevel);
		Assert.Equal(new[] { 100, 300, 600 }[stars - 1], PlayerData.Coins);
		Assert.True(Sent("level_end"));
		Assert.Empty(EngineHost.Exceptions);
	}
}
