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
		Dictionary<string, bool> loaded = new Dictionary<string, bool>();
		StringReader reader = new StringReader(asset.text);
		for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
		{
			line = line.Trim();
			if (line.Length > 0)
			{
				loaded[line] = true;
			}
		}
		Resources.UnloadAsset(asset);
		words = loaded;
		Messenger.Broadcast("WordsLoaded");
	}

	public void Reset()
	{
		letters.Clear();
		_orderedLetters.Clear();
	}

	// The word's letters in order: grid letters (Letter) and extra letters (ExtraLetter).
	List<Object> _orderedLetters = new List<Object>();

	// A valid word goes out in "WordSubmitted" (grid letters, all letters in order, counted as a word)
	// and the word empties (its list before, so the letters leaving the grid meanwhile find it empty);
	// its letters end unselected, so those that stay on the grid (blockers, covered letters) take the
	// next tap; an invalid one stays.
	public bool SubmitWord()
	{
		bool valid = IsValid(Word());
		if (valid)
		{
			List<Letter> submitted = new List<Letter>(letters);
			List<Object> ordered = new List<Object>(_orderedLetters);
			Reset();
			Messenger.Broadcast<List<Letter>, List<Object>, bool>("WordSubmitted", submitted, ordered, true);
			foreach (Letter letter in submitted)
			{
				if (letter.selected)
				{
					letter.Select();
				}
			}
			wordContainer.Clear(true);
			UpdateWord();
			foreach (Object letter in ordered)
			{
				if (letter is ExtraLetter)
				{
					Destroy(((ExtraLetter)letter).gameObject);
				}
			}
		}
		return valid;
	}

	public void LetterSelected(Object letter)
	{
		if (letter is Letter)
		{
			letters.Add((Letter)letter);
		}
		_orderedLetters.Add(letter);
		wordContainer.AddLetter(letter);
		UpdateWord();
	}

	// A letter not in the word is left alone; an extra letter's copy goes away.
	public void LetterUnselected(Object letter)
	{
		int index = _orderedLetters.IndexOf(letter);
		if (index < 0)
		{
			return;
		}
		_orderedLetters.RemoveAt(index);
		letters.Remove(letter as Letter);
		if (letter is ExtraLetter)
		{
			Destroy(((ExtraLetter)letter).gameObject);
		}
		wordContainer.RemoveLetter(index, false);
		UpdateWord();
	}

	public void RemoveLetter()
	{
		if (_orderedLetters.Count > 0)
		{
			Unselect(_orderedLetters[_orderedLetters.Count - 1]);
		}
	}

	public void RemoveAllLetters()
	{
		for (int i = _orderedLetters.Count - 1; i >= 0; i--)
		{
			Unselect(_orderedLetters[i]);
		}
	}

	// A grid letter is unselected by its own Select, so it shows as unselected too.
	void Unselect(Object letter)
	{
		if (letter is Letter)
		{
			((Letter)letter).Select();
		}
		else
		{
			LetterUnselected(letter);
		}
	}

	// Letters and words compare without case.
	public bool IsValid(string word)
	{
		return words != null && words.ContainsKey(word.ToLower());
	}

	string Word()
	{
		string word = string.Empty;
		foreach (Object letter in _orderedLetters)
		{
			word += letter is Letter ? ((Letter)letter).letter : ((ExtraLetter)letter).letter;
		}
		return word.ToUpper();
	}

	void UpdateWord()
	{
		wordContainer.word = Word();
		wordContainer.isValid = IsValid(wordContainer.word);
	}
}
