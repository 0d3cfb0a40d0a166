using System.Collections.Generic;
using UnityEngine;

// The in-game hint button: opens the hints popover (the hints tutorial the first time); a length chosen puts a grid word of it into the word.
public class WordSuggestionButton : MonoBehaviour
{
	public HintsPopover hintsPopover;
	public TutorialManager tutorialManager;

	string _pool;

	void Start()
	{
		GetComponent<DefaultButton>().EvtOnPressUp += OnPressUp;
	}

	void OnDestroy()
	{
		GetComponent<DefaultButton>().EvtOnPressUp -= OnPressUp;
	}

	void OnPressUp(DefaultButton button)
	{
		hintsPopover.Show(this);
		if (!MultiUserPlayerPrefs.HasKey("HintsTutorialShown"))
		{
			MultiUserPlayerPrefs.SetInt("HintsTutorialShown", 1);
			tutorialManager.ShowHintsTutorial();
		}
	}

	public bool IsWordAvailable(int length)
	{
		return FindWord(length).Count > 0;
	}

	// The word empties first so that every grid letter can take part.
	public void WordSelected(int length)
	{
		List<char> word = FindWord(length);
		if (word.Count == 0)
		{
			return;
		}
		Singleton<WordsManager>.Instance.RemoveAllLetters();
		List<Letter> letters = GridLetters();
		foreach (char c in word)
		{
			Letter letter = letters.Find(l => char.ToUpper(l.letter[0]) == c);
			letters.Remove(letter);
			letter.Select();
		}
		hintsPopover.Hide();
	}

	List<Letter> GridLetters()
	{
		return GameManager.CurrentInstance.currentLettersSpawner.lettersInGame.FindAll(l => !l.waitingToBeRemoved && l.letter.Length == 1);
	}

	// The dictionary's letter pool is set again only when the grid's letters changed (the popover asks every second).
	List<char> FindWord(int length)
	{
		List<char> pool = GridLetters().ConvertAll(l => char.ToUpper(l.letter[0]));
		string letters = new string(pool.ToArray());
		if (letters != _pool)
		{
			_pool = letters;
			Singleton<DictionaryManager>.Instance.SetLetters(pool);
		}
		return Singleton<DictionaryManager>.Instance.FindWord(length);
	}
}
