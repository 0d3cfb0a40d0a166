/*
 * Switches the sprite to blinkSprite whenever blinkCurve is above 0.5. The curve is sampled every
 * 0.1 s over a period of duration seconds that repeats.
 */
using UnityEngine;
using System.Collections;

public class BlinkingEyes : MonoBehaviour {

  public AnimationCurve blinkCurve;
  public Sprite blinkSprite;
  public float duration = 2f;

	// Use this for initialization
	void Start () 
  {
    StartCoroutine(BlinkCoroutine());
	}
	
  IEnumerator BlinkCoroutine()
  {
    SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
    Sprite defaultSprite = spriteRenderer.sprite;
    float time = 0f;

    while (true)
    {
      yield return new WaitForSeconds( 0.1f );
      time += 0.1f;
      // The modulo repeats the curve. With duration 2 and time 2.3, the curve is evaluated at 0.3.
      float blink = blinkCurve.Evaluate(time % duration);
      spriteRenderer.sprite = ( blink > 0.5f) ? blinkSprite : defaultSprite;
    }
  }
}
