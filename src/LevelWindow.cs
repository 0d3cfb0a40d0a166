// The chosen level's details popup on the map: its number, goal and stars; its Play and Close buttons call MapUIManager.
public class LevelWindow : Popover
{
	public TMPro.TextMeshPro levelNumber;
	public TMPro.TextMeshPro description;
	public Stars stars;

	public void Show(LevelData level)
	{
		levelNumber.text = level.number.ToString();
		description.text = level.GetDescription();
		stars.EnableStars(level.stars);
		Show();
	}
}
