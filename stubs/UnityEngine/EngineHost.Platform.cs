// Stand-in host side (not Unity API) for the device part of the Unity engine: network settings and
// host mapping for WWW, the device's recorded actions (opened URLs, quit, vibration), PlayerPrefs
// flush, and simulated touches and keys that Input reports.
// Settings: GAME_OFFLINE=1 starts offline; GAME_HOSTS = "name=127.0.0.1:port[,name2=...][,*=...]".
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		// Platform state lives in a nested class so that its reset hook is registered on first use,
		// after EngineHost's own statics exist.
		private static class PlatformState
		{
			internal static bool Offline;
			internal static string LastOpenedUrl;
			internal static bool QuitRequested;
			internal static int VibrateCount;
			internal static readonly Dictionary<int, string> Notifications = new Dictionary<int, string>();
			internal static int PushRegistrations;

			static PlatformState()
			{
				Clear();
				ResetHooks.Add(Clear);
			}

			static void Clear()
			{
				Offline = Environment.GetEnvironmentVariable("GAME_OFFLINE") == "1";
				LastOpenedUrl = null;
				QuitRequested = false;
				VibrateCount = 0;
				Notifications.Clear();
				PushRegistrations = 0;
			}
		}

		/// <summary>No network: Application.internetReachability is NotReachable and WWW fails at once.</summary>
		public static bool Offline
		{
			get => PlatformState.Offline;
			set => PlatformState.Offline = value;
		}

		/// <summary>The last URL given to Application.OpenURL (null if none since the last Reset).</summary>
		public static string LastOpenedUrl
		{
			get => PlatformState.LastOpenedUrl;
			internal set => PlatformState.LastOpenedUrl = value;
		}

		/// <summary>Set by Application.Quit; the player stops its frame loop when it sees it.</summary>
		public static bool QuitRequested
		{
			get => PlatformState.QuitRequested;
			set => PlatformState.QuitRequested = value;
		}

		/// <summary>How many times Handheld.Vibrate was called since the last Reset.</summary>
		public static int VibrateCount
		{
			get => PlatformState.VibrateCount;
			internal set => PlatformState.VibrateCount = value;
		}

		/// <summary>Local notifications scheduled on the device (id: message) and not cancelled since the last Reset.</summary>
		public static Dictionary<int, string> Notifications => PlatformState.Notifications;

		/// <summary>How many times the device was asked to register for push notifications since the last Reset.</summary>
		public static int PushRegistrations
		{
			get => PlatformState.PushRegistrations;
			internal set => PlatformState.PushRegistrations = value;
		}

		/// <summary>
		/// Maps a URL that the code names to an address on this machine by GAME_HOSTS. Returns the
		/// plain-http URL to request, or null when the request must fail as offline (Offline, a host
		/// that is not mapped, or no absolute URL). Loopback URLs are kept as they are.
		/// </summary>
		public static string MapUrl(string url)
		{
			if (Offline || !Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
				return null;
			if (uri.IsLoopback)
				return url;
			string target = null;
			foreach (string entry in (Environment.GetEnvironmentVariable("GAME_HOSTS") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
			{
				int eq = entry.IndexOf('=');
				if (eq <= 0)
					continue;
				string name = entry.Substring(0, eq).Trim();
				if (string.Equals(name, uri.Host, StringComparison.OrdinalIgnoreCase))
				{
					target = entry.Substring(eq + 1).Trim();
					break;
				}
				if (name == "*" && target == null)
					target = entry.Substring(eq + 1).Trim();
			}
			return target == null ? null : "http://" + target + uri.PathAndQuery;
		}

		/// <summary>Writes PlayerPrefs to disk, as Unity does on quit.</summary>
		public static void SavePrefs() => PlayerPrefs.Save();

		/// <summary>A tap at a screen point: finger 0 Began on the next frame, Ended on the frame after.</summary>
		public static void SimulateTouch(Vector2 pos) => Input.Enqueue(new[] { Input.MakeTouch(TouchPhase.Began, pos), Input.MakeTouch(TouchPhase.Ended, pos) });

		/// <summary>
		/// A swipe: Began at <paramref name="from"/> on the next frame, then Moved over
		/// <paramref name="frames"/> frames to <paramref name="to"/>, then Ended there on the frame after.
		/// </summary>
		public static void SimulateSwipe(Vector2 from, Vector2 to, int frames)
		{
			frames = Math.Max(1, frames);
			var states = new List<Touch?> { Input.MakeTouch(TouchPhase.Began, from) };
			for (int i = 1; i <= frames; i++)
				states.Add(Input.MakeTouch(TouchPhase.Moved, Vector2.Lerp(from, to, (float)i / frames)));
			states.Add(Input.MakeTouch(TouchPhase.Ended, to));
			Input.Enqueue(states);
		}

		/// <summary>A key pressed on the next frame (KeyCode.Escape is Android's back button).</summary>
		public static void SimulateKey(KeyCode key) => Input.EnqueueKey(key);
	}
}
