using System.Collections;
using UnityEngine;

// The level's score and its bar, full at the third star's score; sends "StarObtained" for each star
// reached and "ScoreBarAnimationFinished" once the bar has grown.
public class ScoreContainer : MonoBehaviour
{
	public int score;
	public float maxScore;
	public Transform pointer;
	public ScoreBar scoreBar;
	public TMPro.TextMeshPro text;

	int _stars;

	void Start()
	{
		maxScore = LevelsManager.Instance.selectedLevel.scoreThirdStar;
		scoreBar.width = 0;
		text.text = score.ToString();
	}

	public void Add(int score, bool animate)
	{
		this.score += score;
		text.text = this.score.ToString();
		StopAllCoroutines();
		StartCoroutine(Fill(Mathf.Min(1, this.score / maxScore), animate));
	}

	// The bar grows 1/90 every 1/60 s, as WordScoreIndicator's does.
	IEnumerator Fill(float width, bool animate)
	{
		while (animate && scoreBar.width < width)
		{
			scoreBar.width = Mathf.Min(width, scoreBar.width + 1f / 90);
			yield return new WaitForSeconds(1f / 60);
		}
		scoreBar.width = width;
		int stars = ScoreManager.Instance.NumStars(LevelsManager.Instance.selectedLevel, score);
		while (_stars < stars)
		{
			Messenger.Broadcast<int>("StarObtained", ++_stars);
		}
		Messenger.Broadcast("ScoreBarAnimationFinished");
	}
}
