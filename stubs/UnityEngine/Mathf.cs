// Stand-in for the engine (UnityEngine): Mathf and Random.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f, Rad2Deg = 180f / PI;
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
		public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static float PingPong(float t, float length)
		{
			float r = t - (float)Math.Floor(t / (length * 2f)) * length * 2f;
			return length - Math.Abs(r - length);
		}
		public static float DeltaAngle(float current, float target)
		{
			float d = (target - current) % 360f;
			if (d < 0) d += 360f;
			if (d > 180f) d -= 360f;
			return d;
		}
		public static float MoveTowardsAngle(float current, float target, float maxDelta)
		{
			float d = DeltaAngle(current, target);
			if (-maxDelta < d && d < maxDelta) return target;
			return current + Math.Sign(d) * maxDelta;
		}
	}

	public static class Random
	{
		/// <summary>
		/// The fixed seed makes every run draw the same sequence; Unity seeds its generator
		/// differently at each start.
		/// </summary>
		internal static System.Random mRandom = new System.Random(1);
		public static float value { get { return (float)mRandom.NextDouble(); } }
		// Both ends included for floats; the maximum is excluded for ints.
		public static float Range(float min, float max) { return min + (float)mRandom.NextDouble() * (max - min); }
		public static int Range(int min, int max) { return max <= min ? min : mRandom.Next(min, max); }
	}
}
