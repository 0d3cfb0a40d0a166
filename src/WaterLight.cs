/*
 * Makes a sprite flash again and again at random horizontal spots. It waits a randomized delay,
 * then over a randomized duration drives its alpha and x offset from two curves, then waits again.
 * Both phases share _elapsedTime, which goes back to zero at each switch.
 */
using UnityEngine;

public class WaterLight : MonoBehaviour {
	public float minXToAppear;
	public float maxXToAppear;
	public AnimationCurve alphaCurve;
	public AnimationCurve displacementCurve;
	public float duration;
	public float durationRange;
	public float delay;
	public float delayRange;
	public float alpha;
	public float displacement;
	
	private float _elapsedTime;
	private float _currentDelay;
	private float _currentDuration;
	private float _originalX;
	private SpriteRenderer _spriteRenderer;
	private bool _waiting = true;
	
	void Start () {
		// The delay is delay ± delayRange, so 2 ± 0.5 gives anywhere from 1.5 to 2.5 seconds.
		_currentDelay = Random.Range(-delayRange, delayRange) + delay;
		_waiting = true;
		
		_spriteRenderer = GetComponent<SpriteRenderer>();
	}
	
	void Update () {
		_elapsedTime += Time.deltaTime;
		
		//Waiting for appearing
		if (_waiting) {
			if (_elapsedTime >= _currentDelay) {
				_waiting = false;
				
				_originalX = Random.Range(minXToAppear, maxXToAppear);
				_currentDuration = Random.Range(-durationRange, durationRange) + duration;
				
				_elapsedTime = 0;
			}
		}
		//Appearing
		else {
			//Dissapear if the elapsed time is greater than the current duration
			if (_elapsedTime >= _currentDuration) {
				_waiting = true;
				// The frame that ends a flash still runs the evaluation below with elapsed time
				// zero, so while waiting the sprite keeps the curves' values at time 0.
				_elapsedTime = 0;
				
				_currentDelay = Random.Range(-delayRange, delayRange) + delay;
			}
			
			//Evaluate and update alhpa and displacement
			float normalizedTime = _elapsedTime / _currentDuration;
			
			// normalizedTime runs from 0 to 1 over _currentDuration; both curves are scaled by the
			// alpha and displacement maxima.
			float normalizedAlpha = alphaCurve.Evaluate(normalizedTime) * alpha;
			UpdateAlpha(normalizedAlpha);
			
			float normalizedDisplacement = displacementCurve.Evaluate(normalizedTime) * displacement;
			UpdateDisplacement(normalizedDisplacement);
		}
	}
	
	private void UpdateAlpha(float a) {
		_spriteRenderer.color = new Color(_spriteRenderer.color.r, _spriteRenderer.color.g, _spriteRenderer.color.b, a);
	}
	
	private void UpdateDisplacement(float d) {
		transform.localPosition = new Vector3(_originalX + d, transform.localPosition.y, transform.localPosition.z);
	}
}
