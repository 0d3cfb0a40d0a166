// One item of a rescue level: its type, the words needed before it appears, and its look.
public class RescueItem
{
	public LetterType type;
	public int numWordsNeeded;
	public RescueSprite spriteAssociated;

	// GoldenLetterConfig's rule: one word fewer with a chance equal to the level's difficulty factor.
	public int NumWordsNeededForLevel(int level)
	{
		GoldenLetterConfig rule = new GoldenLetterConfig();
		rule.numWordsNeeded = numWordsNeeded;
		return rule.NumWordsNeededForLevel(level);
	}
}
