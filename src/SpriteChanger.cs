using UnityEngine;

// Swaps a chest part to its last-event-level look.
public class SpriteChanger : MonoBehaviour
{
	public void ChangeSprite()
	{
	}
}
