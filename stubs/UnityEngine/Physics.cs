// Stand-in for Unity: 2-D colliders and the Physics2D point and line tests over them. No
// simulation runs; rigid bodies and joints only keep their values.
using System;
using System.Linq;

namespace UnityEngine
{
	public abstract class Collider2D : Behaviour
	{
		// Where the segment from a to b first meets the shape, as a fraction of it; null if it misses.
		internal abstract float? Hit(Vector2 a, Vector2 b);
		internal bool Contains(Vector2 p) { return Hit(p, p) != null; }
		internal bool Live { get { return !destroyed && enabled && gameObject.activeInHierarchy; } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 center { get; set; }
		public Vector2 size { get; set; } = Vector2.one;

		// Like Unity, a new box fits the sprite of its object.
		internal override void OnAdded()
		{
			var sr = gameObject.GetComponent<SpriteRenderer>();
			if (sr != null && sr.sprite != null) { center = sr.sprite.bounds.center; size = sr.sprite.bounds.size; }
		}

		internal override float? Hit(Vector2 a, Vector2 b)
		{
			Vector2 la = (Vector2)transform.InverseTransformPoint(a) - center, lb = (Vector2)transform.InverseTransformPoint(b) - center;
			float t0 = 0, t1 = 1;
			if (!Slab(la.x, lb.x - la.x, size.x / 2, ref t0, ref t1) || !Slab(la.y, lb.y - la.y, size.y / 2, ref t0, ref t1)) return null;
			return t0;
		}

		static bool Slab(float start, float delta, float half, ref float t0, ref float t1)
		{
			if (Math.Abs(delta) < 1e-9f) return Math.Abs(start) <= half;
			float ta = (-half - start) / delta, tb = (half - start) / delta;
			t0 = Math.Max(t0, Math.Min(ta, tb));
			t1 = Math.Min(t1, Math.Max(ta, tb));
			return t0 <= t1;
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public Vector2 center { get; set; }
		public float radius { get; set; } = 0.5f;

		internal override void OnAdded()
		{
			var sr = gameObject.GetComponent<SpriteRenderer>();
			if (sr != null && sr.sprite != null) { center = sr.sprite.bounds.center; radius = Math.Max(sr.sprite.bounds.extents.x, sr.sprite.bounds.extents.y); }
		}

		internal override float? Hit(Vector2 a, Vector2 b)
		{
			Vector3 s = transform.lossyScale;
			Vector2 c = transform.TransformPoint(center), d = b - a;
			float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
			float len2 = d.x * d.x + d.y * d.y;
			float t = len2 < 1e-12f ? 0 : Mathf.Clamp01(((c.x - a.x) * d.x + (c.y - a.y) * d.y) / len2);
			return Vector2.Distance(a + d * t, c) <= r ? t : (float?)null;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public float fraction { get; internal set; }
	}

	public static class Physics2D
	{
		static Collider2D[] Live() { return Host.FindAll<Collider2D>().Where(c => c.Live).ToArray(); }

		// Sorted by increasing z: the nearest to the camera first.
		public static Collider2D[] OverlapPointAll(Vector2 point)
		{
			return Live().Where(c => c.Contains(point)).OrderBy(c => c.transform.position.z).ToArray();
		}

		public static Collider2D OverlapPoint(Vector2 point) { return OverlapPointAll(point).FirstOrDefault(); }

		public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end)
		{
			return Live().Select(c => new { c, t = c.Hit(start, end) }).Where(h => h.t != null).OrderBy(h => h.t)
				.Select(h => new RaycastHit2D { collider = h.c, fraction = h.t.Value }).ToArray();
		}
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }
		// A force over one physics step, on a mass of 1; nothing moves the body here.
		public void AddForce(Vector2 force) { velocity += force * Time.fixedDeltaTime; }
	}

	public class Rigidbody : Component { }

	public class SpringJoint : Component
	{
		public Vector3 connectedAnchor { get; set; }
	}
}
