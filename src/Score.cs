// A word's score: the letters' score plus the bonus on top.
public class Score
{
	public int wordScore;
	public int bonus;

	public int Total()
	{
		return wordScore + bonus;
	}
}
