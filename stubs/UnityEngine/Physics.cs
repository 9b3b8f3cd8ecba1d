/*
 * Stand-in for the Unity engine's 2D physics: Rigidbody2D, Box and Circle colliders, and the
 * Physics2D queries, which answer from the colliders of active objects filtered by layer mask.
 * Rotation is ignored: boxes stay axis-aligned.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode2D
	{
		Force = 0,
		Impulse = 1
	}

	public class PhysicsMaterial2D : Object
	{
		public float friction { get; set; } = 0.4f;
	}

	public class Rigidbody2D : Component
	{
		internal Vector2 force;

		public Vector2 velocity { get; set; }
		public float gravityScale { get; set; } = 1f;
		public bool isKinematic { get; set; }
		public float mass { get; set; } = 1f;
		public bool fixedAngle { get; set; }

		public void AddForce (Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			if (mode == ForceMode2D.Impulse) velocity = velocity + force * (1f / mass);
			else this.force = this.force + force;
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public PhysicsMaterial2D sharedMaterial { get; set; }

		// Unity 4's name for the offset from the transform.
		public Vector2 center { get; set; }

		internal Vector2 Center
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return (Vector2)transform.position + new Vector2 (center.x * s.x, center.y * s.y);
			}
		}

		// Half extents of the collider's bounds.
		internal virtual Vector2 Extents { get { return Vector2.zero; } }

		internal virtual bool Overlaps (Vector2 c, float r)
		{
			Vector2 e = Extents, p = Center;
			float dx = Math.Max (Math.Abs (c.x - p.x) - e.x, 0), dy = Math.Max (Math.Abs (c.y - p.y) - e.y, 0);
			return dx * dx + dy * dy <= r * r;
		}

		internal bool Overlaps (Vector2 min, Vector2 max)
		{
			Vector2 e = Extents, p = Center;
			return p.x - e.x <= max.x && p.x + e.x >= min.x && p.y - e.y <= max.y && p.y + e.y >= min.y;
		}

		// Distance along the ray to the first hit, or -1.
		internal virtual float Cast (Vector2 origin, Vector2 dir)
		{
			Vector2 e = Extents, p = Center;
			float tmin = 0, tmax = float.MaxValue;
			float[] o = { origin.x, origin.y }, d = { dir.x, dir.y }, lo = { p.x - e.x, p.y - e.y }, hi = { p.x + e.x, p.y + e.y };
			for (int i = 0; i < 2; i++) {
				if (Math.Abs (d[i]) < 1e-8f) {
					if (o[i] < lo[i] || o[i] > hi[i]) return -1;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				tmin = Math.Max (tmin, Math.Min (t1, t2));
				tmax = Math.Min (tmax, Math.Max (t1, t2));
			}
			return tmin <= tmax ? tmin : -1;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = new Vector2 (1, 1);

		internal override Vector2 Extents
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Vector2 (Math.Abs (size.x * s.x) / 2f, Math.Abs (size.y * s.y) / 2f);
			}
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;

		internal float Radius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Math.Max (Math.Abs (s.x), Math.Abs (s.y));
			}
		}

		internal override Vector2 Extents { get { return new Vector2 (Radius, Radius); } }

		internal override bool Overlaps (Vector2 c, float r)
		{
			float rr = Radius + r;
			return (c - Center).sqrMagnitude <= rr * rr;
		}

		internal override float Cast (Vector2 origin, Vector2 dir)
		{
			Vector2 m = origin - Center;
			float r = Radius, b = m.x * dir.x + m.y * dir.y, c = m.sqrMagnitude - r * r;
			if (c <= 0) return 0;
			float disc = b * b - c;
			if (b > 0 || disc < 0) return -1;
			return -b - (float)Math.Sqrt (disc);
		}
	}

	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public GameObject gameObject { get { return collider ? collider.gameObject : null; } }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }

		public static implicit operator bool (RaycastHit2D hit) { return hit.collider != null; }
	}

	public static partial class Physics2D
	{
		const int DefaultRaycastLayers = -5;

		public static Vector2 gravity { get; set; } = new Vector2 (0, -9.81f);

		internal static IEnumerable<Collider2D> Colliders (int layerMask)
		{
			foreach (Collider2D c in Object.FindObjectsOfType<Collider2D> ())
				if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0) yield return c;
		}

		public static Collider2D OverlapCircle (Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
		{
			foreach (Collider2D c in Colliders (layerMask))
				if (c.Overlaps (point, radius)) return c;
			return null;
		}

		public static Collider2D[] OverlapCircleAll (Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
		{
			List<Collider2D> found = new List<Collider2D> ();
			foreach (Collider2D c in Colliders (layerMask))
				if (c.Overlaps (point, radius)) found.Add (c);
			return found.ToArray ();
		}

		public static Collider2D OverlapArea (Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers)
		{
			Vector2 min = new Vector2 (Math.Min (pointA.x, pointB.x), Math.Min (pointA.y, pointB.y));
			Vector2 max = new Vector2 (Math.Max (pointA.x, pointB.x), Math.Max (pointA.y, pointB.y));
			foreach (Collider2D c in Colliders (layerMask))
				if (c.Overlaps (min, max)) return c;
			return null;
		}

		public static RaycastHit2D Raycast (Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			Vector2 dir = direction.normalized;
			RaycastHit2D best = new RaycastHit2D ();
			float nearest = distance;
			foreach (Collider2D c in Colliders (layerMask)) {
				float t = c.Cast (origin, dir);
				if (t >= 0 && t <= nearest) {
					nearest = t;
					best = new RaycastHit2D { collider = c, point = origin + dir * t };
				}
			}
			return best;
		}

		internal static void Step (float dt)
		{
		}
	}
}
