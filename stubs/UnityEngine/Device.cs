// Stand-in for UnityEngine.SystemInfo and Handheld (Unity engine): the Android device the game
// runs on. Vibrate is logged and counted in EngineHost.VibrateCount.

namespace UnityEngine
{
	public class SystemInfo
	{
		public static string operatingSystem => "Android OS 9 / API-28 (PKQ1)";
	}

	public class Handheld
	{
		public static void Vibrate()
		{
			Debug.Log("Handheld.Vibrate");
			EngineHost.VibrateCount++;
		}
	}
}
