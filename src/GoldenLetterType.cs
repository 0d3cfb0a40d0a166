// Which letters a golden letter may be; numbers come from the level data.
public enum GoldenLetterType
{
	VOWEL, CONSONANT, ANY
}
