// Stand-in for Unity's Physics2D.Raycast and RaycastHit2D: the nearest enabled BoxCollider2D of an active object along a ray.
using StandIn;

namespace UnityEngine
{
	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }

		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D
	{
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			var hit = new RaycastHit2D();
			Vector2 dir = direction.normalized;
			float best = float.PositiveInfinity;
			foreach (GameObject go in Player.objects.ToArray())
			{
				if (go.layer == 2 || !go.activeInHierarchy)
				{
					continue;
				}
				// Only box colliders are tested; Unity's raycast hits any Collider2D shape.
				foreach (BoxCollider2D box in go.GetComponents<BoxCollider2D>())
				{
					float d;
					if (box.enabled && Enter(box.bounds, origin, dir, out d) && d < best)
					{
						best = d;
						hit = new RaycastHit2D { collider = box, distance = d, point = origin + dir * d };
					}
				}
			}
			return hit;
		}

		// Slab test: the distance along the ray where it enters the box (0 when it starts inside).
		static bool Enter(Bounds b, Vector2 o, Vector2 dir, out float distance)
		{
			float near = 0f, far = float.PositiveInfinity;
			distance = 0f;
			float[] origin = { o.x, o.y }, d = { dir.x, dir.y }, min = { b.min.x, b.min.y }, max = { b.max.x, b.max.y };
			for (int i = 0; i < 2; i++)
			{
				if (System.Math.Abs(d[i]) < 1e-8f)
				{
					if (origin[i] < min[i] || origin[i] > max[i])
					{
						return false;
					}
					continue;
				}
				float t1 = (min[i] - origin[i]) / d[i], t2 = (max[i] - origin[i]) / d[i];
				if (t1 > t2)
				{
					float t = t1;
					t1 = t2;
					t2 = t;
				}
				near = System.Math.Max(near, t1);
				far = System.Math.Min(far, t2);
				if (near > far)
				{
					return false;
				}
			}
			distance = near;
			return dir != Vector2.zero;
		}
	}

	public static class LayerMask
	{
		/// <summary>
		/// Only Unity's built-in layer names are known; a layer added in a project's settings gives
		/// -1 here.
		/// </summary>
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

		public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : System.Array.IndexOf(names, layerName); }
	}
}
