// Stand-in for UnityEngine.Time (Unity engine): simulated time. EngineHost.Frame() advances it by
// EngineHost.FrameStep scaled by timeScale; FixedUpdate steps follow fixedDeltaTime, so runs repeat exactly.
namespace UnityEngine
{
	public static class Time
	{
		internal static double s_time, s_fixedTime;
		internal static float s_deltaTime;
		internal static int s_frameCount;
		internal static bool s_inFixedStep;

		public static float time => (float)(s_inFixedStep ? s_fixedTime : s_time);
		public static float deltaTime => s_inFixedStep ? fixedDeltaTime : s_deltaTime;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount => s_frameCount;
		public static float timeScale { get; set; } = 1f;

		internal static void Reset()
		{
			s_time = s_fixedTime = 0;
			s_deltaTime = 0f;
			s_frameCount = 0;
			s_inFixedStep = false;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
		}
	}
}
