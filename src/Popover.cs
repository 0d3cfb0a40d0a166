using System.Collections;
using UnityEngine;

// Base of the game's popups: shown at once, hidden through the "Hide" animation when there is an Animator.
public class Popover : MonoBehaviour
{
	public static int popoversVisibleNow = 0;

	bool _shown;

	// A popover placed active in its scene (so that its Start runs with the scene) hides unless shown already.
	public virtual void Start()
	{
		if (!_shown)
		{
			gameObject.SetActive(false);
		}
	}

	public virtual void Show()
	{
		StopCoroutine("DeactivateWhenHidden");
		gameObject.SetActive(true);
		if (!_shown)
		{
			_shown = true;
			popoversVisibleNow++;
		}
		Messenger.Broadcast("PopoverShown");
	}

	public virtual void Hide()
	{
		Animator animator = GetComponent<Animator>();
		if (animator != null && gameObject.activeInHierarchy)
		{
			animator.Play("Hide");
			StopCoroutine("DeactivateWhenHidden");
			StartCoroutine("DeactivateWhenHidden");
		}
		else
		{
			Deactivate();
		}
	}

	IEnumerator DeactivateWhenHidden()
	{
		Animator animator = GetComponent<Animator>();
		while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
		{
			yield return null;
		}
		Deactivate();
	}

	public virtual void Deactivate()
	{
		gameObject.SetActive(false);
		Unshow();
		Messenger.Broadcast("PopoverHidden");
	}

	// A popover deactivated otherwise (its scene unloaded) no longer counts as visible.
	void OnDisable()
	{
		Unshow();
	}

	void Unshow()
	{
		if (_shown)
		{
			_shown = false;
			popoversVisibleNow--;
		}
	}

	public bool IsShown()
	{
		return _shown;
	}

	public void OnClickCloseButton()
	{
		Hide();
	}
}
