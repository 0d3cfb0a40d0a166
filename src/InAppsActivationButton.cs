/*
 * Debug button that toggles fake purchases on InAppsManager and shows the current state on its
 * label.
 */
using UnityEngine;
using TMPro;

public class InAppsActivationButton : MonoBehaviour 
{
	private TextMeshPro _buttonText;
	private bool _fakePurchasesEnabled;

	void Start () 
	{
		GetComponent<DefaultButton>().EvtOnPressUp += HandleEvtOnPressUp;
		_buttonText = GetComponentInChildren<TextMeshPro>();
		UpdateText();
	}

	void HandleEvtOnPressUp (DefaultButton button)
	{
		// The local flag starts false and never reads InAppsManager's value, so the two stay in
		// step only while nothing else changes it.
		_fakePurchasesEnabled = !_fakePurchasesEnabled;
		Singleton<InAppsManager>.Instance.fakePurchasesEnabled = _fakePurchasesEnabled;
		UpdateText();
	}

	private void UpdateText()
	{
		string title = "InApps: ";
		// The label reads OFF while fake purchases are enabled and ON otherwise.
		title += (_fakePurchasesEnabled)? "OFF" : "ON";
		_buttonText.text = title;
	}
}
