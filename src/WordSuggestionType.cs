// Where a word suggestion is sent; numbers come from the game config.
public enum WordSuggestionType
{
	FACEBOOK_PAGE
}
