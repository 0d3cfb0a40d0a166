// The power-ups; the names are part of gift links.
public enum PowerUpType
{
	PINCER, SHUFFLE, EXTRA_LETTERS
}
