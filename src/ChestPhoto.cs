/*
 * Pops a check mark into view on a chest photo. The check starts hidden at zero scale, and when
 * the "TravelParticleArrived" message carries "ChestPhoto" it grows back to its scene scale over
 * 0.35 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChestPhoto : MonoBehaviour {

    public Transform check;
    public FacebookPicture picture;

    private Vector3 _scale;

	// Use this for initialization
	void Start () {
        // The scene scale is saved before hiding, so the animation has a size to grow back to.
        _scale = check.localScale;
        check.localScale = Vector3.zero;
        Messenger.AddListener<string>("TravelParticleArrived", OnTravelParticleArrived);
    }

    public void ShowCheck()
    {
        StartCoroutine(ScaleCheck());
    }

    void OnDestroy()
    {
        Messenger.RemoveListener<string>("TravelParticleArrived", OnTravelParticleArrived);
    }

    void OnTravelParticleArrived(string info)
    {
        if(info == "ChestPhoto")
        {
            ShowCheck();
        }
    }

    IEnumerator ScaleCheck()
    {
        float elapsed = 0;
        float duration = 0.35f;

        while (elapsed < duration)
        {
            yield return null;
            elapsed += Time.deltaTime;
            // Clamp01 keeps the last frame, where elapsed overshoots duration, from scaling past
            // the saved size.
            check.localScale = Vector3.Lerp(Vector3.zero, _scale, Mathf.Clamp01(elapsed / duration));
        }

        check.localScale = _scale;
    }
}
