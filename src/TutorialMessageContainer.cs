/*
 * Shows a step's localized text and shows or hides the OK button by scaling it to one or zero.
 */
using UnityEngine;
using TMPro;

public class TutorialMessageContainer : MonoBehaviour {

	public TextMeshPro message;
	public GameObject okButton;

	void Start () 
	{

	}

	void Update () 
	{
	
	}

	public void UpdateMessage(string messageKey, bool showOkButton)
	{
		message.text = LocalizationManager.Instance.GetText(messageKey);

		// A zero scale hides the button while keeping its object active.
		this.okButton.transform.localScale = showOkButton ? Vector3.one : Vector3.zero;
	}
}
