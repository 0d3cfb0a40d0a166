using UnityEngine;

// Shows the level's remaining words or, on a Countdown level, its remaining time; the timer sends
// "LimitReached" at zero, stops when the level ends and leaves the time left in its statistics.
public class LimitContainer : MonoBehaviour
{
	public TMPro.TextMeshPro text;

	bool _running;
	float _timeLeft;

	void Awake()
	{
		Messenger.AddListener<GameStatistics>("GameWon", OnLevelEnded);
		Messenger.AddListener<GameStatistics>("GameFailed", OnLevelEnded);
	}

	void OnDestroy()
	{
		Messenger.RemoveListener<GameStatistics>("GameWon", OnLevelEnded);
		Messenger.RemoveListener<GameStatistics>("GameFailed", OnLevelEnded);
	}

	void OnLevelEnded(GameStatistics statistics)
	{
		StopTimer();
		statistics.remainingTime = _timeLeft;
	}

	public void SetLimitForLevel(LevelData level)
	{
		_timeLeft = level.timeLimit;
		if (level.type == LevelType.Countdown)
		{
			ShowTime();
		}
		else
		{
			SetWordCount(0, level.wordsLimit);
		}
	}

	void Update()
	{
		if (_running)
		{
			_timeLeft = Mathf.Max(0, _timeLeft - Time.deltaTime);
			ShowTime();
			if (_timeLeft <= 0)
			{
				_running = false;
				Messenger.Broadcast("LimitReached");
			}
		}
	}

	void ShowTime()
	{
		int seconds = (int)Mathf.Ceil(_timeLeft);
		text.text = seconds / 60 + ":" + (seconds % 60).ToString("00");
	}

	public void StartTimer()
	{
		_running = true;
	}

	public void StopTimer()
	{
		_running = false;
	}

	public void SetWordCount(int wordCount, int wordsLimit)
	{
		text.text = (wordsLimit - wordCount).ToString();
	}

	// The timer goes on with the time added.
	public void AddExtraTime(int seconds)
	{
		_timeLeft += seconds;
		StartTimer();
		ShowTime();
	}
}
