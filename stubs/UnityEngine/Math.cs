/*
 * Stand-in for the Unity engine's value types (Vector2, Vector3, Quaternion, Mathf, Color, Color32,
 * Rect, AnimationCurve, Keyframe, LayerMask, Random): the members the game calls, with Unity's
 * definitions.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2 (float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero { get { return new Vector2 (0, 0); } }
		public static Vector2 right { get { return new Vector2 (1, 0); } }
		public static Vector2 up { get { return new Vector2 (0, 1); } }

		public float sqrMagnitude { get { return x * x + y * y; } }
		public float magnitude { get { return (float)Math.Sqrt (sqrMagnitude); } }
		public Vector2 normalized
		{
			get
			{
				float m = magnitude;
				return m > 1E-05f ? new Vector2 (x / m, y / m) : zero;
			}
		}

		public static Vector2 operator + (Vector2 a, Vector2 b) { return new Vector2 (a.x + b.x, a.y + b.y); }
		public static Vector2 operator - (Vector2 a, Vector2 b) { return new Vector2 (a.x - b.x, a.y - b.y); }
		public static Vector2 operator - (Vector2 a) { return new Vector2 (-a.x, -a.y); }
		public static Vector2 operator * (Vector2 a, float d) { return new Vector2 (a.x * d, a.y * d); }
		public static Vector2 operator * (float d, Vector2 a) { return new Vector2 (a.x * d, a.y * d); }
		public static bool operator == (Vector2 a, Vector2 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator != (Vector2 a, Vector2 b) { return !(a == b); }

		public static implicit operator Vector2 (Vector3 v) { return new Vector2 (v.x, v.y); }
		public static implicit operator Vector3 (Vector2 v) { return new Vector3 (v.x, v.y, 0); }

		public override bool Equals (object o) { return o is Vector2 && this == (Vector2)o; }
		public override int GetHashCode () { return x.GetHashCode () ^ (y.GetHashCode () << 2); }
		public override string ToString () { return string.Format ("({0:F1}, {1:F1})", x, y); }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3 (float x, float y) { this.x = x; this.y = y; z = 0; }

		public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }
		internal static Vector3 one { get { return new Vector3 (1, 1, 1); } }
		public static Vector3 right { get { return new Vector3 (1, 0, 0); } }
		public static Vector3 left { get { return new Vector3 (-1, 0, 0); } }
		public static Vector3 up { get { return new Vector3 (0, 1, 0); } }
		public static Vector3 forward { get { return new Vector3 (0, 0, 1); } }

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return (float)Math.Sqrt (sqrMagnitude); } }
		public Vector3 normalized
		{
			get
			{
				float m = magnitude;
				return m > 1E-05f ? this / m : zero;
			}
		}

		public static Vector3 Lerp (Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01 (t);
			return new Vector3 (a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		internal static Vector3 Scale (Vector3 a, Vector3 b) { return new Vector3 (a.x * b.x, a.y * b.y, a.z * b.z); }

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator - (Vector3 a) { return new Vector3 (-a.x, -a.y, -a.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator * (float d, Vector3 a) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator / (Vector3 a, float d) { return new Vector3 (a.x / d, a.y / d, a.z / d); }
		public static bool operator == (Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator != (Vector3 a, Vector3 b) { return !(a == b); }

		public override bool Equals (object o) { return o is Vector3 && this == (Vector3)o; }
		public override int GetHashCode () { return x.GetHashCode () ^ (y.GetHashCode () << 2) ^ (z.GetHashCode () >> 2); }
		public override string ToString () { return string.Format ("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion (0, 0, 0, 1); } }

		public static Quaternion AngleAxis (float angle, Vector3 axis)
		{
			Vector3 n = axis.normalized;
			double half = angle * Mathf.Deg2Rad * 0.5;
			float s = (float)Math.Sin (half);
			return new Quaternion (n.x * s, n.y * s, n.z * s, (float)Math.Cos (half));
		}

		internal static Quaternion FromToRotation (Vector3 from, Vector3 to)
		{
			Vector3 a = from.normalized, b = to.normalized;
			Vector3 axis = new Vector3 (a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
			float dot = Mathf.Clamp (a.x * b.x + a.y * b.y + a.z * b.z, -1, 1);
			if (axis.sqrMagnitude < 1e-12f) return dot > 0 ? identity : AngleAxis (180, Vector3.up);
			return AngleAxis ((float)Math.Acos (dot) * Mathf.Rad2Deg, axis);
		}

		// Unity applies z, then x, then y.
		public static Quaternion Euler (float x, float y, float z)
		{
			return AngleAxis (y, Vector3.up) * AngleAxis (x, Vector3.right) * AngleAxis (z, Vector3.forward);
		}

		public static Quaternion Euler (Vector3 e) { return Euler (e.x, e.y, e.z); }

		public Vector3 eulerAngles
		{
			get
			{
				float sinX = 2 * (w * x - y * z);
				float ex = Math.Abs (sinX) >= 1 ? 90 * Math.Sign (sinX) : (float)Math.Asin (sinX) * Mathf.Rad2Deg;
				float ey = (float)Math.Atan2 (2 * (w * y + x * z), 1 - 2 * (x * x + y * y)) * Mathf.Rad2Deg;
				float ez = (float)Math.Atan2 (2 * (w * z + x * y), 1 - 2 * (x * x + z * z)) * Mathf.Rad2Deg;
				return new Vector3 (Wrap (ex), Wrap (ey), Wrap (ez));
			}
			set { this = Euler (value); }
		}

		static float Wrap (float a)
		{
			a %= 360f;
			if (a < 0) a += 360f;
			return Math.Abs (a - 360f) < 1E-4f ? 0 : a;
		}

		internal Quaternion Inverse () { return new Quaternion (-x, -y, -z, w); }

		public static Quaternion Lerp (Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01 (t);
			if (a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0) b = new Quaternion (-b.x, -b.y, -b.z, -b.w);
			Quaternion r = new Quaternion (a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t);
			float m = (float)Math.Sqrt (r.x * r.x + r.y * r.y + r.z * r.z + r.w * r.w);
			return new Quaternion (r.x / m, r.y / m, r.z / m, r.w / m);
		}

		public static Quaternion Slerp (Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01 (t);
			float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			if (dot < 0) { b = new Quaternion (-b.x, -b.y, -b.z, -b.w); dot = -dot; }
			if (dot > 0.9995f) return Lerp (a, b, t);
			double th = Math.Acos (dot), s = Math.Sin (th);
			float wa = (float)(Math.Sin ((1 - t) * th) / s), wb = (float)(Math.Sin (t * th) / s);
			return new Quaternion (a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
		}

		public static Quaternion operator * (Quaternion a, Quaternion b)
		{
			return new Quaternion (
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator * (Quaternion q, Vector3 v)
		{
			Quaternion r = q * new Quaternion (v.x, v.y, v.z, 0) * q.Inverse ();
			return new Vector3 (r.x, r.y, r.z);
		}

		public static bool operator == (Quaternion a, Quaternion b) { return Math.Abs (a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w) > 0.999999f; }
		public static bool operator != (Quaternion a, Quaternion b) { return !(a == b); }
		public override bool Equals (object o) { return o is Quaternion && this == (Quaternion)o; }
		public override int GetHashCode () { return x.GetHashCode () ^ y.GetHashCode () ^ z.GetHashCode () ^ w.GetHashCode (); }
	}

	public static class Mathf
	{
		public const float Infinity = float.PositiveInfinity;
		public const float Rad2Deg = 57.295776f;
		public const float Deg2Rad = 0.0174532924f;

		public static float Abs (float f) { return Math.Abs (f); }
		public static int Abs (int i) { return Math.Abs (i); }
		public static float Atan2 (float y, float x) { return (float)Math.Atan2 (y, x); }
		public static float Cos (float f) { return (float)Math.Cos (f); }
		public static float Min (float a, float b) { return a < b ? a : b; }
		public static int Max (int a, int b) { return a > b ? a : b; }
		public static int RoundToInt (float f) { return (int)Math.Round (f, MidpointRounding.ToEven); }

		public static float Clamp (float value, float min, float max)
		{
			return value < min ? min : value > max ? max : value;
		}

		internal static float Clamp01 (float value) { return Clamp (value, 0, 1); }

		public static float Lerp (float a, float b, float t) { return a + (b - a) * Clamp01 (t); }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color white { get { return new Color (1, 1, 1, 1); } }
		public static Color red { get { return new Color (1, 0, 0, 1); } }
		public static Color green { get { return new Color (0, 1, 0, 1); } }
		public static Color yellow { get { return new Color (1, 0.921568632f, 0.0156862754f, 1); } }

		public static Color Lerp (Color a, Color b, float t)
		{
			t = Mathf.Clamp01 (t);
			return new Color (a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		public override string ToString () { return string.Format ("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public struct Color32
	{
		public byte r, g, b, a;

		public Color32 (byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static implicit operator Color32 (Color c)
		{
			return new Color32 (To (c.r), To (c.g), To (c.b), To (c.a));
		}

		static byte To (float f) { return (byte)Math.Round (Mathf.Clamp01 (f) * 255f); }
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect (float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public Rect (Rect source) { x = source.x; y = source.y; width = source.width; height = source.height; }

		public Vector2 center { get { return new Vector2 (x + width / 2f, y + height / 2f); } }

		public bool Contains (Vector2 point)
		{
			return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
		}
	}

	public struct Keyframe
	{
		public float time, value;

		public Keyframe (float time, float value) { this.time = time; this.value = value; }
	}

	/// <summary>
	/// Keys are kept sorted by time; Evaluate interpolates linearly and holds the end values.
	/// </summary>
	public class AnimationCurve
	{
		List<Keyframe> list = new List<Keyframe> ();

		public Keyframe[] keys
		{
			get { return list.ToArray (); }
			set { list = new List<Keyframe> (value); list.Sort ((a, b) => a.time.CompareTo (b.time)); }
		}

		public int AddKey (float time, float value)
		{
			if (list.Exists (k => k.time == time)) return -1;
			list.Add (new Keyframe (time, value));
			list.Sort ((a, b) => a.time.CompareTo (b.time));
			return list.FindIndex (k => k.time == time);
		}

		public float Evaluate (float time)
		{
			if (list.Count == 0) return 0;
			if (time <= list[0].time) return list[0].value;
			for (int i = 1; i < list.Count; i++) {
				if (time <= list[i].time) {
					Keyframe a = list[i - 1], b = list[i];
					return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
				}
			}
			return list[list.Count - 1].value;
		}
	}

	public struct LayerMask
	{
		int mask;

		public int value { get { return mask; } set { mask = value; } }

		public static implicit operator int (LayerMask m) { return m.mask; }
		public static implicit operator LayerMask (int i) { return new LayerMask { mask = i }; }

		/// <summary>
		/// The layer names the game's project settings give; an unknown name is -1.
		/// </summary>
		public static int NameToLayer (string layerName)
		{
			int layer;
			return Layers.Names.TryGetValue (layerName ?? "", out layer) ? layer : -1;
		}
	}

	public static class Random
	{
		static System.Random rng = new System.Random ();

		internal static void InitState (int seed) { rng = new System.Random (seed); }

		/// <summary>
		/// The result lies in [min, max) and never equals max in this stub, unlike Unity, whose
		/// float Range includes max.
		/// </summary>
		public static float Range (float min, float max) { return min + (float)rng.NextDouble () * (max - min); }

		// Max is excluded, as in Unity.
		public static int Range (int min, int max) { return max <= min ? min : rng.Next (min, max); }
	}
}
