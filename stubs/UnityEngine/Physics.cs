// A stand-in for the Unity engine: sphere and box colliders, a plain overlap test each frame that sends the
// trigger and collision messages, raycasts, and the 2D colliders' point tests. Shapes are axis-aligned in world space.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		internal bool Live => !destroyed && enabled && gameObject.activeInHierarchy;

		// A sphere (radius > 0) or else a box, around a world center.
		internal virtual void Shape(out Vector3 c, out Vector3 half, out float radius) { c = transform.position; half = Vector3.zero; radius = 0f; }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public Vector3 center;

		internal override void Shape(out Vector3 c, out Vector3 half, out float r)
		{
			Vector3 s = transform.lossyScale;
			c = transform.TransformPoint(center);
			r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			half = new Vector3(r, r, r);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center;

		internal override void Shape(out Vector3 c, out Vector3 half, out float r)
		{
			c = transform.TransformPoint(center);
			half = Vector3.zero;
			r = 0f;
			// A rotated box becomes the axis-aligned box around its eight corners, so it can reach
			// farther than Unity's, which turns with its transform.
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
				Vector3 d = transform.TransformPoint(center + Vector3.Scale(size, corner)) - c;
				half = new Vector3(Math.Max(half.x, Math.Abs(d.x)), Math.Max(half.y, Math.Abs(d.y)), Math.Max(half.z, Math.Abs(d.z)));
			}
		}
	}

	public struct ContactPoint
	{
		public Vector3 point;
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject => collider.gameObject;
		public ContactPoint[] contacts { get; internal set; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Collider collider;
	}

	public static class Physics
	{
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		internal static void Reset() => touching.Clear();

		static bool Related(Transform a, Transform b)
		{
			for (Transform t = a; t != null; t = t.parentField)
				if (t == b)
					return true;
			for (Transform t = b; t != null; t = t.parentField)
				if (t == a)
					return true;
			return false;
		}

		// Closest point of a shape to p.
		static Vector3 Closest(Vector3 c, Vector3 half, float r, Vector3 p)
		{
			if (r > 0f)
			{
				Vector3 d = p - c;
				return d.magnitude <= r ? p : c + d.normalized * r;
			}
			return new Vector3(Mathf.Clamp(p.x, c.x - half.x, c.x + half.x), Mathf.Clamp(p.y, c.y - half.y, c.y + half.y), Mathf.Clamp(p.z, c.z - half.z, c.z + half.z));
		}

		// Colliders under one another (one body's parts) don't touch each other.
		internal static void StepAll()
		{
			var live = new List<Collider>();
			foreach (Component c in EngineHost.colliders)
				if (c is Collider col && col.Live)
					live.Add(col);
			int n = live.Count;
			var cs = new Vector3[n];
			var hs = new Vector3[n];
			var rs = new float[n];
			for (int i = 0; i < n; i++)
				live[i].Shape(out cs[i], out hs[i], out rs[i]);
			var now = new HashSet<(Collider, Collider)>();
			var enter = new List<(int, int, Vector3)>();
			for (int i = 0; i < n; i++)
				for (int j = i + 1; j < n; j++)
				{
					if (Math.Abs(cs[i].x - cs[j].x) > hs[i].x + hs[j].x || Math.Abs(cs[i].y - cs[j].y) > hs[i].y + hs[j].y || Math.Abs(cs[i].z - cs[j].z) > hs[i].z + hs[j].z)
						continue;
					Vector3 pi = Closest(cs[i], hs[i], rs[i], cs[j]), pj = Closest(cs[j], hs[j], rs[j], pi);
					bool apart = rs[i] > 0f && rs[j] > 0f ? (cs[i] - cs[j]).magnitude > rs[i] + rs[j]
						: rs[i] > 0f ? (Closest(cs[j], hs[j], 0f, cs[i]) - cs[i]).magnitude > rs[i]
						: rs[j] > 0f && (Closest(cs[i], hs[i], 0f, cs[j]) - cs[j]).magnitude > rs[j];
					if (apart)
						continue;
					if (Related(live[i].transform, live[j].transform))
						continue;
					// Any two overlapping colliders pair up here, unlike Unity, which sends
					// collision and trigger messages only when at least one of the two has a
					// Rigidbody.
					var key = (live[i], live[j]);
					now.Add(key);
					if (!touching.Contains(key))
						enter.Add((i, j, (pi + pj) * 0.5f));
				}
			// Only trigger pairs get an exit message in this stub; Unity also sends
			// OnCollisionExit, and OnTriggerStay or OnCollisionStay every frame a pair keeps
			// touching, none of which are sent here.
			foreach (var key in touching)
				if (!now.Contains(key) && key.Item1.Live && key.Item2.Live && (key.Item1.isTrigger || key.Item2.isTrigger))
				{
					EngineHost.Send(key.Item1.gameObject, "OnTriggerExit", key.Item2);
					EngineHost.Send(key.Item2.gameObject, "OnTriggerExit", key.Item1);
				}
			touching = now;
			foreach (var (i, j, point) in enter)
			{
				Collider a = live[i], b = live[j];
				if (a.isTrigger || b.isTrigger)
				{
					EngineHost.Send(a.gameObject, "OnTriggerEnter", b);
					EngineHost.Send(b.gameObject, "OnTriggerEnter", a);
				}
				else
				{
					EngineHost.Send(a.gameObject, "OnCollisionEnter", new Collision { collider = b, contacts = new[] { new ContactPoint { point = point } } });
					EngineHost.Send(b.gameObject, "OnCollisionEnter", new Collision { collider = a, contacts = new[] { new ContactPoint { point = point } } });
				}
			}
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			Vector3 d = direction.normalized;
			float best = distance;
			bool hit = false;
			foreach (Component comp in EngineHost.colliders)
			{
				Collider col = comp as Collider;
				if (col == null || !col.Live || (layerMask & (1 << col.gameObject.layer)) == 0)
					continue;
				Vector3 c, h;
				float r, t;
				col.Shape(out c, out h, out r);
				// A ray starting inside a collider hits it at distance 0 here, unlike Unity, whose
				// Raycast does not detect a collider that contains the origin.
				if (r > 0f ? RaySphere(origin, d, c, r, out t) : RayBox(origin, d, c, h, out t))
					if (t <= best)
					{
						best = t;
						hit = true;
						hitInfo = new RaycastHit { point = origin + d * t, collider = col };
					}
			}
			return hit;
		}

		static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t)
		{
			Vector3 m = o - c;
			float b = Vector3.Dot(m, d), q = Vector3.Dot(m, m) - r * r, disc = b * b - q;
			t = 0f;
			if (q > 0f && b > 0f || disc < 0f)
				return false;
			t = Math.Max(0f, -b - (float)Math.Sqrt(disc));
			return true;
		}

		static bool RayBox(Vector3 o, Vector3 d, Vector3 c, Vector3 h, out float t)
		{
			float lo = 0f, hi = float.MaxValue;
			float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { c.x - h.x, c.y - h.y, c.z - h.z }, maxs = { c.x + h.x, c.y + h.y, c.z + h.z };
			t = 0f;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ds[i]) < 1E-8f)
				{
					if (os[i] < mins[i] || os[i] > maxs[i])
						return false;
					continue;
				}
				float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
				lo = Math.Max(lo, Math.Min(t1, t2));
				hi = Math.Min(hi, Math.Max(t1, t2));
				if (lo > hi)
					return false;
			}
			t = lo;
			return true;
		}
	}

	public class Collider2D : Behaviour
	{
		// The collider's rectangle in the plane of the screen, in world units.
		internal virtual Rect WorldRect()
		{
			Vector3 p = transform.position, s = transform.lossyScale;
			return new Rect(p.x - Math.Abs(s.x) * 0.5f, p.y - Math.Abs(s.y) * 0.5f, Math.Abs(s.x), Math.Abs(s.y));
		}

		public bool OverlapPoint(Vector2 point)
		{
			Rect r = WorldRect();
			return point.x >= r.xMin && point.x <= r.xMax && point.y >= r.y && point.y <= r.y + r.height;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);
		public Vector2 center;

		internal override Rect WorldRect()
		{
			// Rotation is ignored in this stub; Unity's box turns with its transform.
			Vector3 c = transform.TransformPoint(center), s = transform.lossyScale;
			float w = Math.Abs(size.x * s.x), h = Math.Abs(size.y * s.y);
			return new Rect(c.x - w * 0.5f, c.y - h * 0.5f, w, h);
		}
	}

	/// <summary>
	/// With no override, this tests the object's unit square scaled by the transform, unlike Unity,
	/// which tests the collider's polygon points.
	/// </summary>
	public class PolygonCollider2D : Collider2D
	{
	}

	public static class Physics2D
	{
		public static int OverlapPointNonAlloc(Vector2 point, Collider2D[] results, int layerMask)
		{
			int n = 0;
			foreach (Component c in EngineHost.colliders)
				if (n < results.Length && c is Collider2D col && !col.destroyed && col.enabledField && col.gameObject.activeInHierarchy
					&& (layerMask & (1 << col.gameObject.layer)) != 0 && col.OverlapPoint(point))
					results[n++] = col;
			return n;
		}
	}
}
