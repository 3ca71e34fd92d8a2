// Stand-in for UnityEngine.Application, RuntimePlatform and NetworkReachability (Unity engine): the
// game runs as its Android build. persistentDataPath is the setting GAME_DATA_DIR (default
// ./gamedata), made on demand. The licence check stays in force: the check is available and the
// app is never genuine; no setting lifts that.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXPlayer, IPhonePlayer, Android, WP8Player }

	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

	public class Application
	{
		public static RuntimePlatform platform => RuntimePlatform.Android;

		public static bool isEditor => false;

		public static string version => "4.7.1";

		public static string productName => "Game";

		public static string bundleIdentifier => "com.example.game";

		// Where an Android build's package sits on the device; nothing on this machine.
		public static string dataPath => "/data/app/" + bundleIdentifier + "-1/base.apk";

		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				dir = Path.GetFullPath(string.IsNullOrEmpty(dir) ? "gamedata" : dir);
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static NetworkReachability internetReachability => EngineHost.Offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;

		public static bool genuineCheckAvailable => true;

		public static bool genuine => false;

		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
			EngineHost.LastOpenedUrl = url;
		}

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			EngineHost.QuitRequested = true;
		}
	}
}
