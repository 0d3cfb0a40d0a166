using UnityEngine;

// The in-game word hint button.
public class WordSuggestionButton : MonoBehaviour
{
	public bool IsWordAvailable(int length)
	{
		return false;
	}

	public void WordSelected(int length)
	{
	}
}
