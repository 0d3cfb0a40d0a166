using UnityEngine;

public class Obscurance : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// 2002 places this just after Unity's default Geometry queue of 2000. Reading .material
		// gives this renderer its own material instance.
		GetComponent<Renderer>().material.renderQueue = 2002;
	}
}
