using UnityEngine;

// Base of a letter shown on screen: the grid's letters and the word's copies.
public class LetterBase : MonoBehaviour
{
	public TMPro.TextMeshPro text;

	// Event at the end of the "Hide" clip.
	public void HideFinished()
	{
		Messenger.Broadcast<LetterBase>("LetterFinishedHiding", this);
	}
}
