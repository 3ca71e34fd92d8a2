// Stand-in for UnityEngine.Screen and ScreenOrientation (Unity engine): the device's screen, a
// 1080x1920 portrait phone (the game is laid out for it); the orientation keeps what is set.

namespace UnityEngine
{
	public enum ScreenOrientation { Portrait }

	public class Screen
	{
		public static int width => 1080;

		public static int height => 1920;

		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
	}
}
