// Stand-in for Unity's engine (UnityEngine): 2D colliders, raycasts and contact messages. There is
// no physical response: nothing falls, bounces or is pushed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public bool isTrigger;

		internal Vector2 center { get { return transform.position; } }
		// The nearest point of the shape; a collider with no shape is infinitely far.
		internal virtual Vector2 Closest(Vector2 point) { return new Vector2(float.PositiveInfinity, float.PositiveInfinity); }
		// How far along the unit direction the ray enters the shape: 0 from inside, infinity on a miss.
		internal virtual float Cast(Vector2 origin, Vector2 direction) { return float.PositiveInfinity; }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);

		internal override Vector2 Closest(Vector2 point)
		{
			Vector2 h = size / 2;
			return new Vector2(Mathf.Clamp(point.x, center.x - h.x, center.x + h.x), Mathf.Clamp(point.y, center.y - h.y, center.y + h.y));
		}

		internal override float Cast(Vector2 origin, Vector2 direction)
		{
			float near = 0, far = float.PositiveInfinity;
			float[] o = { origin.x, origin.y }, d = { direction.x, direction.y }, c = { center.x, center.y }, h = { size.x / 2, size.y / 2 };
			for (int i = 0; i < 2; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (Math.Abs(o[i] - c[i]) > h[i])
						return float.PositiveInfinity;
					continue;
				}
				float t1 = (c[i] - h[i] - o[i]) / d[i], t2 = (c[i] + h[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			return near <= far ? near : float.PositiveInfinity;
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal override Vector2 Closest(Vector2 point)
		{
			Vector2 v = point - center;
			return v.magnitude <= radius ? point : center + v.normalized * radius;
		}

		internal override float Cast(Vector2 origin, Vector2 direction)
		{
			Vector2 v = origin - center;
			if (v.magnitude <= radius)
				return 0;
			float b = v.x * direction.x + v.y * direction.y, disc = b * b - v.sqrMagnitude + radius * radius;
			float t = disc < 0 ? -1 : -b - (float)Math.Sqrt(disc);
			return t < 0 ? float.PositiveInfinity : t;
		}
	}

	/// <summary>
	/// This class and EdgeCollider2D keep the base Closest and Cast, so raycasts never hit them and
	/// they never overlap anything; in Unity their shapes collide.
	/// </summary>
	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points = new Vector2[0];
	}

	public class EdgeCollider2D : Collider2D { }

	public class Rigidbody2D : Component { }

	public class AnchoredJoint2D : Behaviour
	{
		public Rigidbody2D connectedBody;
		public Vector2 anchor, connectedAnchor;
	}

	public class SpringJoint2D : AnchoredJoint2D
	{
		public float frequency, distance;
	}

	public class HingeJoint2D : AnchoredJoint2D { }

	public class Collision2D
	{
		public Transform transform;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Vector2 point;
		public float distance;
		public Transform transform { get { return collider is null ? null : collider.transform; } }
	}

	public static class Physics2D
	{
		internal static readonly HashSet<(int, int)> touching = new HashSet<(int, int)>();

		static List<Collider2D> Colliders()
		{
			return Object.FindObjectsOfType(typeof(Collider2D)).Cast<Collider2D>().Where(c => c.enabled).ToList();
		}

		// Nearest hit within distance on the mask's layers; a zero direction finds a collider holding the origin.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = ~(1 << 2))
		{
			var hit = new RaycastHit2D();
			Vector2 d = direction.normalized;
			foreach (Collider2D c in Colliders())
			{
				if ((layerMask & 1 << c.gameObject.layer) == 0)
					continue;
				float t = d == Vector2.zero ? (c.Closest(origin) == origin ? 0 : float.PositiveInfinity) : c.Cast(origin, d);
				if (t <= distance && t < float.PositiveInfinity && (hit.collider is null || t < hit.distance))
					hit = new RaycastHit2D { collider = c, point = origin + d * t, distance = t };
			}
			return hit;
		}

		/// <summary>
		/// Boxes are compared axis-aligned here, ignoring rotation and scale, unlike Unity.
		/// </summary>
		static bool Overlap(Collider2D a, Collider2D b)
		{
			if (b is CircleCollider2D)
			{
				Collider2D t = a;
				a = b;
				b = t;
			}
			if (a is CircleCollider2D)
				return (b.Closest(a.center) - a.center).magnitude < ((CircleCollider2D)a).radius;
			var x = a as BoxCollider2D;
			var y = b as BoxCollider2D;
			return x != null && y != null && Math.Abs(x.center.x - y.center.x) < (x.size.x + y.size.x) / 2 && Math.Abs(x.center.y - y.center.y) < (x.size.y + y.size.y) / 2;
		}

		// A pair that starts overlapping sends OnTriggerEnter2D where either is a trigger, else OnCollisionEnter2D.
		internal static void Contacts()
		{
			List<Collider2D> all = Colliders();
			var now = new HashSet<(int, int)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider2D a = all[i], b = all[j];
					if (a.gameObject == b.gameObject || !Overlap(a, b))
						continue;
					now.Add((a.GetInstanceID(), b.GetInstanceID()));
					if (touching.Contains((a.GetInstanceID(), b.GetInstanceID())))
						continue;
					if (a.isTrigger || b.isTrigger)
					{
						Host.SendAll(a.gameObject, "OnTriggerEnter2D", b);
						Host.SendAll(b.gameObject, "OnTriggerEnter2D", a);
					}
					else
					{
						Host.SendAll(a.gameObject, "OnCollisionEnter2D", new Collision2D { transform = b.transform });
						Host.SendAll(b.gameObject, "OnCollisionEnter2D", new Collision2D { transform = a.transform });
					}
				}
			touching.Clear();
			touching.UnionWith(now);
		}
	}
}
