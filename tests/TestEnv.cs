using System;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh engine and a fresh save folder for each test.
public abstract class GameTest : IDisposable
{
	protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

	// The checkout: the folder above this file's.
	public static readonly string Root = Path.GetDirectoryName(Path.GetDirectoryName(Source()));

	// The bundle host that a device reaches, as a returning player's load needs the bundles: one game-server
	// stand-in for the whole run, asked once first so that its first answer is not slow.
	static readonly Lazy<string> BundleHost = new Lazy<string>(() =>
	{
		var server = new GameServerProcess();
		AppDomain.CurrentDomain.ProcessExit += (sender, e) => server.Dispose();
		new System.Net.Http.HttpClient().GetAsync(server.Url + "/assetbundles/Android/Android").Wait();
		return new Uri(server.Url).Authority;
	});

	static string Source([CallerFilePath] string path = null) => path;

	protected GameTest()
	{
		Directory.CreateDirectory(DataDir);
		Environment.SetEnvironmentVariable("GAME_RESOURCES", Path.Combine(Root, "Resources"));
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
		Environment.SetEnvironmentVariable("GAME_HOSTS", "bundles.example=" + BundleHost.Value);
		Restart();
	}

	// As a new start of the game's process: the engine cleared, PlayerPrefs read back from the save folder,
	// the game's static fields set anew by their initializers (Unity reloads the scripts at each start), and
	// the engine's random numbers from a fixed seed, so that tests repeat.
	protected static void NewRun()
	{
		EngineHost.SavePrefs();
		Restart();
	}

	static void Restart()
	{
		EngineHost.Reset();
		typeof(UnityEngine.Random).GetField("_rng", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, new System.Random(20170101));
		foreach (Type type in typeof(PlayerData).Assembly.GetTypes())
		{
			if (type.ContainsGenericParameters) continue;
			foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			// Reflection's Invoke of a type initializer that already ran does nothing: call it from IL.
			if (type.TypeInitializer == null) continue;
			var init = new DynamicMethod("init", null, Type.EmptyTypes, type, true);
			ILGenerator il = init.GetILGenerator();
			il.Emit(OpCodes.Call, type.TypeInitializer);
			il.Emit(OpCodes.Ret);
			init.Invoke(null, null);
		}
	}

	// The game as the player starts it (scene 0 on), run for the given frames.
	protected static void Boot(int frames)
	{
		Program.Boot();
		EngineHost.Frames(frames);
	}

	protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

	protected static string Text(int id) => LanguageManager.Instance.GetText(id).Text;

	// A typed player command ("click Play", "frames 30", ...).
	protected static void Do(string line) => Program.Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries), line);

	public void Dispose()
	{
		EngineHost.Reset();
		try { Directory.Delete(DataDir, true); } catch (IOException) { }
	}
}
