/*
 * Counts a TextMesh up from zero to a total over a duration. Animate adds to both the target and
 * the duration, so calls made while it runs extend the same run. Reset clears everything and also
 * runs at Start.
 */
using UnityEngine;

public class AnimatedCounter : MonoBehaviour
{
	private int _count;
	private float _time;
	
	private float _elapsedTime;
	private bool _animating;
	
	private TextMesh _text;
	private int _currentCount;

	// Use this for initialization
	void Start () 
	{
		_text = GetComponent< TextMesh >();
		
		Reset();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (_animating)
		{
			_elapsedTime += Time.deltaTime;
			// Linear progress. With a target of 100 over 2 s, it shows 25 after 0.5 s. The clamp
			// makes the count land exactly on _count, which ends the animation.
			int count = (int)Mathf.Clamp(_count * (_elapsedTime / _time), 0, _count);
			
			// The text is written only when the integer rises.
			if (count > _currentCount)
			{
				_text.text = string.Empty + count;
				_currentCount = count;
			}
			
			if (count == _count)
				_animating = false;
		}
	}
	
	public void Animate( int count, float time )
	{
		_count += count;
		_time += time;
		
		_animating = true;
	}
	
	public void Reset()
	{
		_currentCount = 0;
		_time = 0f;
		_count = 0;
		_elapsedTime = 0f;
		_animating = false;
	}
}
