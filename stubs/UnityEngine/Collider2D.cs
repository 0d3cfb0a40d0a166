// Stand-in for Unity's Collider2D and BoxCollider2D: boxes for Physics2D.Raycast; no physics simulation.
namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);
		public Vector2 offset = Vector2.zero;

		public override Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				Vector3 center = transform.position + Vector3.Scale(scale, new Vector3(offset.x, offset.y, 0f));
				// Ignores rotation, unlike Unity, whose bounds enclose the rotated box.
				return new Bounds(center, new Vector3(System.Math.Abs(size.x * scale.x), System.Math.Abs(size.y * scale.y), 0f));
			}
		}
	}
}
