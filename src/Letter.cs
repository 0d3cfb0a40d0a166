using System.Collections.Generic;
using UnityEngine;

// A letter on the grid.
public class Letter : LetterBase
{
	public static Dictionary<string, int> letterScores;

	public LetterType type;
	public string letter;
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

	public void Select()
	{
	}

	public void SetScale(float scale)
	{
	}

	public void Show()
	{
	}

	public void Hide()
	{
	}
}
