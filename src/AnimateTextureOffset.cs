/*
 * Scrolls the renderer's main texture offset each frame by amount per second on the enabled axes.
 * An axis that passes maxOffset jumps back to minOffset.
 */
using UnityEngine;

public class AnimateTextureOffset : MonoBehaviour 
{
	public bool animateX = true;
	public bool animateY;
	public Vector2 minOffset;
	public Vector2 maxOffset;
	public float amount = 1f;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		var matOffset = GetComponent<Renderer>().material.mainTextureOffset;
		if (animateX)
		{
			matOffset.x += Time.deltaTime * amount;
			
			// The wrap resets to min rather than carrying the overshoot. With min 0 and max 1, an
			// offset of 0.98 + 0.05 = 1.03 becomes 0.
			if (matOffset.x > maxOffset.x)
				matOffset.x = minOffset.x;
		}
		
		if (animateY)
		{	
			matOffset.y += Time.deltaTime * amount;
			
			if (matOffset.y > maxOffset.y)
				matOffset.y = minOffset.y;
		}
		 
		GetComponent<Renderer>().material.SetTextureOffset("_MainTex", matOffset);
	}
}
