/*
 * Holds one rescue item's sprite button, moves field and order text. Remove raises
 * OnRescueItemRemoved with this item as the argument.
 */
using UnityEngine;
using UnityEngine.UI;

public class RescueItemController : MonoBehaviour
{
	public delegate void RescueItemRemovedEvent(RescueItemController rescueItem);
	public event RescueItemRemovedEvent OnRescueItemRemoved;

	public RescueSpriteButton button;
	public InputField movesInputField;
	public Text orderText;

	public void Remove()
	{
		if (OnRescueItemRemoved != null)
		{
			OnRescueItemRemoved(this);
		}
	}
}
