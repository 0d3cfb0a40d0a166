using UnityEngine;

// Turns taps on the grid's letters into "LetterTapped" while enabled.
public class LetterTapRecognizer : MonoBehaviour
{
	void OnTap(TapGesture gesture)
	{
		Letter letter = gesture.Selection != null ? gesture.Selection.GetComponent<Letter>() : null;
		if (enabled && letter != null)
		{
			Messenger.Broadcast<Letter>("LetterTapped", letter);
		}
	}
}
