using UnityEngine;

// The event map's look for one event type.
[System.Serializable]
public class MapEventConfig
{
	public int eventType;
	public Sprite sprite;
	public Animator animator;
	public GameObject layout;
}
