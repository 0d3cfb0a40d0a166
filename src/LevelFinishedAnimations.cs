using System.Collections.Generic;
using UnityEngine;

// The end-of-level bonus, on the GameManager's object: each word left (on a Countdown level, each secondsPerWord
// seconds left) takes a plain letter off the grid for its score, as a power-up does; then "LevelFinishedAnimationFinished".
public class LevelFinishedAnimations : MonoBehaviour
{
	public float secondsPerWord = 5;
	public float delay = 0.3f;

	GameManager _game;
	GameStatistics _statistics;
	int _wordsLeft;

	void Awake()
	{
		_game = GetComponent<GameManager>();
		Messenger.AddListener<GameStatistics>("GameWon", OnGameWon);
	}

	void OnDestroy()
	{
		Messenger.RemoveListener<GameStatistics>("GameWon", OnGameWon);
	}

	void OnGameWon(GameStatistics statistics)
	{
		_statistics = statistics;
	}

	public void Animate()
	{
		_wordsLeft = _game.level.type == LevelType.Countdown ? (int)Mathf.Ceil(_statistics.remainingTime / secondsPerWord) : _statistics.remainingWords;
		Invoke("RemoveLetter", delay);
	}

	public void LettersRemoved()
	{
		Invoke("RemoveLetter", delay);
	}

	void RemoveLetter()
	{
		List<Letter> letters = _game.currentLettersSpawner.lettersInGame.FindAll(l => l.type == LetterType.DEFAULT && l.coverType == LetterCoverType.NONE);
		if (_wordsLeft > 0 && letters.Count > 0)
		{
			_wordsLeft--;
			if (_game.level.type != LevelType.Countdown)
			{
				_game.limitContainer.SetWordCount(_game.level.wordsLimit - _wordsLeft, _game.level.wordsLimit);
			}
			Messenger.Broadcast<Letter>("OnPowerUpRemovedLetter", letters[Random.Range(0, letters.Count)]);
		}
		else
		{
			Messenger.Broadcast("LevelFinishedAnimationFinished");
		}
	}
}
