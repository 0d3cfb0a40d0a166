using UnityEngine;

// Praise shown for a high-scoring word: the phrase of the highest score reached plays its "Show" clip,
// which ends with "RewardPhraseAnimationFinished".
public class RewardPhrases : MonoBehaviour
{
	public int[] scores;
	public string[] phrases;
	public TMPro.TextMeshPro text;

	public bool ShowPhrase(int score)
	{
		int phrase = -1;
		for (int i = 0; i < scores.Length; i++)
		{
			phrase = score >= scores[i] ? i : phrase;
		}
		if (phrase >= 0)
		{
			text.text = phrases[phrase];
			gameObject.SetActive(true);
			GetComponent<Animator>().Play("Show", -1, 0f);
		}
		return phrase >= 0;
	}
}
