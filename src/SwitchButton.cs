using UnityEngine;

// A two-state toggle button: a tap shows the other state and raises EvtOnSwitch. A setting's switch keeps its state
// under prefsKey (on when never saved) and sends it as the Messenger event named by message.
[RequireComponent(typeof(DefaultButton))]
public class SwitchButton : MonoBehaviour
{
	public delegate void SwitchButtonEventDelegate(bool on);

	public event SwitchButtonEventDelegate EvtOnSwitch;

	public GameObject on;
	public GameObject off;
	public string prefsKey;
	public string message;

	void Start()
	{
		GetComponent<DefaultButton>().EvtOnPressUp += OnPressUp;
		if (!string.IsNullOrEmpty(prefsKey))
		{
			bool isOn = MultiUserPlayerPrefs.GetInt(prefsKey, 1) == 1;
			on.SetActive(isOn);
			off.SetActive(!isOn);
		}
	}

	// Off, the switch takes no taps.
	public void SetEnabled(bool isEnabled)
	{
		GetComponent<Collider2D>().enabled = isEnabled;
	}

	void OnPressUp(DefaultButton button)
	{
		bool isOn = !on.activeSelf;
		on.SetActive(isOn);
		off.SetActive(!isOn);
		if (!string.IsNullOrEmpty(prefsKey))
		{
			MultiUserPlayerPrefs.SetInt(prefsKey, isOn ? 1 : 0);
		}
		if (!string.IsNullOrEmpty(message))
		{
			Messenger.Broadcast<bool>(message, isOn);
		}
		if (EvtOnSwitch != null)
		{
			EvtOnSwitch(isOn);
		}
	}
}
