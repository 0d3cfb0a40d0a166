/*
 * Gives a sprite button press feedback and press events. Finger-down dims the sprite, plays any
 * attached AudioSource and raises EvtOnPressDown. Finger-up restores the colour captured in Start.
 * A tap on this object raises EvtOnPressUp.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DefaultButton : MonoBehaviour
{
	public delegate void DefaultButtonEventDelegate(DefaultButton button);

	private Color defaultColor;

	public event DefaultButtonEventDelegate EvtOnPressDown;

	public event DefaultButtonEventDelegate EvtOnPressUp;

	private void Start()
	{
		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
		if (spriteRenderer)
		{
			defaultColor = spriteRenderer.color;
		}
	}

	private void OnFingerDown(FingerDownEvent e)
	{
		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
		if (spriteRenderer)
		{
			// Only alpha changes, scaled to three quarters; for example, an alpha of 1 becomes
			// 0.75.
			Color color = new Color(defaultColor.r, defaultColor.g, defaultColor.b, defaultColor.a * 0.75f);
			spriteRenderer.color = color;
		}
		AudioSource audioSource = GetComponent<AudioSource>();
		if (audioSource)
		{
			audioSource.Play();
		}
		// Press events are suppressed while the pointer is over a selected UI object.
		if (this.EvtOnPressDown != null && !IsPointerOverGameObject())
		{
			this.EvtOnPressDown(this);
		}
	}

	private void OnFingerUp(FingerUpEvent e)
	{
		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
		if (spriteRenderer)
		{
			spriteRenderer.color = defaultColor;
		}
	}

	private void OnTap(TapGesture gesture)
	{
		if (gesture.Selection == gameObject && this.EvtOnPressUp != null && !IsPointerOverGameObject())
		{
			this.EvtOnPressUp(this);
		}
	}

	private bool IsPointerOverGameObject()
	{
		// True only when an EventSystem exists, the pointer is over UI, and some UI object is
		// selected.
		return EventSystem.current != null && EventSystem.current.IsPointerOverGameObject() && EventSystem.current.currentSelectedGameObject != null;
	}
}
