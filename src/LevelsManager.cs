using System.Collections.Generic;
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

	public void SaveLevel(LevelData level)
	{
	}

	public void SaveLevelEvent(LevelData level)
	{
	}

	public void RemoveLevelEventAt(LevelData level, int checkpoint)
	{
	}

	public int GetNumStars()
	{
		return 0;
	}
}
