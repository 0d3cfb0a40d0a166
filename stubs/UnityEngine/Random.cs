// Stand-in for Unity's Random: a seedable generator (InitState).
namespace UnityEngine
{
	public static class Random
	{
		static System.Random generator = new System.Random();

		public static void InitState(int seed) { generator = new System.Random(seed); }

		public static float value { get { return (float)generator.NextDouble(); } }

		// Both ends included.
		public static float Range(float min, float max) { return min + (max - min) * (float)(generator.Next(0, (1 << 24) + 1) / (double)(1 << 24)); }

		// The upper end excluded; min when max <= min.
		public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }
	}
}
