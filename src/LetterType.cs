// Kinds of board letter; the numbers are bound to the level data and saved best words.
public enum LetterType
{
	DEFAULT, RESCUE1, RESCUE2, GOLDEN, INK, DOUBLE_INK, ICE, ICE_BROKEN, COCONUT, DOUBLEROCK, GLASS, DOUBLE, TRIPLE, DOUBLEWORD, VERTICAL, BOMB, CROSS, LIFE_PRESERVER, ANCHOR
}
