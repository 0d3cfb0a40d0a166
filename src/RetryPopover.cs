// The popup after a lost level: its number and score; retry plays it again for a life (the no-lives popup when none is
// left); its exit button leads to GameManager.OnExit.
public class RetryPopover : Popover
{
	public TMPro.TextMeshPro levelNumber;
	public TMPro.TextMeshPro score;
	public NoLivesPopover noLivesPopover;

	public void Show(LevelData level, GameStatistics statistics)
	{
		levelNumber.text = level.number.ToString();
		score.text = statistics.score.ToString();
		Show();
	}

	public void OnClickRetry()
	{
		if (Singleton<LivesManager>.Instance.SpendLive())
		{
			LoadingManager.Instance.LoadLevel("Game", transform.parent.gameObject);
		}
		else
		{
			Hide();
			noLivesPopover.Show("Retry", () =>
			{
				if (Singleton<LivesManager>.Instance.SpendLive())
				{
					LoadingManager.Instance.LoadLevel("Game", transform.parent.gameObject);
				}
			});
		}
	}
}
