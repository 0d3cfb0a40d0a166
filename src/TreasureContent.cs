// One thing a treasure gives, and how much of it.
public class TreasureContent
{
	public TreasureType type;
	public int amount;
}
