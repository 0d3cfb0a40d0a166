/*
 * Each frame pins the object to fixed viewport coordinates of the camera, which defaults to the
 * main camera, and keeps the object's current depth from it.
 */
using UnityEngine;

public class ViweportCoordinates : MonoBehaviour {
	public Vector3 viewportCoordinates;
	public Camera mainCamera;
	
	void Start () {
		if (mainCamera == null) {
			mainCamera = Camera.main;
		}
	}
	
	void Update () {
		Vector3 currentViewportPoint = mainCamera.WorldToViewportPoint(transform.position);
		transform.position = mainCamera.ViewportToWorldPoint(new Vector3(viewportCoordinates.x, viewportCoordinates.y, currentViewportPoint.z));
	}
}
