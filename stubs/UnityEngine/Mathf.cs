// Stand-in for Unity's UnityEngine.Mathf and UnityEngine.Random: float maths with Unity's meanings.
using System;

namespace UnityEngine
{
	/// <summary>
	/// PerlinNoise hashes its own gradients, so its values are not Unity's for the same inputs.
	/// </summary>
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Infinity = float.PositiveInfinity;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int i) { return Math.Abs(i); }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Exp(float f) { return (float)Math.Exp(f); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }
		// Unity's Sign gives 1 for zero.
		public static float Sign(float f) { return f >= 0f ? 1f : -1f; }

		public static float Clamp(float value, float min, float max)
		{
			return value < min ? min : (value > max ? max : value);
		}

		public static int Clamp(int value, int min, int max)
		{
			return value < min ? min : (value > max ? max : value);
		}

		public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }

		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

		public static float Repeat(float t, float length) { return Clamp(t - Floor(t / length) * length, 0f, length); }

		public static bool Approximately(float a, float b)
		{
			return Abs(b - a) < Max(1E-06f * Max(Abs(a), Abs(b)), float.Epsilon * 8f);
		}

		// Gradient noise on the unit lattice, mapped to about 0..1.
		public static float PerlinNoise(float x, float y)
		{
			int xi = (int)Math.Floor(x), yi = (int)Math.Floor(y);
			float xf = x - xi, yf = y - yi;
			float u = Fade(xf), v = Fade(yf);
			float n00 = Gradient(xi, yi, xf, yf), n10 = Gradient(xi + 1, yi, xf - 1f, yf);
			float n01 = Gradient(xi, yi + 1, xf, yf - 1f), n11 = Gradient(xi + 1, yi + 1, xf - 1f, yf - 1f);
			float n = Lerp(Lerp(n00, n10, u), Lerp(n01, n11, u), v);
			return Clamp01(n * 0.7071f + 0.5f);
		}

		static float Fade(float t) { return t * t * t * (t * (t * 6f - 15f) + 10f); }

		static float Gradient(int x, int y, float dx, float dy)
		{
			uint h = (uint)(x * 374761393 + y * 668265263);
			h = (h ^ (h >> 13)) * 1274126177;
			double angle = (h & 0xffff) / 65536.0 * 2.0 * Math.PI;
			return (float)(Math.Cos(angle) * dx + Math.Sin(angle) * dy);
		}
	}

	public static class Random
	{
		/// <summary>
		/// The fixed seed 1 gives the same sequence on each run, whereas Unity seeds at startup.
		/// </summary>
		static System.Random generator = new System.Random(1);

		public static float value { get { return (float)generator.NextDouble(); } }

		/// <summary>
		/// NextDouble stays below 1, so max is never returned, whereas Unity's float Range can
		/// return it.
		/// </summary>
		public static float Range(float min, float max) { return min + (max - min) * value; }

		// The upper bound is excluded; an empty range gives min.
		public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }
	}
}
