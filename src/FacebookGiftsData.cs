using UnityEngine;

/// <summary>
/// Both methods are empty, so this component does nothing at runtime beyond being attached.
/// </summary>
public class FacebookGiftsData : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
