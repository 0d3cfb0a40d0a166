// Cover over a board letter; numbers come from the level data.
public enum LetterCoverType
{
	NONE, COVER
}
