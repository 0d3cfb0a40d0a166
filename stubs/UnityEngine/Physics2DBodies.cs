// Stand-in for Unity's Rigidbody2D and SliderJoint2D: values only; no physics simulation.
namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;

		public float gravityScale = 1f;
	}

	public class SliderJoint2D : Behaviour
	{
	}
}
