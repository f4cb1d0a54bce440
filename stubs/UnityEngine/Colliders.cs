// Stand-in for UnityEngine's colliders: the 2D triggers that the balls, bricks and walls use, in world
// space (parents' positions and scales), and the 3D BoxCollider that makes an NGUI button tappable.
using System;

namespace UnityEngine
{
	public abstract class Collider2D : Behaviour
	{
		// World-space bounds: min x, min y, max x, max y.
		internal abstract void Bounds(out float x0, out float y0, out float x1, out float y1);
	}

	public class CircleCollider2D : Collider2D
	{
		/// <summary>
		/// The default radius here is 10; Unity's default is 0.5.
		/// </summary>
		public float radius = 10f;

		internal float WorldRadius()
		{
			Vector3 s = transform.lossyScale;
			return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
		}

		internal override void Bounds(out float x0, out float y0, out float x1, out float y1)
		{
			Vector3 c = transform.position;
			float r = WorldRadius();
			x0 = c.x - r; y0 = c.y - r; x1 = c.x + r; y1 = c.y + r;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);

		internal override void Bounds(out float x0, out float y0, out float x1, out float y1)
		{
			Vector3 c = transform.position, s = transform.lossyScale;
			float hw = Math.Abs(size.x * s.x) / 2, hh = Math.Abs(size.y * s.y) / 2;
			// These bounds ignore rotation and any offset; Unity applies both.
			x0 = c.x - hw; y0 = c.y - hh; x1 = c.x + hw; y1 = c.y + hh;
		}
	}

	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points = new Vector2[0];

		internal Vector2[] WorldPoints()
		{
			Vector3 c = transform.position, s = transform.lossyScale;
			Vector2[] w = new Vector2[points.Length];
			for (int i = 0; i < points.Length; i++) w[i] = new Vector2(c.x + points[i].x * s.x, c.y + points[i].y * s.y);
			return w;
		}

		internal override void Bounds(out float x0, out float y0, out float x1, out float y1)
		{
			x0 = y0 = float.MaxValue; x1 = y1 = float.MinValue;
			foreach (Vector2 p in WorldPoints())
			{
				x0 = Math.Min(x0, p.x); y0 = Math.Min(y0, p.y); x1 = Math.Max(x1, p.x); y1 = Math.Max(y1, p.y);
			}
		}
	}

	public class BoxCollider : Behaviour
	{
	}

	internal static class Overlap
	{
		internal static bool Test(Collider2D a, Collider2D b)
		{
			a.Bounds(out float ax0, out float ay0, out float ax1, out float ay1);
			b.Bounds(out float bx0, out float by0, out float bx1, out float by1);
			if (ax1 < bx0 || bx1 < ax0 || ay1 < by0 || by1 < ay0) return false;
			if (b is CircleCollider2D && !(a is CircleCollider2D)) { Collider2D t = a; a = b; b = t; }
			// When neither collider is a circle, overlapping bounds count as contact here, whereas
			// Unity tests the actual shapes.
			if (!(a is CircleCollider2D circle)) return true;
			Vector3 c = circle.transform.position;
			float r = circle.WorldRadius();
			if (b is CircleCollider2D other)
			{
				Vector3 o = other.transform.position;
				float rr = r + other.WorldRadius();
				return (c.x - o.x) * (c.x - o.x) + (c.y - o.y) * (c.y - o.y) < rr * rr;
			}
			if (b is BoxCollider2D)
			{
				float nx = Math.Max(bx0, Math.Min(c.x, bx1)), ny = Math.Max(by0, Math.Min(c.y, by1));
				return (c.x - nx) * (c.x - nx) + (c.y - ny) * (c.y - ny) < r * r;
			}
			Vector2[] p = ((PolygonCollider2D)b).WorldPoints();
			if (Inside(p, c.x, c.y)) return true;
			for (int i = 0; i < p.Length; i++)
				if (SegmentDistance2(p[i], p[(i + 1) % p.Length], c.x, c.y) < r * r) return true;
			return false;
		}

		static bool Inside(Vector2[] p, float x, float y)
		{
			bool inside = false;
			for (int i = 0, j = p.Length - 1; i < p.Length; j = i++)
				if ((p[i].y > y) != (p[j].y > y) && x < (p[j].x - p[i].x) * (y - p[i].y) / (p[j].y - p[i].y) + p[i].x)
					inside = !inside;
			return inside;
		}

		static float SegmentDistance2(Vector2 a, Vector2 b, float x, float y)
		{
			float dx = b.x - a.x, dy = b.y - a.y, len = dx * dx + dy * dy;
			float t = len == 0 ? 0 : Math.Max(0, Math.Min(1, ((x - a.x) * dx + (y - a.y) * dy) / len));
			float px = a.x + t * dx - x, py = a.y + t * dy - y;
			return px * px + py * py;
		}
	}
}
