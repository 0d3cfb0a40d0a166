using UnityEngine;

public class ApplyTransform : MonoBehaviour {
	public Transform transformToChange;
	// Update is called once per frame
	void Update () {
		// This object is the source; transformToChange follows it.
		transformToChange.position = transform.position;
		transformToChange.rotation = transform.rotation;
		// Scale is local, so different parent scales change the world size.
		transformToChange.localScale = transform.localScale;
	}
}
