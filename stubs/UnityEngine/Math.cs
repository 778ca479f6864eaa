// Stand-in for the Unity engine: vectors, quaternions, colours, Mathf, Rect, Bounds and Random, with real results.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }
		public static Vector2 one { get { return new Vector2(1f, 1f); } }
		public static Vector2 up { get { return new Vector2(0f, 1f); } }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }

		public static float Distance(Vector2 a, Vector2 b) { return (a - b).magnitude; }

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator -(Vector2 a) { return new Vector2(-a.x, -a.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator *(float d, Vector2 a) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
		public static bool operator ==(Vector2 a, Vector2 b) { return (a - b).magnitude < 1e-5f; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }

		public override bool Equals(object o) { return o is Vector2 && this == (Vector2)o; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2; }
		public override string ToString() { return string.Format("({0:F1}, {1:F1})", x, y); }
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public Vector3(float x, float y) { this.x = x; this.y = y; z = 0f; }

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
		public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
		public static Vector3 back { get { return new Vector3(0f, 0f, -1f); } }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }

		public Vector3 normalized
		{
			get
			{
				float m = magnitude;
				return m > 1e-5f ? this / m : zero;
			}
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		public static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

		public void Scale(Vector3 scale)
		{
			x *= scale.x;
			y *= scale.y;
			z *= scale.z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-10f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

		public override bool Equals(object o) { return o is Vector3 && this == (Vector3)o; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }
		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	public struct Vector4
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	}

	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public static Quaternion Euler(float x, float y, float z)
		{
			double rx = x * Mathf.Deg2Rad / 2, ry = y * Mathf.Deg2Rad / 2, rz = z * Mathf.Deg2Rad / 2;
			double cx = Math.Cos(rx), sx = Math.Sin(rx), cy = Math.Cos(ry), sy = Math.Sin(ry), cz = Math.Cos(rz), sz = Math.Sin(rz);
			return new Quaternion(
				(float)(sx * cy * cz + cx * sy * sz),
				(float)(cx * sy * cz - sx * cy * sz),
				(float)(cx * cy * sz - sx * sy * cz),
				(float)(cx * cy * cz + sx * sy * sz));
		}

		public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

		public Vector3 eulerAngles
		{
			get
			{
				double sinX = 2 * (w * x - y * z);
				double ex = Math.Abs(sinX) >= 1 ? Math.PI / 2 * Math.Sign(sinX) : Math.Asin(sinX);
				double ey = Math.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y));
				double ez = Math.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z));
				return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
			}
		}

		static float Degrees(double radians)
		{
			double d = radians * Mathf.Rad2Deg % 360;
			if (d < 0) d += 360;
			return d > 359.9999 ? 0f : (float)d;
		}

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 n = axis.normalized * (float)Math.Sin(angle * Mathf.Deg2Rad / 2);
			return new Quaternion(n.x, n.y, n.z, (float)Math.Cos(angle * Mathf.Deg2Rad / 2));
		}

		public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = 2f * Vector3.Cross(u, v);
			return v + q.w * t + Vector3.Cross(u, t);
		}

		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public Color(float r, float g, float b) : this(r, g, b, 1f) { }

		public float this[int index]
		{
			get
			{
				switch (index)
				{
				case 0: return r;
				case 1: return g;
				case 2: return b;
				case 3: return a;
				default: throw new IndexOutOfRangeException("Invalid Color index(" + index + ")!");
				}
			}
		}

		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
		public static Color yellow { get { return new Color(1f, 0.92156863f, 0.015686275f, 1f); } }
		public static Color cyan { get { return new Color(0f, 1f, 1f, 1f); } }

		public static Color Lerp(Color a, Color b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		public static Color operator +(Color a, Color b) { return new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a); }
		public static Color operator -(Color a, Color b) { return new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a); }
		public static Color operator *(Color a, float t) { return new Color(a.r * t, a.g * t, a.b * t, a.a * t); }
		/// <summary>
		/// Channels are compared exactly here, unlike Unity, whose Color equality is approximate
		/// through the Vector4 epsilon test.
		/// </summary>
		public static bool operator ==(Color a, Color b) { return a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a; }
		public static bool operator !=(Color a, Color b) { return !(a == b); }

		public override bool Equals(object o) { return o is Color && this == (Color)o; }
		public override int GetHashCode() { return r.GetHashCode() ^ g.GetHashCode() << 2 ^ b.GetHashCode() >> 2 ^ a.GetHashCode() >> 1; }
		public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int value) { return Math.Abs(value); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static float Clamp01(float value) { return value < 0f ? 0f : value > 1f ? 1f : value; }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
	}

	public static class Random
	{
		/// <summary>
		/// Seeded with 0, so every run gives the same numbers until InitState, unlike Unity, which
		/// seeds from an arbitrary value at startup.
		/// </summary>
		static System.Random generator = new System.Random(0);

		public static void InitState(int seed) { generator = new System.Random(seed); }

		/// <summary>
		/// NextDouble stays below 1, so max itself never comes back, unlike Unity's float Range,
		/// which includes max.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }

		public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }
	}
}
