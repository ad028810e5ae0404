// Stand-in for the Unity engine: vectors, rotations, colours, Mathf and Random.
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>
	/// Plain float versions of Unity's math types; Random holds one System.Random, and setting seed
	/// replaces it, so a seed fixes the later sequence.
	/// </summary>
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }

		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }

		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }

		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		public static Vector3 operator *(float d, Vector3 a) { return a * d; }

		/// <summary>t is clamped to 0..1.</summary>
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Math.Clamp(t, 0f, 1f);
			return a + (b - a) * t;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
		}
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		/// <summary>Degrees about z, then x, then y, as Unity applies them.</summary>
		public static Quaternion Euler(float x, float y, float z)
		{
			return Axis(0f, 1f, 0f, y) * Axis(1f, 0f, 0f, x) * Axis(0f, 0f, 1f, z);
		}

		private static Quaternion Axis(float ax, float ay, float az, float degrees)
		{
			double half = degrees * Math.PI / 360.0;
			float s = (float)Math.Sin(half);
			return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(half));
		}

		/// <summary>Component-wise, along the shorter way, normalized; t is clamped to 0..1.</summary>
		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			t = Math.Clamp(t, 0f, 1f);
			float sign = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0f ? -1f : 1f;
			Quaternion q = new Quaternion(a.x + (sign * b.x - a.x) * t, a.y + (sign * b.y - a.y) * t, a.z + (sign * b.z - a.z) * t, a.w + (sign * b.w - a.w) * t);
			float length = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
		}
	}

	public static class Mathf
	{
		public static float Abs(float f) { return Math.Abs(f); }

		public static float Min(float a, float b) { return Math.Min(a, b); }
	}

	public static class Random
	{
		private static System.Random generator = new System.Random();
		private static int seedValue;

		public static int seed
		{
			get { return seedValue; }
			set { seedValue = value; generator = new System.Random(value); }
		}

		/// <summary>0 inclusive to 1 exclusive, so a chance of 1 always passes and 0 never does.</summary>
		public static float value { get { return generator.Next(1 << 24) / (float)(1 << 24); } }

		/// <summary>The upper bound is exclusive; min comes back when max is not above it.</summary>
		public static int Range(int min, int max) { return max > min ? generator.Next(min, max) : min; }

		/// <summary>
		/// value stays below 1, so max itself never comes back, whereas Unity's float Range
		/// includes max.
		/// </summary>
		public static float Range(float min, float max) { return min + value * (max - min); }
	}
}
