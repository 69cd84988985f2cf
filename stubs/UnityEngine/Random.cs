// Stand-in for UnityEngine.Random (engine): one System.Random underneath, seedable by InitState.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random s_Random = new System.Random();
		static int s_Seed;

		public static void InitState(int seed)
		{
			s_Seed = seed;
			s_Random = new System.Random(seed);
		}

		// max exclusive (when min < max); Unity answers min when min == max.
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			if (min > max) return max + 1 + s_Random.Next(min - max);
			return s_Random.Next(min, max);
		}

		// both ends inclusive
		public static float Range(float min, float max)
		{
			return min + (float)s_Random.NextDouble() * (max - min);
		}

		public static float value { get { return (float)s_Random.NextDouble(); } }
	}
}
