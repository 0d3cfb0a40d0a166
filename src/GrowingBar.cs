/*
 * Makes a bar grow or shrink to a fraction of the span from xMin to xMax over a set time, keeping
 * its left edge at xMin. Start records how local scale relates to rendered width, AnimateWidth
 * sets the target, and Update moves the bar each frame until the time runs out.
 */
using UnityEngine;

public class GrowingBar : MonoBehaviour 
{
	public float xMin;
	public float xMax;
	public float currentPercentage;
	private float boundsToScaleRatio;

	private float targetWidth;
	private float originalWidth;
	private float animationStart;
	private float animationTime;
	private bool animating;

	void Start () 
	{
		// Scale units per world unit of rendered width; Update multiplies a width by this to get
		// the needed scale.
		boundsToScaleRatio = transform.localScale.x / GetComponent<Renderer>().bounds.size.x;
		animating = false;
	}
	
	void Update () 
	{
		if(animating)
		{
			// Uses real time, so Time.timeScale does not slow or pause the animation.
			float timeSinceStarted = Time.realtimeSinceStartup - animationStart;
			if (timeSinceStarted >= animationTime)
			{
				animating = false;
				// Clamped so the last frame lands exactly on the target width.
				timeSinceStarted = animationTime;
			}
			float percentageComplete = timeSinceStarted / animationTime;
			float newWidth = Mathf.Lerp(originalWidth, targetWidth, percentageComplete);
			float newScale = newWidth * boundsToScaleRatio;
			// Centres the bar at half its width past xMin: with xMin 0 and width 5, x becomes 2.5.
			float newXPos = xMin + newWidth / 2;

			transform.localScale = new Vector3(newScale, transform.localScale.y, transform.localScale.z);
			transform.localPosition = new Vector3(newXPos, transform.localPosition.y, transform.localPosition.z);
			currentPercentage = newWidth / (xMax - xMin);
		}
	}

	public void AnimateWidth(float widthPercentage, float time)
	{
		// For xMin 0, xMax 10 and widthPercentage 0.5, the target is 5.
		targetWidth = (xMax - xMin) * widthPercentage;
		originalWidth = gameObject.GetComponent<Renderer>().bounds.size.x;
		animationTime = time;
		animationStart = Time.realtimeSinceStartup;
		animating = true;
	}
}
