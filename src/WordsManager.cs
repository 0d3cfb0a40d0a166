using System.Collections;
using System.Collections.Generic;
using System.IO;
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
		StartCoroutine(LoadWords());
	}

	public bool IsInitialized()
	{
		return words != null;
	}

	// The word list of the player's language, one word a line; "WordsLoaded" comes a frame later, after the callers' listeners.
	IEnumerator LoadWords()
	{
		yield return null;
		TextAsset asset = Resources.Load("rawDictionary" + Singleton<LocalizationManager>.Instance.language) as TextAsset;
		Dictionary<string, bool> list = new Dictionary<string, bool>();
		StringReader reader = new StringReader(asset.text);
		for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
		{
			line = line.Trim();
			if (line.Length > 0)
			{
				list[line] = true;
			}
		}
		Resources.UnloadAsset(asset);
		words = list;
		Messenger.Broadcast("WordsLoaded");
	}

	public void Reset()
	{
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
