// Stand-in for UnityEngine.Mathf and UnityEngine.Random (Unity's bounds rules: int max exclusive, reversed bounds allowed).
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;

		public static float Abs(float f) => Math.Abs(f);
		public static float Clamp01(float value) => value < 0f ? 0f : value > 1f ? 1f : value;
		public static float Sqrt(float f) => (float)Math.Sqrt(f);
		public static float Pow(float f, float p) => (float)Math.Pow(f, p);
		public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
	}

	public static class Random
	{
		static readonly System.Random generator = new System.Random();

		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive == maxExclusive) return minInclusive;
			uint span = minInclusive < maxExclusive ? (uint)(maxExclusive - minInclusive) : (uint)(minInclusive - maxExclusive);
			uint offset = (uint)generator.NextInt64(0, span);
			return minInclusive < maxExclusive ? (int)((uint)minInclusive + offset) : (int)((uint)minInclusive - offset);
		}
	}
}
