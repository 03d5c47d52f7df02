// Stand-in for the Unity engine (UnityEngine): Random. Deterministic: a seeded System.Random, so runs repeat exactly.
namespace UnityEngine
{
	public static class Random
	{
		private static int currentSeed;
		private static System.Random generator = new System.Random(0);

		public static int seed
		{
			get { return currentSeed; }
			set
			{
				currentSeed = value;
				generator = new System.Random(value);
			}
		}

		// Between 0 and 1.
		public static float value
		{
			get { return (float)generator.NextDouble(); }
		}

		// min included, max excluded; min when max is not above min.
		public static int Range(int min, int max)
		{
			if (max <= min)
				return min;
			return generator.Next(min, max);
		}

		// Between min and max.
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}
	}
}
