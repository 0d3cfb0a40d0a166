/*
 * Moves its object in a straight line to the destination over 0.5 s of unpaused time, optionally
 * scaling it by scaleFactor, then broadcasts particleInfo once.
 */
using UnityEngine;

// Flies its object to a destination, then tells "TravelParticleArrived" and dies after timeToDie (-1 keeps it).
public class TravelParticle : MonoBehaviour
{
	public Transform destination;
	public string particleInfo;
	public bool scale;
	public float scaleFactor = 1.0f;
	public float timeToDie;
	public bool paused;

	const float travelTime = 0.5f;
	float _elapsed;
	bool _started;
	bool _arrived;
	Vector3 _startPosition;
	Vector3 _startScale;

	void Update()
	{
		if (paused || _arrived || destination == null)
		{
			return;
		}
		if (!_started)
		{
			_started = true;
			// Taken on the first active frame, not at creation, so any move made before that
			// becomes the start.
			_startPosition = transform.position;
			_startScale = transform.localScale;
		}
		_elapsed += Time.deltaTime;
		float t = Mathf.Clamp01(_elapsed / travelTime);
		// Aims at the destination's current position each frame, so a moving target is followed;
		// at 0.25 s the object is halfway.
		transform.position = Vector3.Lerp(_startPosition, destination.position, t);
		if (scale)
		{
			transform.localScale = Vector3.Lerp(_startScale, _startScale * scaleFactor, t);
		}
		if (t >= 1.0f)
		{
			_arrived = true;
			Messenger.Broadcast<string>("TravelParticleArrived", particleInfo);
			if (timeToDie >= 0)
			{
				Destroy(gameObject, timeToDie);
			}
		}
	}
}
