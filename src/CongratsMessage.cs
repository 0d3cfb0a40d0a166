/*
 * Shows one congratulation text picked at Start, and destroys the object after broadcasting
 * CongratsMessageHidden.
 */
using UnityEngine;

public class CongratsMessage : MonoBehaviour
{
	public string[] messages;

	public TMPro.TextMeshPro text;

	private void Start()
	{
		// The integer Range excludes its upper bound, so every index is reachable.
		text.text = messages[UnityEngine.Random.Range(0, messages.Length)];
	}

	public void Show()
	{
		GetComponent<Animator>().Play("Show");
	}

	public void OnHide()
	{
		Messenger.Broadcast("CongratsMessageHidden");
		Object.Destroy(gameObject);
	}
}
