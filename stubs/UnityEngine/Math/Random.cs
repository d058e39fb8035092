// A stand-in for the Unity engine: Random.
namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random rng = new System.Random();

		public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
		// The int form excludes max, as Unity's does.
		public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;
	}
}
