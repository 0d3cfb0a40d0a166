using UnityEngine;

// Swaps a chest part to its last-event-level look.
public class SpriteChanger : MonoBehaviour
{
	public Sprite sprite;

	public void ChangeSprite()
	{
		GetComponent<SpriteRenderer>().sprite = sprite;
	}
}
