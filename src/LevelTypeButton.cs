/*
 * Cycles a level type icon through the configured entries on each click. It also reports or sets
 * the chosen type. SetType selects the first configuration whose type matches, and leaves
 * everything unchanged when none does.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class LevelTypeButtonConfiguration
{
	public LevelType type;
	public Sprite sprite;
}

public class LevelTypeButton : MonoBehaviour
{
	public Image icon;
	public LevelTypeButtonConfiguration[] configurations;

	/// <summary>
	/// -1 marks that no type has been chosen yet; Start tests for it.
	/// </summary>
	private int _currentIndex = -1;

	void Start ()
	{
		// A type already set (SetType by the editor, whose Start may run first) stays.
		if (_currentIndex < 0)
		{
			Next();
		}
		GetComponent<Button>().onClick.AddListener(Next);
	}

	private void Next()
	{
		if (configurations != null && configurations.Length > 0)
		{
			_currentIndex++;
			if (_currentIndex >= configurations.Length)
			{
				_currentIndex = 0;
			}
			icon.sprite = configurations[_currentIndex].sprite;
		}
	}

	public LevelType GetLevelType()
	{
		// Score is returned while nothing is chosen, for example while the index is still -1 or
		// configurations is null.
		LevelType type = LevelType.Score;
		if (configurations != null && _currentIndex >= 0 && _currentIndex < configurations.Length)
		{
			type = configurations[_currentIndex].type;
		}
		return type;
	}

	public void SetType(LevelType type)
	{
		int index = 0;
		foreach (LevelTypeButtonConfiguration configuration in configurations)
		{
			if (configuration.type == type)
			{
				icon.sprite = configuration.sprite;
				_currentIndex = index;
				break;
			}
			index++;
		}
	}
}
