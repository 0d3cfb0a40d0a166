using System.Collections.Generic;
using System.IO;
using UnityEngine;

// The levels of the map and of the current event, with the player's progress.
public class LevelsManager : Singleton<LevelsManager>
{
	public LevelData selectedLevel;
	public int currentUserLevel;
	public List<LevelData> levels = new List<LevelData>();
	public bool eventComplete;

	List<LevelData> _levelsEvent;
	string _levelsEventId;

	protected LevelsManager()
	{
	}

	// One LevelData line a level ("levelsConfig"), with the player's saved stars and best score; currentUserLevel is the first level not won.
	void Awake()
	{
		levels.AddRange(ReadLevels("levelsConfig"));
		foreach (LevelData level in levels)
		{
			level.UpdateWithLocalData();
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

	// The current event's levels ("levelsConfigEvent", "levelsConfigEvent2" or "levelsConfigEvent3" by its type), read again when the event changes
	// or a level of it is saved.
	public List<LevelData> levelsEvent
	{
		get
		{
			string id = Singleton<FacebookManager>.Instance.getCurrentEvent;
			if (_levelsEvent == null || _levelsEventId != id)
			{
				_levelsEventId = id;
				int type = Singleton<FacebookManager>.Instance.CurrentEventType();
				_levelsEvent = ReadLevels("levelsConfigEvent" + (type > 1 ? type.ToString() : ""));
				foreach (LevelData level in _levelsEvent)
				{
					level.isEvent = true;
					level.UpdateWithLocalDataEvent();
				}
			}
			return _levelsEvent;
		}
	}

	// One LevelData.Deserialize line a level; blank lines are skipped.
	static List<LevelData> ReadLevels(string configName)
	{
		List<LevelData> levelsRead = new List<LevelData>();
		StringReader reader = new StringReader(Singleton<ConfigFilesManager>.Instance.GetConfig(configName));
		for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
		{
			if (line.Trim().Length > 0)
			{
				levelsRead.Add(LevelData.Deserialize(line.Trim()));
			}
		}
		return levelsRead;
	}

	// A play saves its own copy of the level: the event's levels are read again, with the progress saved.
	public void SaveLevelEvent(LevelData level)
	{
		level.SaveLocallyEvent();
		_levelsEvent = null;
	}

	// Back to a checkpoint: the event levels from number checkpoint up to the given level are no longer won.
	public void RemoveLevelEventAt(LevelData level, int checkpoint)
	{
		foreach (LevelData eventLevel in levelsEvent)
		{
			if (eventLevel.number >= checkpoint && eventLevel.number <= level.number)
			{
				eventLevel.stars = 0;
				eventLevel.maxScore = 0;
				SaveLevelEvent(eventLevel);
			}
		}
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
