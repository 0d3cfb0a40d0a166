// One item of a rescue level: its type, the words needed before it appears, and its look.
public class RescueItem
{
	public LetterType type;
	public int numWordsNeeded;
	public RescueSprite spriteAssociated;

	/// <summary>
	/// As GoldenLetterConfig: one word fewer with a chance equal to the level's difficulty factor.
	/// </summary>
	public int NumWordsNeededForLevel(int level)
	{
		int num = numWordsNeeded;
		float factor = DifficultyManager.Instance.GetDifficultyFactor(level);
		if (factor > 0.0f && UnityEngine.Random.Range(0.0f, 1.0f) <= factor)
		{
			num = num - 1;
		}
		return num;
	}
}
