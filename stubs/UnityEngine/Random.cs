// Stand-in for UnityEngine.Random (Unity engine): random numbers seeded afresh at each start, as Unity does.
namespace UnityEngine
{
	public static class Random
	{
		private static System.Random _rng = new System.Random();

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
