// Stand-in for UnityEngine.Random (Unity engine): random numbers from a fixed seed, so runs repeat.
namespace UnityEngine
{
	public static class Random
	{
		private const int Seed = 20170101;
		private static System.Random _rng = new System.Random(Seed);

		// Host side: EngineHost.Reset() starts the sequence again.
		internal static void Reseed() => _rng = new System.Random(Seed);

		// Float range: min and max inclusive.
		public static float Range(float min, float max) => min + (float)_rng.NextDouble() * (max - min);

		// Int range: max exclusive; with max < min the result lies in (max, min]; equal bounds give min.
		public static int Range(int min, int max)
		{
			if (max > min) return _rng.Next(min, max);
			if (max < min) return min - _rng.Next(0, min - max);
			return min;
		}
	}
}
