using UnityEngine;

// The level's score display and its bar.
public class ScoreContainer : MonoBehaviour
{
	public int score;
	public float maxScore;
	public Transform pointer;
	public ScoreBar scoreBar;

	public void Add(int score, bool animate)
	{
	}
}
