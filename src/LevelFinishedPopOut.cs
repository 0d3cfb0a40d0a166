using UnityEngine;

// The level-won screen: the level, this game's score and stars, the game's longest word (its BestWordScore child fills
// itself when shown); continue goes back to the map.
public class LevelFinishedPopOut : MonoBehaviour
{
	public TMPro.TextMeshPro levelNumber;
	public TMPro.TextMeshPro score;
	public Stars stars;

	LevelData _level;

	public void Show(LevelData level, GameStatistics statistics)
	{
		_level = level;
		levelNumber.text = level.number.ToString();
		score.text = statistics.score.ToString();
		stars.EnableStars(ScoreManager.Instance.NumStars(level, statistics.score));
	}

	public void OnClickContinue()
	{
		LoadingManager.Instance.LoadLevel(_level.isEvent ? "MapEvent" : "Map", transform.parent.gameObject);
	}
}
