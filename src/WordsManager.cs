using System.Collections.Generic;
using UnityEngine;

// The word list and the word being built.
public class WordsManager : Singleton<WordsManager>
{
	public Dictionary<string, bool> words;
	public List<Letter> letters = new List<Letter>();
	public WordContainer wordContainer;

	protected WordsManager()
	{
	}

	public void Init()
	{
	}

	public void Reset()
	{
	}

	public bool IsInitialized()
	{
		return false;
	}

	public bool SubmitWord()
	{
		return false;
	}

	public void LetterSelected(ExtraLetter letter)
	{
	}

	public void LetterUnselected(ExtraLetter letter)
	{
	}

	public void RemoveLetter()
	{
	}

	public void RemoveAllLetters()
	{
	}

	public bool IsValid(string word)
	{
		return false;
	}
}
