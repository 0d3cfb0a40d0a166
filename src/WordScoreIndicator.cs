/*
 * Previews what the current valid word would add: it moves to the score pointer, counts up the
 * word score and bonus texts, and grows a preview bar toward the new fill fraction. When the word
 * turns invalid the preview hides. After a submission it stays up instead, until
 * "ScoreBarAnimationFinished" arrives; _waitingScoreBarFill links these messages.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;

public class WordScoreIndicator : MonoBehaviour {

	public ScoreContainer scoreContainer;
	public ScoreBar scoreBar;
	public TextMeshPro wordScoreText;
	public TextMeshPro bonusText;
	public float maxX;
	
	private bool _waitingScoreBarFill;
	private static float SCOREBAR_STEP = 1f/90;
	
	void Start () {
		Messenger.AddListener<bool>("IsValidWordChanged", OnIsValidWordChanged);
		Messenger.AddListener<List<Letter>, List<Object>, bool>("WordSubmitted", OnWordSubmitted);
		Messenger.AddListener("ScoreBarAnimationFinished", OnScoreBarAnimationFinished);
	}

	void OnDestroy () {
		Messenger.RemoveListener<bool>("IsValidWordChanged", OnIsValidWordChanged);
		Messenger.RemoveListener<List<Letter>, List<Object>, bool>("WordSubmitted", OnWordSubmitted);
		Messenger.RemoveListener("ScoreBarAnimationFinished", OnScoreBarAnimationFinished);
	}
	
	void OnIsValidWordChanged(bool isValid) {
		if (isValid) {
			// World x first follows the score pointer, then local x is capped at maxX.
			transform.position = new Vector3(scoreContainer.pointer.position.x, transform.position.y, transform.position.z);
			transform.localPosition = new Vector3 (Mathf.Min (maxX, transform.localPosition.x), transform.localPosition.y, transform.localPosition.z);
			
			List<Letter> letters = new List<Letter> ();
			Score wordScore = Singleton<ScoreManager>.Instance.CalculateWordScore (Singleton<WordsManager>.Instance.letters, out letters);
			
			int score = scoreContainer.score + wordScore.Total();
			// This is the bar's fill fraction after adding the word, capped at a full bar.
			float width = Mathf.Min(1, score / scoreContainer.maxScore);
			
			// The bonus is whatever the total adds beyond the plain word score, and its text shows
			// only when it is positive.
			int bonus = wordScore.Total() - wordScore.wordScore;
			ActivateIndicators(bonus > 0);
			
			// Stops the previous preview's animations before starting new ones.
			StopAllCoroutines();
			StartCoroutine(AnimateScoreBarIncrement(width));
			StartCoroutine(AnimateScoreText(wordScoreText, wordScore.wordScore));
			StartCoroutine(AnimateScoreText(bonusText, bonus));
		}
		else if (!_waitingScoreBarFill) {
				DeactivateIndicators();
		}
	}

	void DeactivateIndicators () {
		wordScoreText.gameObject.SetActive(false);
		bonusText.gameObject.SetActive(false);
		// Resets the preview bar to the real bar's width.
		scoreBar.width = scoreContainer.scoreBar.width;
		StopAllCoroutines();
	}

	void OnWordSubmitted (List<Letter> letters, List<Object> orderedLetters, bool countAsWord) {
		_waitingScoreBarFill = true;
	}
	
	void OnScoreBarAnimationFinished () {
		if (_waitingScoreBarFill) {
			DeactivateIndicators();
			_waitingScoreBarFill = false;
		}
	}
	
	void ActivateIndicators(bool activateBonus) {
		wordScoreText.gameObject.SetActive(true);
		bonusText.gameObject.SetActive(activateBonus);
		
		wordScoreText.text = "+0";
		bonusText.text = "+0";
		
		scoreBar.width = scoreContainer.scoreBar.width;
	}
	
	IEnumerator AnimateScoreBarIncrement(float value) {
		while (scoreBar.width != value) {
			// At 1/90 per 1/60 s an empty bar fills in 1.5 seconds. The last step snaps to the
			// target, and a bar already past the target snaps down to it at once.
			scoreBar.width+=SCOREBAR_STEP;
			if(scoreBar.width>value) { 
				scoreBar.width=value; 
				break;
			}
			yield return new WaitForSeconds(1f / 60);
		}
	}
	
	IEnumerator AnimateScoreText(TextMeshPro text, int value) {
		int newValue = 0;
		if (text.text.Length > 0) {
			newValue = int.Parse(text.text.Replace("+", string.Empty));
		}
		
		text.text = "+" + newValue;
		
		float t = 0.0f;
		// A value of 20 counts up over 0.5 s, 30 or more takes 0.75 s, and 0 goes straight to the
		// final text.
		float duration = Mathf.Min(0.75f, value / 40f);
		while (t < duration)
		{
			float normalizedTime = Mathf.Clamp01(t / duration);
			// Each step lerps from the value now shown, so the count slows down as it nears the
			// target.
			newValue = (int)Mathf.Lerp(float.Parse(text.text.Replace("+", string.Empty)), value, normalizedTime);
			
			text.text = "+" + newValue;
			
			t += 1f / 60;
			yield return new WaitForSeconds(1f / 60);
		}
		
		text.text = "+" + value;
	}
}
