/*
 * Holds the scene references for a treasure's amount label, the label's container and its rank
 * sprite.
 */
using UnityEngine;
using TMPro;

public class VisualTreasureContent : MonoBehaviour {
	public TextMeshPro amountText;
	public GameObject amountContainer;
	public SpriteRenderer rankSprite;
}
