/*
 * Drags a container up and down, keeping its local y between minY and maxY while the finger moves.
 * On the last drag event it starts the Inertia coroutine, which lets the container coast, slows it
 * down and springs it back if it goes past a bound. A new drag stops the coasting. Every move is
 * reported through Scrolled as old y minus new y.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class VScroll : MonoBehaviour {
	public delegate void VScrollEventDelegate(float amount);
	public event VScrollEventDelegate Scrolled;
	public bool calculateBoundsAutomatically = true;
	public float minY;
	public float maxY;
	public Transform container;
	public float containerHeight;
	public float deceleration = 0.7f;
	public float decelerationDampened = 0.3f;
	public float restorePositionVelocity = 10;
	public bool canScroll = true;

	private float pixelsToUnitsRatio;
	private float _lastTimeDragged;
	private float _velocity;
	
	void Awake() {
		ConfigureScroll();
		// World units per screen pixel for an orthographic camera: size 5 on a 1000-pixel-high
		// screen gives 10 / 1000 = 0.01.
		pixelsToUnitsRatio = Camera.main.orthographicSize * 2f / Camera.main.pixelHeight;
	}
	
	void OnDrag(DragGesture gesture) {
		
		if (!canScroll || (EventSystem.current != null && EventSystem.current.IsPointerOverGameObject()))
			return;
		
		// Inertia is started and stopped by name, so a fresh drag cancels any coasting still
		// running.
		StopCoroutine("Inertia");
		
		var delta = gesture.DeltaMove;
		
		float originalY = container.localPosition.y;
		float y = Mathf.Max( Mathf.Min(originalY + delta.y * pixelsToUnitsRatio, maxY), minY );
		
		container.localPosition = new Vector3(container.localPosition.x, y, container.localPosition.z);
		
		if (Scrolled != null) 
			Scrolled(originalY - y);
		
		if (gesture.Phase == ContinuousGesturePhase.Ended) {
			var deltaTime = Time.realtimeSinceStartup - _lastTimeDragged;
			var deltaPixel = originalY - y;
			// Speed comes from the last drag step alone, divided by the time since the previous
			// drag event; moving up 0.1 units over 0.02 s gives 5 units per second.
			_velocity = -deltaPixel / deltaTime;
			StartCoroutine("Inertia");
		}
		_lastTimeDragged = Time.realtimeSinceStartup;
	}

	public void ConfigureScroll() {
		if (calculateBoundsAutomatically) {
			float height = GetComponent<BoxCollider2D>().size.y;
			minY = container.localPosition.y;
			// The scroll range is the content height minus the collider's visible height; content
			// 20 tall in an 8-high collider lets y travel 12 units above minY.
			maxY = minY + containerHeight - height;
		}
	}

	public void SetPosition(float y) {
		float normalizedY = Mathf.Max( Mathf.Min(y, maxY), minY );
		container.localPosition = new Vector3(container.localPosition.x, normalizedY, container.localPosition.z);
	}

	private IEnumerator Inertia() {
		float dt = 1f/60;
		
		while (true) {
			yield return new WaitForSeconds(dt);
			float currentY = container.localPosition.y;
			
			if (Mathf.Abs(_velocity) < 0.05f) {
				if (currentY > maxY) {
					// With little speed left and the container past a bound, it springs back at
					// the larger of the squared overshoot and restorePositionVelocity. At 0.1 past
					// maxY it moves back max(0.01, 10) / 60 ≈ 0.17, lands just inside, and the
					// next step ends the loop.
					float dV = Mathf.Max(Mathf.Pow(currentY - maxY, 2), restorePositionVelocity);
					container.localPosition = new Vector3(container.localPosition.x, currentY - dV * dt, container.localPosition.z);
				}
				else if (currentY < minY) {
					float dV = Mathf.Max(Mathf.Pow(minY - currentY, 2), restorePositionVelocity);
					container.localPosition = new Vector3(container.localPosition.x, currentY + dV * dt, container.localPosition.z);
				}
				else
					break;
			}
			else {
				float y = currentY + _velocity * dt;
				container.localPosition = new Vector3(container.localPosition.x, y, container.localPosition.z);
				
				// Past a bound the speed is cut by decelerationDampened instead of deceleration,
				// so the overshoot stays short.
				if (y > maxY || y < minY)
					_velocity *= decelerationDampened;
				else
					_velocity *= deceleration;
			}
			
			if (Scrolled != null) 
				Scrolled(currentY - container.localPosition.y);
		}
	}
}
