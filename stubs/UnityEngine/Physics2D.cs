// Stand-in for Unity's 2D physics: bodies and joints hold their settings and never move; overlap queries and trigger messages answer from collider bounds.
using System.Collections.Generic;

namespace UnityEngine
{
	public class PhysicsMaterial2D : Object { }

	public class Rigidbody2D : Component
	{
		public bool isKinematic;
		public float mass = 1f;
		public float gravityScale = 1f;
	}

	public class Joint2D : Behaviour
	{
		public Rigidbody2D connectedBody;
	}

	public class AnchoredJoint2D : Joint2D
	{
		public Vector2 anchor;
	}

	public class HingeJoint2D : AnchoredJoint2D { }

	/// <summary>Every collider made is listed; the live, enabled ones on active objects take part in queries and triggers.</summary>
	public class Collider2D : Behaviour
	{
		static readonly List<Collider2D> s_All = new List<Collider2D>();

		static Collider2D() { World.OnReset += s_All.Clear; }

		public Collider2D() { s_All.Add(this); }

		public bool isTrigger;
		public PhysicsMaterial2D sharedMaterial;

		public Bounds bounds { get { return WorldBounds(); } }

		internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }

		// The box around local points scaled, rotated and moved by the transform.
		internal Bounds Around(params Vector2[] points)
		{
			Vector3 s = transform.lossyScale, p = transform.position;
			if (points.Length == 0) return new Bounds(p, Vector3.zero);
			float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
			foreach (Vector2 q in points)
			{
				Vector3 w = p + transform.rotation * new Vector3(q.x * s.x, q.y * s.y, 0f);
				x0 = Mathf.Min(x0, w.x); y0 = Mathf.Min(y0, w.y); x1 = Mathf.Max(x1, w.x); y1 = Mathf.Max(y1, w.y);
			}
			return new Bounds(new Vector3((x0 + x1) / 2f, (y0 + y1) / 2f, p.z), new Vector3(x1 - x0, y1 - y0, 0f));
		}

		// The body on this object or the nearest parent, as Unity attaches it.
		internal Rigidbody2D Body
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody2D rb = t.GetComponent<Rigidbody2D>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		internal static List<Collider2D> Live()
		{
			s_All.RemoveAll(c => c == null);
			return s_All.FindAll(c => c.enabled && c.gameObject.inWorld && c.gameObject.activeInHierarchy);
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		internal override Bounds WorldBounds()
		{
			float x = size.x / 2f, y = size.y / 2f;
			return Around(new Vector2(-x, -y), new Vector2(x, -y), new Vector2(x, y), new Vector2(-x, y));
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal override Bounds WorldBounds()
		{
			Vector3 s = transform.lossyScale;
			float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
			return new Bounds(transform.position, new Vector3(2f * r, 2f * r, 0f));
		}
	}

	public class PolygonCollider2D : Collider2D
	{
		Vector2[] m_Points = new Vector2[0];

		public void SetPath(int index, Vector2[] points) { m_Points = (Vector2[])points.Clone(); }

		internal override Bounds WorldBounds() { return Around(m_Points); }
	}

	public static class Physics2D
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
		{
			foreach (Collider2D c in Collider2D.Live())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				float dx = Mathf.Max(Mathf.Abs(point.x - b.center.x) - b.extents.x, 0f);
				float dy = Mathf.Max(Mathf.Abs(point.y - b.center.y) - b.extents.y, 0f);
				if (dx * dx + dy * dy <= radius * radius) return c;
			}
			return null;
		}

		public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers)
		{
			return OverlapCircle(point, 0f, layerMask);
		}

		static readonly HashSet<(Collider2D, Collider2D)> s_Touching = new HashSet<(Collider2D, Collider2D)>();

		static Physics2D() { World.OnReset += s_Touching.Clear; }

		/// <summary>
		/// Once a frame: OnTriggerEnter2D / OnTriggerExit2D to both objects of each pair of colliders of which one
		/// is a trigger and one has a body, when their bounds start or stop overlapping. A pair that loses a
		/// collider (destroyed, disabled, inactive) is dropped without a message, as in Unity 5.
		/// </summary>
		internal static void StepTriggers()
		{
			List<Collider2D> live = Collider2D.Live();
			List<Rigidbody2D> bodies = live.ConvertAll(c => c.Body);
			List<Bounds> bounds = live.ConvertAll(c => c.bounds);
			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < live.Count; i++)
			{
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider2D a = live[i], b = live[j];
					Rigidbody2D ra = bodies[i], rb = bodies[j];
					if (!(a.isTrigger || b.isTrigger) || (ra == null && rb == null) || (ra != null && ra == rb)) continue;
					Bounds ba = bounds[i], bb = bounds[j];
					if (Mathf.Abs(ba.center.x - bb.center.x) > ba.extents.x + bb.extents.x) continue;
					if (Mathf.Abs(ba.center.y - bb.center.y) > ba.extents.y + bb.extents.y) continue;
					now.Add((a, b));
				}
			}
			List<(Collider2D, Collider2D)> exits = new List<(Collider2D, Collider2D)>();
			foreach (var p in s_Touching)
			{
				if (!now.Contains(p) && !now.Contains((p.Item2, p.Item1)) && live.Contains(p.Item1) && live.Contains(p.Item2)) exits.Add(p);
			}
			List<(Collider2D, Collider2D)> enters = new List<(Collider2D, Collider2D)>();
			foreach (var p in now)
			{
				if (!s_Touching.Contains(p) && !s_Touching.Contains((p.Item2, p.Item1))) enters.Add(p);
			}
			s_Touching.Clear();
			s_Touching.UnionWith(now);
			foreach (var p in exits) Send(p, "OnTriggerExit2D");
			foreach (var p in enters) Send(p, "OnTriggerEnter2D");
		}

		static void Send((Collider2D, Collider2D) p, string message)
		{
			if (p.Item1 != null && p.Item2 != null) Animator.SendToObject(p.Item1.gameObject, message, p.Item2);
			if (p.Item1 != null && p.Item2 != null) Animator.SendToObject(p.Item2.gameObject, message, p.Item1);
		}
	}
}
