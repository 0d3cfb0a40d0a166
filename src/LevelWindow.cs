// The chosen level's details popup on the map.
public class LevelWindow : Popover
{
	public void Show(LevelData level)
	{
	}
}
