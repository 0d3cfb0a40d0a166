using System.Collections.Generic;
using UnityEngine;

// Scores words and levels.
public class ScoreManager : Singleton<ScoreManager>
{
	public GameManager gameManager;

	protected ScoreManager()
	{
	}

	public Score CalculateWordScore(List<Letter> letters, out List<Letter> extraLetters)
	{
		extraLetters = new List<Letter>();
		return new Score();
	}

	public int GameScore(GameStatistics statistics)
	{
		return 0;
	}

	public int NumStars(LevelData level, int score)
	{
		return 0;
	}
}
