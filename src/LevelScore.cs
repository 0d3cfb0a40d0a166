// One friend's score on one level.
public class LevelScore
{
	public int score;
	public string name;
	public string fbId;
}
