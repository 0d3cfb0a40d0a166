/*
 * Loads per-language, per-difficulty letter settings from the "difficulties" config and serves
 * them for a board cell. The constructor builds a DifficultyData for each non-zero level key of
 * each language. Level key 0 of the current language holds letter scores, which are written into
 * Letter.letterScores instead. GetData resolves the language and the difficulty, then returns one
 * field of the matching DifficultyData. GetDifficultyFactor maps a level's failure count onto 0 to
 * 1.
 */
using Facebook.MiniJSON;
using System;
using System.Collections.Generic;
using UnityEngine;

public class DifficultyData
{
	public string language;

	public int level;

	public Dictionary<string, float> lettersFrequency;

	public Dictionary<string, float> vocalsFrequency;

	public Dictionary<string, float> consonantsFrequency;

	public Dictionary<string, float> blockingLettersFrequency;

	public int minVocalsInScene;

	public int minConsonantsInScene;

	public static DifficultyData PopulateFromDictionary(string language, int level, Dictionary<string, object> values)
	{
		DifficultyData difficultyData = new DifficultyData();
		difficultyData.language = language;
		difficultyData.level = level;
		// Each of these keys must be present and hold a JSON object, or the lookup or the cast in
		// CreateFrequenciesDictionary throws.
		difficultyData.lettersFrequency = CreateFrequenciesDictionary(values["lettersFrequency"]);
		difficultyData.vocalsFrequency = CreateFrequenciesDictionary(values["vocalsFrequency"]);
		difficultyData.blockingLettersFrequency = CreateFrequenciesDictionary(values["blockingLettersFrequency"]);
		difficultyData.minVocalsInScene = Convert.ToInt32(values["numVocals"]);
		difficultyData.minConsonantsInScene = Convert.ToInt32(values["numConsonants"]);
		// Derives consonant weights from lettersFrequency: it removes a, e, i, o and u, which must
		// all be present, and spreads their total evenly over the remaining letters. For example,
		// a=10, e=10, i=o=u=0, b=5 and c=5 give a total of 20, so b and c become 15 each.
		difficultyData.consonantsFrequency = new Dictionary<string, float>(difficultyData.lettersFrequency);
		float vowelsTotal = difficultyData.consonantsFrequency["a"] + difficultyData.consonantsFrequency["e"] + difficultyData.consonantsFrequency["i"] + difficultyData.consonantsFrequency["o"] + difficultyData.consonantsFrequency["u"];
		difficultyData.consonantsFrequency.Remove("a");
		difficultyData.consonantsFrequency.Remove("e");
		difficultyData.consonantsFrequency.Remove("i");
		difficultyData.consonantsFrequency.Remove("o");
		difficultyData.consonantsFrequency.Remove("u");
		float vowelShare = vowelsTotal / difficultyData.consonantsFrequency.Count;
		List<string> consonants = new List<string>(difficultyData.consonantsFrequency.Keys);
		foreach (string consonant in consonants)
		{
			difficultyData.consonantsFrequency[consonant] += vowelShare;
		}
		return difficultyData;
	}

	private static Dictionary<string, float> CreateFrequenciesDictionary(object raw)
	{
		Dictionary<string, float> frequencies = new Dictionary<string, float>();
		Dictionary<string, object> values = raw as Dictionary<string, object>;
		foreach (string key in values.Keys)
		{
			frequencies.Add(key, Convert.ToSingle(values[key]));
		}
		return frequencies;
	}
}
public class DifficultyManager : Singleton<DifficultyManager>
{
	/// <summary>
	/// Selects which DifficultyData field GetData returns.
	/// </summary>
	private enum DataParameterType
	{
		MIN_VOCALS_IN_SCENE,
		LETTERS_FREQUENCY,
		VOCALS_FREQUENCY,
		CONSONANTS_FREQUENCY,
		MIN_CONSONANTS_IN_SCENE,
		BLOCKING_LETTERS_FREQUENCY
	}

	public LevelData level;

	private Dictionary<string, Dictionary<int, DifficultyData>> difficulties;

	protected DifficultyManager()
	{
		difficulties = new Dictionary<string, Dictionary<int, DifficultyData>>();
		string config = Singleton<ConfigFilesManager>.Instance.GetConfig("difficulties");
		Dictionary<string, object> languages = Json.Deserialize(config) as Dictionary<string, object>;
		foreach (string language in languages.Keys)
		{
			Dictionary<int, DifficultyData> levels = new Dictionary<int, DifficultyData>();
			Dictionary<string, object> levelsData = languages[language] as Dictionary<string, object>;
			foreach (string levelKey in levelsData.Keys)
			{
				Dictionary<string, object> levelData = levelsData[levelKey] as Dictionary<string, object>;
				// Level 0 holds letter scores. Other languages' score tables are skipped, so
				// scores come only from the current language.
				if (int.Parse(levelKey) == 0)
				{
					if (Singleton<LocalizationManager>.Instance.language != language)
					{
						continue;
					}
					Letter.letterScores = new Dictionary<string, int>();
					foreach (KeyValuePair<string, object> letterScore in levelData)
					{
						Letter.letterScores[letterScore.Key.ToLower()] = Convert.ToInt32(letterScore.Value);
					}
					// Scores are keyed by lower-case letter, and a space scores 0.
					Letter.letterScores[" "] = 0;
				}
				else
				{
					DifficultyData difficultyData = DifficultyData.PopulateFromDictionary(language, int.Parse(levelKey), levelData);
					levels[int.Parse(levelKey)] = difficultyData;
				}
			}
			difficulties[language] = levels;
		}
	}

	public void Init()
	{
	}

	public float GetDifficultyFactor(int levelNumber)
	{
		int timesFailed = Singleton<AnalyticsManager>.Instance.TimesFailedLevel(levelNumber);
		int minDifficulty = Singleton<GameConfigManager>.Instance.MinDifficultyForLevel(levelNumber);
		int maxDifficulty = Singleton<GameConfigManager>.Instance.MaxDifficultyForLevel(levelNumber);
		// Failures are clamped into [min, max] and normalised. With min 2 and max 6, four failures
		// give 0.5, and zero failures give 0. When min equals max, the factor is 0.
		timesFailed = Mathf.Clamp(timesFailed, minDifficulty, maxDifficulty);
		return maxDifficulty == minDifficulty ? 0f : Mathf.Clamp01(((float)timesFailed - minDifficulty) / ((float)maxDifficulty - minDifficulty));
	}

	public Dictionary<string, float> LettersFrequency(int row = 0, int column = 0, int difficulty = -1)
	{
		return GetData(DataParameterType.LETTERS_FREQUENCY, row, column, difficulty) as Dictionary<string, float>;
	}

	public Dictionary<string, float> BlockingLettersFrequency(int row, int column, int difficulty)
	{
		return GetData(DataParameterType.BLOCKING_LETTERS_FREQUENCY, row, column, difficulty) as Dictionary<string, float>;
	}

	public Dictionary<string, float> VocalsFrequency(int row = 0, int column = 0, int difficulty = -1)
	{
		return GetData(DataParameterType.VOCALS_FREQUENCY, row, column, difficulty) as Dictionary<string, float>;
	}

	public Dictionary<string, float> ConsonantsFrequency(int row = 0, int column = 0, int difficulty = -1)
	{
		return GetData(DataParameterType.CONSONANTS_FREQUENCY, row, column, difficulty) as Dictionary<string, float>;
	}

	/// <summary>
	/// The result is unboxed, so a null from GetData, when the resolved difficulty has no entry,
	/// throws here.
	/// </summary>
	public int MinVocalsInScene(int row, int column, int difficulty)
	{
		return (int)GetData(DataParameterType.MIN_VOCALS_IN_SCENE, row, column, difficulty);
	}

	public int MinConsonantsInScene(int row, int column, int difficulty)
	{
		return (int)GetData(DataParameterType.MIN_CONSONANTS_IN_SCENE, row, column, difficulty);
	}

	private object GetData(DataParameterType type, int row, int column, int difficulty)
	{
		object data = null;
		string language = Singleton<LocalizationManager>.Instance.language;
		if (!difficulties.ContainsKey(language))
		{
			// Falls back to the EN settings when the current language has no entry.
			language = "EN";
		}
		difficulties.TryGetValue(language, out Dictionary<int, DifficultyData> levels);
		if (levels != null)
		{
			// The level field must be set, because it is read even when an explicit difficulty
			// overrides its result.
			int difficultyForCell = level.GetDifficultyForCell(row, column);
			if (difficulty != -1)
			{
				difficultyForCell = difficulty;
			}
			// Clamps to between 1 and the largest loaded key. A difficulty inside that range with
			// no entry, such as 2 when only 1 and 3 exist, leaves the result null.
			difficultyForCell = Mathf.Clamp(difficultyForCell, 1, MaxDifficulty(new List<int>(levels.Keys)));
			levels.TryGetValue(difficultyForCell, out DifficultyData difficultyData);
			if (difficultyData != null)
			{
				switch (type)
				{
				case DataParameterType.LETTERS_FREQUENCY:
					data = difficultyData.lettersFrequency;
					break;
				case DataParameterType.VOCALS_FREQUENCY:
					data = difficultyData.vocalsFrequency;
					break;
				case DataParameterType.CONSONANTS_FREQUENCY:
					data = difficultyData.consonantsFrequency;
					break;
				case DataParameterType.MIN_VOCALS_IN_SCENE:
					data = difficultyData.minVocalsInScene;
					break;
				case DataParameterType.MIN_CONSONANTS_IN_SCENE:
					data = difficultyData.minConsonantsInScene;
					break;
				case DataParameterType.BLOCKING_LETTERS_FREQUENCY:
					data = difficultyData.blockingLettersFrequency;
					break;
				}
			}
		}
		return data;
	}

	private int MaxDifficulty(List<int> difficulties)
	{
		int max = 0;
		foreach (int difficulty in difficulties)
		{
			max = Mathf.Max(max, difficulty);
		}
		return max;
	}
}
