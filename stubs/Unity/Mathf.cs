// Stand-in of the Unity engine (Mathf and UnityEngine.Random; plain code, safe on any thread).
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		// Halves round to even, as Unity's Round and RoundToInt do.
		public static float Round( float f ) { return (float)Math.Round( f ); }
		public static int RoundToInt( float f ) { return (int)Math.Round( f ); }
		public static float Floor( float f ) { return (float)Math.Floor( f ); }
		public static float Ceil( float f ) { return (float)Math.Ceiling( f ); }
		public static float Max( float a, float b ) { return a > b ? a : b; }
		public static float Min( float a, float b ) { return a < b ? a : b; }
		internal static float Clamp01( float value ) { return value < 0f ? 0f : value > 1f ? 1f : value; }
	}

	public static class Random
	{
		// max is exclusive; an empty range gives min.
		public static int Range( int minInclusive, int maxExclusive )
		{
			return maxExclusive <= minInclusive ? minInclusive : System.Random.Shared.Next( minInclusive, maxExclusive );
		}

		// Both ends inclusive.
		public static float Range( float minInclusive, float maxInclusive )
		{
			return minInclusive + (float)System.Random.Shared.NextDouble() * ( maxInclusive - minInclusive );
		}
	}
}
