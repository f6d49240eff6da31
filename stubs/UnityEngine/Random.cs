// Stand-in for the Unity engine (UnityEngine): the Random number generator (one shared System.Random).
using System;

namespace UnityEngine
{
	public static class Random
	{
		static System.Random generator = new System.Random();

		// Setting the seed restarts the sequence (the same seed gives the same numbers).
		public static int seed { set { generator = new System.Random(value); } }

		public static float value { get { return (float)generator.NextDouble(); } }

		// Both ends may be returned; min may be greater than max.
		public static float Range(float min, float max) { return min + (max - min) * value; }

		// max is excluded unless it equals min; with min > max the result is in (max, min].
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			return min < max ? generator.Next(min, max) : min - generator.Next(min - max);
		}
	}
}
