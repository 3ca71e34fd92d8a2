using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Issue 11: energy, heroes, skins, store, daily reward, achievements, hero board, crystal bowl.
public class EconomyTests : GameTest
{
	const EHERO_TYPE Agnes = EHERO_TYPE.AGNES;

	public EconomyTests()
	{
		// Handlers left on static events by the achievements of earlier runs.
		foreach (Type t in new[] { typeof(PlayerData), typeof(EnemyManager), typeof(SmashTime_AchievementsManager), typeof(Loader) })
			foreach (var f in t.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic))
				if (f.GetValue(null) is Delegate d)
					f.SetValue(null, d.GetInvocationList().Where(x => !(x.Target is GameAchievement)).Aggregate((Delegate)null, Delegate.Combine));
	}

	// A returning player on the map.
	static void Map(int maxLevel = 2)
	{
		PlayerData.MaxLevel = maxLevel;
		PlayerData.FirstMapVisit = false;
		Boot(300);
	}

	static void Click(string name, int frames = 30)
	{
		Do("click " + name);
		EngineHost.Frames(frames);
	}

	static int Energy => PlayerData.GetHeroEnergy(PlayerData.CurrentHero);


	// J10: the energy tab; the first time a free full refill, then a refill for 4000 coins and +1 for a video.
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
		Assert.Empty(EngineHost.Exceptions);
	}
}
