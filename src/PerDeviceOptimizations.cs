using UnityEngine;

public class PerDeviceOptimizations : MonoBehaviour {
	// Use this for initialization
	void Start() {

    }
}
