using UnityEngine;

// Shows the level's remaining words or time.
public class LimitContainer : MonoBehaviour
{
	public void SetLimitForLevel(LevelData level)
	{
	}

	public void StartTimer()
	{
	}

	public void StopTimer()
	{
	}

	public void SetWordCount(int wordCount, int wordsLimit)
	{
	}

	public void AddExtraTime(int seconds)
	{
	}
}
