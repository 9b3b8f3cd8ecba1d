/*
 * Stand-in for the Unity engine's 2D physics: Rigidbody2D, Box and Circle colliders, and the
 * Physics2D queries, which answer from the colliders of active objects filtered by layer mask.
 * Rotation is ignored: boxes stay axis-aligned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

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

		static readonly Dictionary<long, bool> contacts = new Dictionary<long, bool> ();
		static readonly Dictionary<long, Collider2D[]> pairs = new Dictionary<long, Collider2D[]> ();

		internal static void Reset ()
		{
			contacts.Clear ();
			pairs.Clear ();
		}

		internal static Rigidbody2D Body (Collider2D c)
		{
			for (Transform t = c.transform; t != null; t = t.parent) {
				Rigidbody2D body = t.GetComponent<Rigidbody2D> ();
				if (body) return body;
			}
			return null;
		}

		static bool Dynamic (Rigidbody2D body) { return body && !body.isKinematic; }

		static bool Touch (Collider2D a, Collider2D b, float skin)
		{
			if (b is CircleCollider2D) return a.Overlaps (b.Center, ((CircleCollider2D)b).Radius + skin);
			if (a is CircleCollider2D) return b.Overlaps (a.Center, ((CircleCollider2D)a).Radius + skin);
			Vector2 s = new Vector2 (skin, skin);
			return a.Overlaps (b.Center - b.Extents - s, b.Center + b.Extents + s);
		}

		/// <summary>
		/// Moves the bodies by gravity, forces and velocity, pushes dynamic bodies out of static
		/// colliders, then sends the trigger and collision messages of the pairs that touch.
		/// </summary>
		internal static void Step (float dt)
		{
			Rigidbody2D[] bodies = Object.FindObjectsOfType<Rigidbody2D> ();
			foreach (Rigidbody2D body in bodies) {
				if (!body.isKinematic) body.velocity = body.velocity + (gravity * body.gravityScale + body.force * (1f / body.mass)) * dt;
				body.force = Vector2.zero;
				body.transform.position = body.transform.position + (Vector3)(body.velocity * dt);
			}
			List<Collider2D> all = new List<Collider2D> (Colliders (-1));
			foreach (Collider2D c in all) {
				Rigidbody2D body = Body (c);
				if (c.isTrigger || !Dynamic (body)) continue;
				foreach (Collider2D o in all) {
					// Only a dynamic body is moved here, and only out of colliders that have no
					// dynamic body. Two dynamic bodies therefore pass through each other in this
					// stub, while Unity separates them.
					if (o.isTrigger || Dynamic (Body (o)) || !Layers.Collide (c.gameObject.layer, o.gameObject.layer) || !Touch (c, o, 0)) continue;
					PushOut (body, c, o, dt);
				}
			}
			Dictionary<long, bool> now = new Dictionary<long, bool> ();
			for (int i = 0; i < all.Count; i++) {
				for (int j = i + 1; j < all.Count; j++) {
					Collider2D a = all[i], b = all[j];
					Rigidbody2D ba = Body (a), bb = Body (b);
					if ((!ba && !bb) || ba == bb || !Layers.Collide (a.gameObject.layer, b.gameObject.layer) || !Touch (a, b, 0.01f)) continue;
					long key = Math.Min (a.GetInstanceID (), b.GetInstanceID ()) * 4294967296L + Math.Max (a.GetInstanceID (), b.GetInstanceID ());
					now[key] = a.isTrigger || b.isTrigger;
					pairs[key] = new[] { a, b };
				}
			}
			foreach (KeyValuePair<long, bool> p in now) {
				Collider2D[] pair = pairs[p.Key];
				// Unity also sends OnCollisionStay2D on every step while a collision pair keeps
				// touching. This stub sends a stay message only for trigger pairs.
				if (!contacts.ContainsKey (p.Key)) Send (pair, p.Value ? "OnTriggerEnter2D" : "OnCollisionEnter2D", p.Value);
				else if (p.Value) Send (pair, "OnTriggerStay2D", true);
			}
			foreach (KeyValuePair<long, bool> p in contacts) {
				if (now.ContainsKey (p.Key)) continue;
				Collider2D[] pair = pairs[p.Key];
				pairs.Remove (p.Key);
				if (pair[0] && pair[1]) Send (pair, p.Value ? "OnTriggerExit2D" : "OnCollisionExit2D", p.Value);
			}
			contacts.Clear ();
			foreach (KeyValuePair<long, bool> p in now) contacts[p.Key] = p.Value;
		}

		// Along the axis of least overlap; the velocity into the collider is cancelled. A body resting
		// on top is slowed by friction x gravity, friction being the root of the materials' product.
		static void PushOut (Rigidbody2D body, Collider2D c, Collider2D o, float dt)
		{
			Vector2 ca = c.Center, ea = c.Extents, cb = o.Center, eb = o.Extents;
			float dx = ea.x + eb.x - Math.Abs (ca.x - cb.x), dy = ea.y + eb.y - Math.Abs (ca.y - cb.y);
			if (dx <= 0 || dy <= 0) return;
			Vector2 v = body.velocity;
			Vector3 move;
			if (dy <= dx) {
				float sign = ca.y >= cb.y ? 1 : -1;
				move = new Vector3 (0, dy * sign, 0);
				if (v.y * sign < 0) v.y = 0;
				if (sign > 0) {
					float slow = (float)Math.Sqrt (Friction (c) * Friction (o)) * -gravity.y * body.gravityScale * dt;
					v.x = v.x > 0 ? Math.Max (0, v.x - slow) : Math.Min (0, v.x + slow);
				}
			}
			else {
				float sign = ca.x >= cb.x ? 1 : -1;
				move = new Vector3 (dx * sign, 0, 0);
				if (v.x * sign < 0) v.x = 0;
			}
			body.transform.position = body.transform.position + move;
			body.velocity = v;
		}

		static float Friction (Collider2D c) { return c.sharedMaterial != null ? c.sharedMaterial.friction : 0.4f; }

		static void Send (Collider2D[] pair, string message, bool trigger)
		{
			for (int i = 0; i < 2; i++) {
				Collider2D self = pair[i], other = pair[1 - i];
				object arg = trigger ? (object)other : new Collision2D { collider = other };
				self.gameObject.SendMessage (message, arg);
				Rigidbody2D body = Body (self);
				if (body && body.gameObject != self.gameObject) body.gameObject.SendMessage (message, arg);
			}
		}
	}

	/// <summary>
	/// The game's layer names and which layers collide, read from its ProjectSettings/Layers.json
	/// beside the game assembly; Unity's built-in layers come first.
	/// </summary>
	internal static class Layers
	{
		internal static readonly Dictionary<string, int> Names = new Dictionary<string, int> {
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
		};
		static readonly bool[,] ignored = new bool[32, 32];

		static Layers ()
		{
			string file = Path.Combine (AppContext.BaseDirectory, "ProjectSettings", "Layers.json");
			if (!File.Exists (file)) return;
			using (JsonDocument doc = JsonDocument.Parse (File.ReadAllText (file))) {
				JsonElement root = doc.RootElement;
				foreach (JsonProperty layer in root.GetProperty ("layers").EnumerateObject ()) Names[layer.Name] = layer.Value.GetInt32 ();
				foreach (JsonElement pair in root.GetProperty ("ignore").EnumerateArray ())
					Ignore (Names[pair[0].GetString ()], Names[pair[1].GetString ()]);
				foreach (JsonProperty only in root.GetProperty ("collideOnly").EnumerateObject ()) {
					HashSet<int> keep = new HashSet<int> ();
					foreach (JsonElement name in only.Value.EnumerateArray ()) keep.Add (Names[name.GetString ()]);
					for (int i = 0; i < 32; i++)
						if (!keep.Contains (i)) Ignore (Names[only.Name], i);
				}
			}
		}

		static void Ignore (int a, int b) { ignored[a, b] = ignored[b, a] = true; }

		internal static bool Collide (int a, int b) { return !ignored[a, b]; }
	}
}
