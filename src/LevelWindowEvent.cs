using UnityEngine;

// The event window shown on leaving an event level or the event map; its button (set in the scene) leads on.
public class LevelWindowEvent : MonoBehaviour
{
	public void ShowMap()
	{
		gameObject.SetActive(true);
	}
}
