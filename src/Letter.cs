using System.Collections.Generic;
using UnityEngine;

// A letter on the grid, or its copy in the word; selecting it adds it to the word or takes it out.
public class Letter : LetterBase
{
	public static Dictionary<string, int> letterScores;

	public LetterType type;
	public int score;
	public int column;
	public LetterCoverType coverType;
	public Cover cover;
	public BreakableLetter breakable;
	public GameObject bonusLetter;
	public bool waitingToBeRemoved;
	public bool selected;
	public TMPro.TextMeshPro scoreText;
	public GameObject background;

	string _letter;

	// Shown upper case; the score comes from letterScores (lower-case keys).
	public string letter
	{
		get { return _letter; }
		set
		{
			_letter = value;
			string key = value.ToLower();
			score = letterScores != null && letterScores.ContainsKey(key) ? letterScores[key] : 0;
			text.text = value.ToUpper();
			scoreText.text = score.ToString();
		}
	}

	public void Select()
	{
		selected = !selected;
		if (bonusLetter != null && bonusLetter.GetComponent<BonusLetter>() != null)
		{
			bonusLetter.GetComponent<BonusLetter>().Select(selected, this);
		}
		if (selected)
		{
			Singleton<WordsManager>.Instance.LetterSelected(this);
		}
		else
		{
			Singleton<WordsManager>.Instance.LetterUnselected(this);
		}
	}

	public void SetScale(float scale)
	{
		transform.localScale = new Vector3(scale, scale, 1);
	}

	public void Show()
	{
		gameObject.SetActive(true);
		GetComponent<Animator>().Play("Show", -1, 0f);
	}

	// The "Hide" clip ends with HideFinished, which sends "LetterFinishedHiding".
	public void Hide()
	{
		GetComponent<Animator>().Play("Hide", -1, 0f);
	}
}
