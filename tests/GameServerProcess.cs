/*
 * Starts the game-server stub as a child dotnet process, waits for its listening address, and maps
 * the game's host names to it through GAME_HOSTS. With a data folder, the stub's seed.json,
 * optionally edited by the caller, is written there and the server is pointed at it and at a store
 * file. Dispose clears GAME_HOSTS and kills the process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.Json.Nodes;

// The game-server stand-in (stubs/GameServer) on a free loopback port, with the game's hosts mapped to it.
// Given a folder, it is seeded there with seed.json as changed, and writes its store to store.json there.
public sealed class GameServerProcess : IDisposable
{
	readonly Process _process;

	public GameServerProcess(string dataDir = null, Action<JsonObject> seedChange = null)
	{
		string root = GameTest.Root;
		string dll = Path.Combine(root, "stubs", "GameServer", "bin", "Debug", "net10.0", "GameServer.dll");
		var info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
		info.ArgumentList.Add(dll);
		// Port 0 lets the server choose its port; the real one is read back from its output.
		info.ArgumentList.Add("0");
		info.Environment["GAME_RESOURCES"] = Path.Combine(root, "Resources");
		if (dataDir != null)
		{
			JsonObject seed = JsonNode.Parse(File.ReadAllText(Path.Combine(root, "stubs", "GameServer", "seed.json"))).AsObject();
			seedChange?.Invoke(seed);
			File.WriteAllText(info.Environment["GAME_SERVER_SEED"] = Path.Combine(dataDir, "seed.json"), seed.ToJsonString());
			info.Environment["GAME_SERVER_STORE"] = Path.Combine(dataDir, "store.json");
		}
		_process = Process.Start(info);
		string line;
		// Skips output until the listening line; if the stream ends first, line is null and the
		// next step throws.
		while ((line = _process.StandardOutput.ReadLine()) != null && !line.StartsWith("listening on ")) { }
		Url = line?.Substring("listening on ".Length) ?? throw new InvalidOperationException("game server did not start");
		// Authority keeps host and port, so every mapped host reaches this server.
		string host = new Uri(Url).Authority;
		Environment.SetEnvironmentVariable("GAME_HOSTS", "game-server.example=" + host + ",images.example=" + host + ",bundles.example=" + host + ",levels.example=" + host + ",ip-api.com=" + host);
	}

	public string Url { get; }

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("GAME_HOSTS", null);
		// Kills the whole process tree; an already exited process throws
		// InvalidOperationException, which is ignored.
		try { _process.Kill(true); } catch (InvalidOperationException) { }
		_process.Dispose();
	}
}
