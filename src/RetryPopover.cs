// The popup offering to play a level again.
public class RetryPopover : Popover
{
	public void Show(LevelData level, GameStatistics statistics)
	{
	}
}
