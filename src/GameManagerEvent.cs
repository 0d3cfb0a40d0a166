/*
 * Handles the end of an event level. On a win it saves a better score and its stars through the
 * event save path, shows the finished popup and gives back one life below the cap. When the limit
 * is reached without a win, it shows the failure popover, broadcasts the statistics and moves
 * event progress back.
 */
using UnityEngine;

public class GameManagerEvent : GameManager
{
    protected override void OnLevelFinishedAnimationFinished()
    {
        statistics.score = scoreContainer.score;

        int score = ScoreManager.Instance.GameScore(statistics);
        
		// A maxScore of zero or less means no score has been recorded for this level yet, so this
		// flag is set for the map.
		if(level.maxScore <= 0)
		{
			MultiUserPlayerPrefs.SetInt("AnimateMapProgressionEvent", 1);
		}
		
        // Only a strictly higher score replaces the record, so equal scores leave the level and
        // its stars unchanged.
        if(level.maxScore < score)
        {
            level.maxScore = score;
            level.stars = ScoreManager.Instance.NumStars(level, score);
            LevelsManager.Instance.SaveLevelEvent(level);
        }
        
        levelFinishedPopOut.gameObject.SetActive(true);
        levelFinishedPopOut.Show(level, statistics);

        if(LivesManager.Instance.livesAvailable < LivesManager.maxLives)
        {
            LivesManager.Instance.AddLive();
        }
    }

    protected override void OnLimitReached()
    {
        if(!this.gameWon)
        {
            limitContainer.StopTimer();

            levelFailedPopover.Show();

            statistics.score = scoreContainer.score;
            // The value is clamped at zero, so using more words than the limit never reports a
            // negative count.
            statistics.remainingWords = Mathf.Max(level.wordsLimit - wordCount, 0);
            statistics.completionPercentage = GetCompletionPercentage();

            Messenger.Broadcast<GameStatistics>("GameFailed", statistics);
            // Failing level 7 removes the event at 6 and sets currentUserLevel to 5. Failing level
            // 3 removes it at 0 and sets currentUserLevel to 0.
            if(level.number > 4)
            {
                LevelsManager.Instance.RemoveLevelEventAt(level, 6);
                LevelsManager.Instance.currentUserLevel = 5;
            }
            else
            {
                LevelsManager.Instance.RemoveLevelEventAt(level, 0);
                LevelsManager.Instance.currentUserLevel = 0;
            }
        }
    }
}
