using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh engine and a fresh save folder for each test.
public abstract class GameTest : IDisposable
{
	protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Directory.CreateDirectory(DataDir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
		EngineHost.Reset();
	}

	// The game as the player starts it (scene 0 on), run for the given frames.
	protected static void Boot(int frames)
	{
		Program.Boot();
		EngineHost.Frames(frames);
	}

	// A typed player command ("click Play", "frames 30", ...).
	protected static void Do(string line) => Program.Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries), line);

	public void Dispose()
	{
		EngineHost.Reset();
		try { Directory.Delete(DataDir, true); } catch (IOException) { }
	}
}
