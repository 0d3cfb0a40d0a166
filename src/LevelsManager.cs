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

	// The current event's levels ("levelsConfigEvent", "levelsConfigEvent2" or "levelsConfigEvent3" by its type), read again when the event changes.
	public List<LevelData> levelsEvent
	{
		get
		{
			string id = Singleton<FacebookManager>.Instance.getCurrentEvent;
			if (_levelsEvent == null || _levelsEventId != id)
			{
				_levelsEventId = id;
				_levelsEvent = new List<LevelData>();
				int type = Singleton<FacebookManager>.Instance.CurrentEventType();
				StringReader reader = new StringReader(Singleton<ConfigFilesManager>.Instance.GetConfig("levelsConfigEvent" + (type > 1 ? type.ToString() : "")));
				for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
				{
					if (line.Trim().Length > 0)
					{
						LevelData level = LevelData.Deserialize(line.Trim());
						level.isEvent = true;
						level.UpdateWithLocalDataEvent();
						_levelsEvent.Add(level);
					}
				}
			}
			return _levelsEvent;
		}
	}

	public void SaveLevelEvent(LevelData level)
	{
		level.SaveLocallyEvent();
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
