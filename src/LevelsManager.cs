using System.Collections.Generic;
using System.IO;
using UnityEngine;

// The levels of the map and of the current event, with the player's progress.
public class LevelsManager : Singleton<LevelsManager>
{
	public LevelData selectedLevel;
	public int currentUserLevel;
	public List<LevelData> levels = new List<LevelData>();
	public List<LevelData> levelsEvent = new List<LevelData>();
	public bool eventComplete;

	protected LevelsManager()
	{
	}

	// One LevelData line a level ("levelsConfig"), with the player's saved stars and best score; currentUserLevel is the first level not won.
	void Awake()
	{
		StringReader reader = new StringReader(Singleton<ConfigFilesManager>.Instance.GetConfig("levelsConfig"));
		for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
		{
			if (line.Trim().Length > 0)
			{
				LevelData level = LevelData.Deserialize(line.Trim());
				level.UpdateWithLocalData();
				levels.Add(level);
			}
		}
		while (currentUserLevel < levels.Count && levels[currentUserLevel].maxScore > 0)
		{
			currentUserLevel++;
		}
	}

	public void SaveLevel(LevelData level)
	{
		level.SaveLocally();
		StartCoroutine(Singleton<FacebookManager>.Instance.SaveUserScore(level));
	}

	public void SaveLevelEvent(LevelData level)
	{
	}

	public void RemoveLevelEventAt(LevelData level, int checkpoint)
	{
	}

	public int GetNumStars()
	{
		int stars = 0;
		foreach (LevelData level in levels)
		{
			stars += level.stars;
		}
		return stars;
	}
}
