using System.Collections.Generic;
using UnityEngine;

// Scores words and levels.
public class ScoreManager : Singleton<ScoreManager>
{
	public GameManager gameManager;

	protected ScoreManager()
	{
	}

	// The word score is the letters' scores times the word's length. The bonus adds the DOUBLE and TRIPLE
	// letters' second and third times, then the letters the word's CROSS, VERTICAL and BOMB letters take
	// (extraLetters, chained as GameManager.ProcessLetters removes them); a DOUBLEWORD letter doubles it all.
	public Score CalculateWordScore(List<Letter> letters, out List<Letter> extraLetters)
	{
		extraLetters = new List<Letter>();
		int points = 0, multiplied = 0, extraPoints = 0, wordMultiplier = 1;
		foreach (Letter letter in letters)
		{
			points += letter.score;
			multiplied += letter.type == LetterType.DOUBLE ? letter.score : letter.type == LetterType.TRIPLE ? 2 * letter.score : 0;
			wordMultiplier = letter.type == LetterType.DOUBLEWORD ? 2 : wordMultiplier;
		}
		List<Letter> current = letters;
		List<Letter> processed = new List<Letter>();
		while (gameManager != null && current.Count > 0)
		{
			List<Letter> found = new List<Letter>();
			foreach (Letter letter in current)
			{
				foreach (Letter extra in gameManager.GetExtraLetters(letter, current, processed))
				{
					if (!found.Contains(extra))
					{
						found.Add(extra);
						extraPoints += extra.score;
					}
				}
			}
			processed.AddRange(current);
			extraLetters.AddRange(found);
			current = found;
		}
		Score score = new Score();
		score.wordScore = points * letters.Count;
		score.bonus = ((points + multiplied) * letters.Count + extraPoints) * wordMultiplier - score.wordScore;
		return score;
	}

	public int GameScore(GameStatistics statistics)
	{
		return statistics.score;
	}

	public int NumStars(LevelData level, int score)
	{
		return score >= level.scoreThirdStar ? 3 : score >= level.scoreSecondStar ? 2 : score >= level.scoreGoal ? 1 : 0;
	}
}
