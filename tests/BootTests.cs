using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The start through the player's scene list: a first run goes to level 1, a run with a saved score to the map.
public class BootTests : GameTest
{
	[Fact]
	public void FirstRunPlaysLevelOneAndASavedScoreOpensTheMap()
	{
		Boot(200);
		Assert.Equal("Level", SceneManager.GetActiveScene().name);
		Assert.NotNull(LevelManager.GetInstance());
		Assert.Equal(1, PlayerData.CurrentLevel);
		// Meanwhile the bundles download in the background, in real time.
		for (int i = 0; i < 1000 && !BundleLoader.Instance.AreBundlesDownloaded(); i++) { EngineHost.Frame(); System.Threading.Thread.Sleep(10); }
		Assert.True(BundleLoader.Instance.AreBundlesDownloaded());

		PlayerData.SetScore(1, 100, 1, PlayerData.INITIAL_HERO);
		NewRun();
		Boot(300);

		Assert.Empty(EngineHost.Exceptions);
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
		Assert.NotNull(Object.FindObjectOfType<MapMenu>());
		Assert.Empty(EngineHost.Exceptions);
	}
}
