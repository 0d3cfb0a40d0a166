// Kinds of level; the numbers are bound to the level data.
public enum LevelType
{
	Score, Countdown, Breaker, Ink, Ice, Rescue, Bottle, Collectibles, GoldenLetters
}
