using UnityEngine;

// The event map's level window.
public class LevelWindowEvent : MonoBehaviour
{
	public void ShowMap()
	{
	}
}
