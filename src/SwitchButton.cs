using UnityEngine;

// A two-state toggle button.
public class SwitchButton : MonoBehaviour
{
	public delegate void SwitchButtonEventDelegate(bool on);

	public event SwitchButtonEventDelegate EvtOnSwitch;

	public GameObject on;
	public GameObject off;

	public void SetEnabled(bool isEnabled)
	{
	}
}
