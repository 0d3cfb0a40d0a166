/*
 * Fills the editor's controls with one level at start. The level number comes from PlayerPrefs. A
 * serialized string stored under a key built from that number is preferred over the level from
 * LevelsManager. LoadLevelInfo copies the fields into the widgets, and copies the rescue settings
 * only for Rescue and Bottle levels.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class LevelEditorController : MonoBehaviour
{
	public Text levelText;
	public LevelTypeButton typeButton;
	public InputField movesInputField;
	public InputField gridsInputField;
	public InputField star1ScoreInputField;
	public InputField star2ScoreInputField;
	public InputField star3ScoreInputField;
	public Toggle toggle4x4;
	public Toggle toggle5x5;
	public Toggle toggle6x6;
	public RescueSpriteButton firstRescueSpriteButton;
	public RescueSpriteButton secondRescueSpriteButton;
	public RescueItemsController rescueItemsController;

	private int _currentLevel;

	void Start ()
	{
		// Falls back to level 0 when no number was stored.
		_currentLevel = PlayerPrefs.GetInt("LevelEditorCurrentLevel", 0);
		LoadLevelInfo();
	}

	private void LoadLevelInfo()
	{
		LevelData level = GetCurrentLevelData();
		typeButton.SetType(level.type);
		movesInputField.text = level.wordsLimit.ToString();
		gridsInputField.text = level.numGrids.ToString();
		star1ScoreInputField.text = level.scoreGoal.ToString();
		star2ScoreInputField.text = level.scoreSecondStar.ToString();
		star3ScoreInputField.text = level.scoreThirdStar.ToString();
		// Any size other than 4 or 5, such as 7, selects the 6x6 toggle.
		switch (level.gridSize)
		{
			case 4:
				toggle4x4.isOn = true;
				break;
			case 5:
				toggle5x5.isOn = true;
				break;
			default:
				toggle6x6.isOn = true;
				break;
		}
		if (level.type == LevelType.Rescue || level.type == LevelType.Bottle)
		{
			firstRescueSpriteButton.SetRescueSprite(level.rescue1Sprite);
			secondRescueSpriteButton.SetRescueSprite(level.rescue2Sprite);
			rescueItemsController.SetConfig(level.rescueConfig);
		}
	}

	private LevelData GetCurrentLevelData()
	{
		LevelData data = null;
		// Level 3 reads the key LevelEditorSavedLevel3. GetString returns an empty string when the
		// key is absent, so that level falls back to the built-in data.
		string loadedData = PlayerPrefs.GetString("LevelEditorSavedLevel" + _currentLevel);
		if (String.IsNullOrEmpty(loadedData))
		{
			data = LevelsManager.Instance.levels[_currentLevel];
		}
		else
		{
			data = LevelData.Deserialize(loadedData);
		}
		return data;
	}
}
