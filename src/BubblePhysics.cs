/*
 * Animates a bubble from the vertical velocity of its Rigidbody2D. While it moves faster than
 * minVelocity, objectToMove sways sideways and reverses when it passes a randomly drawn limit. As
 * it slows, the sway decays toward the centre. Once it has settled, objectToDeform pulses in scale
 * and rocks in rotation on two separate timers shaped by a rise-and-fall curve.
 */
using UnityEngine;

public class BubblePhysics : MonoBehaviour {

	public GameObject objectToMove;
	public GameObject objectToDeform;

	public SliderJoint2D joint;

	public float maxHorizontalDisplacement = 0.075f;
	public float minHorizontalDisplacement = 0.030f;
	public float horizontalDisplacementFactor = 0.001f;
	public float minVelocity = 0.05f;

	public Vector2 maxBubbleScale = new Vector2(1.025f, 1.025f);
	public Vector2 minBubbleScale = new Vector2(0.95f, 0.95f);
	public Vector2 maxBubbleFloatingDisplacement = new Vector2(0.025f, 0.025f);
	public Vector2 minBubbleFloatingDisplacement = new Vector2(-0.025f, -0.025f);
	public float maxBubbleRotation = 5;
	public float minBubbleRotation = -5;
	public float bubbleScalePeriod = 2.763f;
	public float bubbleDisplacementPeriod = 3.457f;
	public float bubbleRotationPeriod = 1.123f;

	private Vector2 _horizontalMovementDirection;
	private float _scalationTime;
	private float _rotationTime;

	private AnimationCurve _animationCurve;

	// Use this for initialization
	void Start () {
		// The starting sway direction is picked at random, left or right.
		_horizontalMovementDirection = new Vector2 (Random.Range (0.0f, 1.0f) < 0.5f ? 1 : -1, 0);

		// The curve goes from 0 at phase 0 up to 1 at phase 0.5 and back to 0 at phase 1, with
		// flat tangents.
		_animationCurve = new AnimationCurve();

		_animationCurve.AddKey (new Keyframe(0, 0, 0, 0));
		_animationCurve.AddKey (new Keyframe(0.5f, 1, 0, 0));
		_animationCurve.AddKey (new Keyframe(1, 0, 0, 0));
	}

	// Update is called once per frame
	void Update () {
		Vector3 displacement = objectToMove.transform.localPosition;

		float velocity = this.GetComponent<Rigidbody2D> ().velocity.y;

		if (Mathf.Abs(velocity) > minVelocity) {

			//Generar desplazamiento Horizontal

			if (Mathf.Abs(displacement.x) > Random.Range(minHorizontalDisplacement, maxHorizontalDisplacement)) {
				// The limit is drawn again every frame between the min and max displacement, so
				// the turning point varies from swing to swing.
				_horizontalMovementDirection = new Vector2 (_horizontalMovementDirection.x * -1, 0);
			}

			// The step grows with velocity but is capped at a tenth of maxHorizontalDisplacement
			// either way, which is 0.0075 with the defaults.
			float horizontalDisplacement = Mathf.Clamp (_horizontalMovementDirection.x * velocity * horizontalDisplacementFactor, maxHorizontalDisplacement * -0.1f, maxHorizontalDisplacement * 0.1f);
			
			Vector3 newPosition = new Vector3 (displacement.x + horizontalDisplacement, displacement.y, displacement.z);

			objectToMove.transform.localPosition = newPosition;
		} else if (Mathf.Abs (displacement.x) > 0.005f) {
			Vector3 newPosition = new Vector3 (displacement.x * 0.9f, displacement.y, displacement.z);

			objectToMove.transform.localPosition = newPosition;
		} else {
			//Generar efecto de burbuja de Scala

			_scalationTime += Time.deltaTime;

			// The timer wraps to 0 at the period, so scalePhase stays in [0,1).
			if (_scalationTime >= bubbleScalePeriod) {
				_scalationTime = 0;
			}

			float scalePhase = _scalationTime / bubbleScalePeriod;

			float scaleWeight = _animationCurve.Evaluate (scalePhase);

			// X follows the weight and Y follows its complement, so the widest x meets the
			// narrowest y. At phase 0.5 with the defaults, x is 1.025 and y is 0.95.
			float scaleX = (maxBubbleScale.x - minBubbleScale.x) * scaleWeight + minBubbleScale.x;
			float scaleY = (maxBubbleScale.y - minBubbleScale.y) * (1 - scaleWeight) + minBubbleScale.y;

			objectToDeform.transform.localScale = new Vector3 (scaleX, scaleY, 1);

			//Generar efecto de Rotación en burbuja

			_rotationTime += Time.deltaTime;

			if (_rotationTime >= bubbleRotationPeriod) {
				_rotationTime = 0;
			}

			float rotationPhase = _rotationTime / bubbleRotationPeriod;

			float rotationWeight = _animationCurve.Evaluate (rotationPhase);

			// With the defaults this maps weight 0 to 1 onto -5 to 5 degrees, so the bubble swings
			// from -5 up to 5 and back each period.
			float rotationZ = (maxBubbleRotation - minBubbleRotation) * rotationWeight + minBubbleRotation;

			objectToDeform.transform.localRotation = Quaternion.Euler (new Vector3 (0, 0, rotationZ));
		}
	}
}
