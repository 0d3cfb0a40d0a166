/*
 * Cycles a rescue sprite icon through the configured entries on each click. It also reports or
 * sets the chosen rescue sprite. It works the same way as the level type button, with
 * SetRescueSprite selecting the first matching configuration.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class RescueSpriteButtonConfiguration
{
	public RescueSprite type;
	public Sprite sprite;
}

public class RescueSpriteButton : MonoBehaviour
{
	public Image icon;
	public RescueSpriteButtonConfiguration[] configurations;

	private int _currentIndex = -1;

	void Start ()
	{
		// A sprite already set (SetRescueSprite on a new rescue item) stays.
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

	public RescueSprite GetRescueSprite()
	{
		// SPRITE1 is returned while no entry is chosen or configurations is null.
		RescueSprite rescueSprite = RescueSprite.SPRITE1;
		if (configurations != null && _currentIndex >= 0 && _currentIndex < configurations.Length)
		{
			rescueSprite = configurations[_currentIndex].type;
		}
		return rescueSprite;
	}

	public void SetRescueSprite(RescueSprite rescueSprite)
	{
		int index = 0;
		// No match leaves the icon and index unchanged, so an unset button keeps index -1 until
		// Start advances it.
		foreach (RescueSpriteButtonConfiguration configuration in configurations)
		{
			if (configuration.type == rescueSprite)
			{
				icon.sprite = configuration.sprite;
				_currentIndex = index;
				break;
			}
			index++;
		}
	}
}
