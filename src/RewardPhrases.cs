using UnityEngine;

// Praise shown for a high-scoring word.
public class RewardPhrases : MonoBehaviour
{
	public bool ShowPhrase(int score)
	{
		return false;
	}
}
