using Facebook.MiniJSON;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Letter odds and minimum vowel and consonant counts for one language at one difficulty level.
/// </summary>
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

	/// <summary>
	/// Requires the keys lettersFrequency, vocalsFrequency, blockingLettersFrequency, numVocals and
	/// numConsonants. A missing key throws KeyNotFoundException.
	/// </summary>
	public static DifficultyData PopulateFromDictionary(string language, int level, Dictionary<string, object> difficultyData)
	{
		DifficultyData difficultyData2 = new DifficultyData();
		difficultyData2.language = language;
		difficultyData2.level = level;
		difficultyData2.lettersFrequency = CreateFrequenciesDictionary(difficultyData["lettersFrequency"]);
		difficultyData2.vocalsFrequency = CreateFrequenciesDictionary(difficultyData["vocalsFrequency"]);
		difficultyData2.blockingLettersFrequency = CreateFrequenciesDictionary(difficultyData["blockingLettersFrequency"]);
		difficultyData2.minVocalsInScene = Convert.ToInt32(difficultyData["numVocals"]);
		difficultyData2.minConsonantsInScene = Convert.ToInt32(difficultyData["numConsonants"]);
		// Consonant odds start from the letter odds. The five lowercase vowels are removed and
		// their total is shared evenly among the rest. E.g. vowels summing 0.4 over 20 consonants
		// add 0.02 each. All five vowel keys must exist.
		difficultyData2.consonantsFrequency = new Dictionary<string, float>(difficultyData2.lettersFrequency);
		float num = difficultyData2.consonantsFrequency["a"] + difficultyData2.consonantsFrequency["e"] + difficultyData2.consonantsFrequency["i"] + difficultyData2.consonantsFrequency["o"] + difficultyData2.consonantsFrequency["u"];
		difficultyData2.consonantsFrequency.Remove("a");
		difficultyData2.consonantsFrequency.Remove("e");
		difficultyData2.consonantsFrequency.Remove("i");
		difficultyData2.consonantsFrequency.Remove("o");
		difficultyData2.consonantsFrequency.Remove("u");
		float num2 = num / (float)difficultyData2.consonantsFrequency.Count;
		List<string> list = new List<string>(difficultyData2.consonantsFrequency.Keys);
		foreach (string item in list)
		{
			difficultyData2.consonantsFrequency[item] += num2;
		}
		return difficultyData2;
	}

	/// <summary>
	/// The raw value must be a JSON object. Each value is converted to float.
	/// </summary>
	private static Dictionary<string, float> CreateFrequenciesDictionary(object raw)
	{
		Dictionary<string, float> dictionary = new Dictionary<string, float>();
		Dictionary<string, object> dictionary2 = raw as Dictionary<string, object>;
		foreach (string key in dictionary2.Keys)
		{
			dictionary.Add(key, Convert.ToSingle(dictionary2[key]));
		}
		return dictionary;
	}
}
public class DifficultyManager : Singleton<DifficultyManager>
{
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

	/// <summary>
	/// The config maps language to level key to data, and every level key must parse as an integer.
	/// Key "0" holds letter scores, read only for the current language. Scores are stored under
	/// lowercase keys, with a space scoring 0, and they replace any earlier table. Other keys
	/// become difficulty levels.
	/// </summary>
	protected DifficultyManager()
	{
		difficulties = new Dictionary<string, Dictionary<int, DifficultyData>>();
		string config = Singleton<ConfigFilesManager>.Instance.GetConfig("difficulties");
		Dictionary<string, object> dictionary = Json.Deserialize(config) as Dictionary<string, object>;
		foreach (string key2 in dictionary.Keys)
		{
			Dictionary<int, DifficultyData> dictionary2 = new Dictionary<int, DifficultyData>();
			Dictionary<string, object> dictionary3 = dictionary[key2] as Dictionary<string, object>;
			foreach (string key3 in dictionary3.Keys)
			{
				Dictionary<string, object> dictionary4 = dictionary3[key3] as Dictionary<string, object>;
				if (int.Parse(key3) == 0)
				{
					if (!(Singleton<LocalizationManager>.Instance.language == key2))
					{
						continue;
					}
					Letter.letterScores = new Dictionary<string, int>();
					foreach (KeyValuePair<string, object> item in dictionary4)
					{
						Letter.letterScores[item.Key.ToLower()] = Convert.ToInt32(item.Value);
					}
					Letter.letterScores[" "] = 0;
				}
				else
				{
					DifficultyData value = DifficultyData.PopulateFromDictionary(key2, int.Parse(key3), dictionary4);
					dictionary2[int.Parse(key3)] = value;
				}
			}
			difficulties[key2] = dictionary2;
		}
	}

	public void Init()
	{
	}

	/// <summary>
	/// Scales failures to 0..1 between the level's configured min and max. E.g. min 2, max 6,
	/// failed 4 gives 0.5, and failures below min give 0.
	/// </summary>
	public float GetDifficultyFactor(int levelNumber)
	{
		int num = Singleton<AnalyticsManager>.Instance.TimesFailedLevel(levelNumber);
		int num2 = Singleton<GameConfigManager>.Instance.MinDifficultyForLevel(levelNumber);
		int num3 = Singleton<GameConfigManager>.Instance.MaxDifficultyForLevel(levelNumber);
		num = Mathf.Clamp(num, num2, num3);
		return num3 == num2 ? 0f : Mathf.Clamp01(((float)num - (float)num2) / ((float)num3 - (float)num2));
	}

	public Dictionary<string, float> LettersFrequency(int row = 0, int column = 0, int difficulty = -1)
	{
		// These return the stored dictionary itself, so a caller's edits change later lookups.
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

	public int MinVocalsInScene(int row, int column, int difficulty)
	{
		// GetData returns null when no data is found, and unboxing null to int throws.
		return (int)GetData(DataParameterType.MIN_VOCALS_IN_SCENE, row, column, difficulty);
	}

	public int MinConsonantsInScene(int row, int column, int difficulty)
	{
		return (int)GetData(DataParameterType.MIN_CONSONANTS_IN_SCENE, row, column, difficulty);
	}

	/// <summary>
	/// An unconfigured language falls back to "EN". Difficulty -1 means use the level's per-cell
	/// value. The result is clamped to 1..highest configured level, e.g. cell 9 with levels 1–5
	/// uses 5. A level missing from that range yields null.
	/// </summary>
	private object GetData(DataParameterType type, int row, int column, int difficulty)
	{
		object data = null;
		string text = Singleton<LocalizationManager>.Instance.language;
		if (!difficulties.ContainsKey(text))
		{
			text = "EN";
		}
		difficulties.TryGetValue(text, out Dictionary<int, DifficultyData> value);
		if (value != null)
		{
			int difficultyForCell = level.GetDifficultyForCell(row, column);
			if (difficulty != -1)
			{
				difficultyForCell = difficulty;
			}
			difficultyForCell = Mathf.Clamp(difficultyForCell, 1, MaxDifficulty(new List<int>(value.Keys)));
			value.TryGetValue(difficultyForCell, out DifficultyData value2);
			if (value2 != null)
			{
				switch (type)
				{
				case DataParameterType.LETTERS_FREQUENCY:
					data = value2.lettersFrequency;
					break;
				case DataParameterType.VOCALS_FREQUENCY:
					data = value2.vocalsFrequency;
					break;
				case DataParameterType.CONSONANTS_FREQUENCY:
					data = value2.consonantsFrequency;
					break;
				case DataParameterType.MIN_VOCALS_IN_SCENE:
					data = value2.minVocalsInScene;
					break;
				case DataParameterType.MIN_CONSONANTS_IN_SCENE:
					data = value2.minConsonantsInScene;
					break;
				case DataParameterType.BLOCKING_LETTERS_FREQUENCY:
					data = value2.blockingLettersFrequency;
					break;
				}
			}
		}
		return data;
	}

	private int MaxDifficulty(List<int> difficulties)
	{
		int num = 0;
		foreach (int item in difficulties)
		{
			num = Mathf.Max(num, item);
		}
		return num;
	}
}
