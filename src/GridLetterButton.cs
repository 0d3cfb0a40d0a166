/*
 * Lets one grid cell, placed by row and column, cycle its letter and cover sprites on click. Each
 * click advances the letter or the cover, depending on the controller's editingLetters flag.
 * GetSpecialLetter and GetCoverData turn the current indices into data objects. SetLetter and
 * SetCover move the indices to match given data.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class GridLetterButtonConfiguration
{
	public LetterType type;
	public Sprite sprite;
}

[System.Serializable]
public class GridLetterButtonCoverConfiguration
{
	public LetterCoverType type;
	public Sprite sprite;
}

public class GridLetterButton : MonoBehaviour
{
	public int row;
	public int column;
	public GridEditorController controller;
	public Image icon;
	public Image coverIcon;
	public GridLetterButtonConfiguration[] letterConfigurations;
	public GridLetterButtonCoverConfiguration[] coverConfigurations;

	/// <summary>
	/// -1 means nothing is chosen yet, so the first NextLetter call lands on index 0.
	/// </summary>
	private int _currentLetterIndex = -1;
	private int _currentCoverIndex = -1;

	void Start ()
	{
		// Both indices go from -1 to 0 here, so the first configuration of each is shown.
		NextLetter();
		NextCover();

		GetComponent<Button>().onClick.AddListener(Next);
	}

	private void Next()
	{
		if (controller.editingLetters)
		{
			NextLetter();
		}
		else
		{
			NextCover();
		}
	}
	
	private void NextLetter()
	{
		if (letterConfigurations != null && letterConfigurations.Length > 0)
		{
			_currentLetterIndex++;
			// Wraps around: with three configurations, index 2 becomes 3 and is reset to 0.
			if (_currentLetterIndex >= letterConfigurations.Length)
			{
				_currentLetterIndex = 0;
			}
			icon.sprite = letterConfigurations[_currentLetterIndex].sprite;
		}
	}
	
	private void NextCover()
	{
		if (coverConfigurations != null && coverConfigurations.Length > 0)
		{
			_currentCoverIndex++;
			if (_currentCoverIndex >= coverConfigurations.Length)
			{
				_currentCoverIndex = 0;
			}
			coverIcon.sprite = coverConfigurations[_currentCoverIndex].sprite;
		}
	}
	
	public SpecialLetter GetSpecialLetter()
	{
		SpecialLetter letter = new SpecialLetter();
		letter.row = row;
		letter.column = column;
		// If this check fails, the type stays at whatever new SpecialLetter() gave it.
		if (letterConfigurations != null && letterConfigurations.Length > 0 && _currentLetterIndex < letterConfigurations.Length)
		{
			letter.type = letterConfigurations[_currentLetterIndex].type;
		}
		return letter;
	}
	
	public CoverData GetCoverData()
	{
		CoverData cover = new CoverData();
		cover.row = row;
		cover.column = column;
		if (coverConfigurations != null && coverConfigurations.Length > 0 && _currentCoverIndex < coverConfigurations.Length)
		{
			cover.type = coverConfigurations[_currentCoverIndex].type;
		}
		return cover;
	}
	
	public void SetLetter(SpecialLetter letter)
	{
		int index = 0;
		// Takes the first configuration whose type matches. If none matches, the sprite and the
		// index stay unchanged.
		foreach (GridLetterButtonConfiguration configuration in letterConfigurations)
		{
			if (configuration.type == letter.type)
			{
				icon.sprite = configuration.sprite;
				_currentLetterIndex = index;
				break;
			}
			index++;
		}
	}
	
	public void SetCover(CoverData cover)
	{
		int index = 0;
		// Same search as SetLetter, over the cover configurations. No match leaves the cover as it
		// is.
		foreach (GridLetterButtonCoverConfiguration configuration in coverConfigurations)
		{
			if (configuration.type == cover.type)
			{
				coverIcon.sprite = configuration.sprite;
				_currentCoverIndex = index;
				break;
			}
			index++;
		}
	}
}
