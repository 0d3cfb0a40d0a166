using System.Collections.Generic;
using UnityEngine;

// One letter grid: spawns, holds and removes its letters. Cell (row, column) lies at local (column centred, row + 0.5),
// row 0 at the bottom; letters fall to their cells while the grid is not held.
public class LettersSpawner : MonoBehaviour
{
	public int maxLetters;
	public int size;
	public List<Letter> lettersInGame = new List<Letter>();
	public List<Letter> rescueLettersInGame = new List<Letter>();
	public List<string> presetLetters = new List<string>();
	public Letter letterPrefab;
	// The bonus or blocker object a letter of that type carries (its bonusLetter); a covered letter's cover; the rescue items' looks.
	public BreakableLetterData[] typePrefabs;
	public Cover coverPrefab;
	public RescueSpriteButtonConfiguration[] rescueSprites;
	public float fallSpeed = 12;

	bool _hold = true;
	bool _initialSpawn = true;
	List<Letter>[] _columns;
	List<LetterType> _types = new List<LetterType>();
	List<LetterCoverType> _covers = new List<LetterCoverType>();

	void Awake()
	{
		size = LevelsManager.Instance.selectedLevel.gridSize;
		maxLetters = size * size;
		_columns = new List<Letter>[size];
		for (int i = 0; i < size; i++)
		{
			_columns[i] = new List<Letter>();
		}
	}

	void Update()
	{
		if (_hold)
		{
			return;
		}
		bool landed = true;
		float step = fallSpeed * Time.deltaTime;
		for (int column = 0; column < size; column++)
		{
			for (int row = 0; row < _columns[column].Count; row++)
			{
				Transform letter = _columns[column][row].transform;
				Vector3 cell = Cell(row, column);
				float y = letter.localPosition.y;
				landed = landed && y - cell.y <= step;
				letter.localPosition = y - cell.y > step ? new Vector3(cell.x, y - step, cell.z) : cell;
			}
		}
		if (landed && _initialSpawn && lettersInGame.Count > 0)
		{
			_initialSpawn = false;
			Messenger.Broadcast("InitialSpawnFinished");
		}
		// A rescue item resting on the grid's bottom row touches ground.
		foreach (Letter letter in rescueLettersInGame.ToArray())
		{
			if (_columns[letter.column][0] == letter && letter.transform.localPosition == Cell(0, letter.column))
			{
				Messenger.Broadcast<Letter>("RescueLetterTouchedGround", letter);
			}
		}
	}

	Vector3 Cell(int row, int column)
	{
		return new Vector3(column - (size - 1) / 2f, row + 0.5f, 0);
	}

	// Queued while the grid is held; covers default to none.
	public void SpawnLetters(List<LetterType> types, List<LetterCoverType> covers = null)
	{
		for (int i = 0; i < types.Count; i++)
		{
			_types.Add(types[i]);
			_covers.Add(covers != null ? covers[i] : LetterCoverType.NONE);
		}
		if (!_hold)
		{
			Spawn();
		}
	}

	// Fills the empty cells, lowest row first, left to right: the queued types first, plain letters for
	// the cells left over (letters taken by bonus letters or by words still leaving when the queue ran),
	// plain ones dropped when there are too many. An empty grid waits for its first spawn. A carried
	// rescue item may rest above a full column.
	void Spawn()
	{
		if (_types.Count == 0 && lettersInGame.Count == 0)
		{
			return;
		}
		int empty = 0, golden = 0;
		for (int column = 0; column < size; column++)
		{
			empty += Mathf.Max(0, size - _columns[column].Count);
		}
		while (_types.Count > empty)
		{
			int index = _types.LastIndexOf(LetterType.DEFAULT);
			index = index < 0 ? _types.Count - 1 : index;
			_types.RemoveAt(index);
			_covers.RemoveAt(index);
		}
		foreach (LetterType type in _types)
		{
			golden += type == LetterType.GOLDEN ? 1 : 0;
		}
		for (int row = 0, n = 0; row < size; row++)
		{
			for (int column = 0; column < size; column++)
			{
				if (_columns[column].Count == row)
				{
					LetterType type = n < _types.Count ? _types[n] : LetterType.DEFAULT;
					golden -= type == LetterType.GOLDEN ? 1 : 0;
					AddNewLetter(type, n < _covers.Count ? _covers[n] : LetterCoverType.NONE, row, column, empty - n, golden);
					n++;
				}
			}
		}
		_types.Clear();
		_covers.Clear();
	}

	Letter AddNewLetter(LetterType type, LetterCoverType cover, int row, int column, int cellsLeft, int golden)
	{
		Letter letter = Instantiate(letterPrefab);
		letter.name = "Letter";
		letter.transform.SetParent(transform, false);
		letter.transform.localPosition = Cell(row + size, column);
		letter.type = type;
		letter.coverType = cover;
		letter.column = column;
		letter.letter = DrawLetter(row, column, cellsLeft, type == LetterType.GOLDEN, golden);
		if (cover != LetterCoverType.NONE)
		{
			letter.cover = Instantiate(coverPrefab);
			letter.cover.name = "Cover";
			letter.cover.transform.SetParent(letter.transform, false);
		}
		foreach (BreakableLetterData data in typePrefabs)
		{
			if (data.type == type)
			{
				letter.bonusLetter = Instantiate(data.prefab);
				letter.bonusLetter.name = type.ToString();
				letter.bonusLetter.transform.SetParent(letter.transform, false);
				letter.breakable = letter.bonusLetter.GetComponent<BreakableLetter>();
			}
		}
		if (type == LetterType.RESCUE1 || type == LetterType.RESCUE2)
		{
			LevelData level = LevelsManager.Instance.selectedLevel;
			foreach (RescueSpriteButtonConfiguration look in rescueSprites)
			{
				if (look.type == (type == LetterType.RESCUE1 ? level.rescue1Sprite : level.rescue2Sprite))
				{
					letter.bonusLetter.GetComponent<SpriteRenderer>().sprite = look.sprite;
				}
			}
			rescueLettersInGame.Add(letter);
		}
		_columns[column].Add(letter);
		lettersInGame.Add(letter);
		return letter;
	}

	// A preset letter first (a golden letter takes the last, the one the game chose for it, and the others
	// leave those of the golden letters still to come); else by the cell's odds, vowels or consonants only
	// while the cells left are just enough to reach the minimum counts of the grid. Rows count from the
	// bottom of the lowest grid, as the level's difficulties do.
	string DrawLetter(int row, int column, int cellsLeft, bool isGolden, int goldenToCome)
	{
		if (presetLetters.Count > goldenToCome)
		{
			int index = isGolden ? presetLetters.Count - 1 - goldenToCome : 0;
			string preset = presetLetters[index];
			presetLetters.RemoveAt(index);
			return preset;
		}
		row += System.Array.IndexOf(GameManager.CurrentInstance.letterSpawners, this) * size;
		DifficultyManager difficulty = DifficultyManager.Instance;
		Dictionary<string, float> vowels = difficulty.VocalsFrequency(row, column, -1);
		Dictionary<string, float> consonants = difficulty.ConsonantsFrequency(row, column, -1);
		int numVowels = 0, numConsonants = 0;
		foreach (Letter letter in lettersInGame)
		{
			numVowels += vowels.ContainsKey(letter.letter) ? 1 : 0;
			numConsonants += consonants.ContainsKey(letter.letter) ? 1 : 0;
		}
		int missingVowels = Mathf.Max(0, difficulty.MinVocalsInScene(row, column, -1) - numVowels);
		int missingConsonants = Mathf.Max(0, difficulty.MinConsonantsInScene(row, column, -1) - numConsonants);
		Dictionary<string, float> odds = missingVowels + missingConsonants < cellsLeft ? difficulty.LettersFrequency(row, column, -1)
			: missingVowels > 0 ? vowels : consonants;
		float total = 0;
		foreach (float frequency in odds.Values)
		{
			total += frequency;
		}
		float pick = Random.Range(0f, total);
		string drawn = null;
		foreach (KeyValuePair<string, float> entry in odds)
		{
			if (entry.Value > 0 && (drawn == null || pick > 0))
			{
				drawn = entry.Key;
				pick -= entry.Value;
			}
		}
		return drawn;
	}

	// Places the letters in their cells at once, lowest row first; only the grid in play (not held) then
	// tells its first spawn.
	public void StaticSpawn(List<LetterType> types, List<LetterCoverType> covers)
	{
		for (int i = 0; i < types.Count; i++)
		{
			AddNewLetter(types[i], covers[i], i / size, i % size, maxLetters - i, 0).transform.localPosition = Cell(i / size, i % size);
		}
		_initialSpawn = !_hold;
	}

	public bool ContainsLetter(Letter letter)
	{
		return lettersInGame.Contains(letter);
	}

	// Held, the letters stay where they are and spawns wait; released, the waiting spawns run.
	public void SetHold(bool hold)
	{
		_hold = hold;
		if (!hold)
		{
			Spawn();
		}
	}

	// The letters above move down a cell; a selected letter leaves the word first.
	public void RemoveLetter(Letter letter)
	{
		if (!lettersInGame.Remove(letter))
		{
			return;
		}
		_columns[letter.column].Remove(letter);
		rescueLettersInGame.Remove(letter);
		if (letter.selected)
		{
			letter.Select();
		}
		Messenger.Broadcast<Letter>("LetterRemoved", letter);
		Destroy(letter.gameObject);
	}

	// A rescue item leaves the grid for the next one: the letters above move down a cell.
	public void RemoveRescueLetter(Letter letter)
	{
		lettersInGame.Remove(letter);
		rescueLettersInGame.Remove(letter);
		_columns[letter.column].Remove(letter);
	}

	// A rescue item from the grid above joins its column here, falling from where it is.
	public void AddLetter(Letter letter)
	{
		letter.transform.SetParent(transform, true);
		_columns[letter.column].Add(letter);
		lettersInGame.Add(letter);
		rescueLettersInGame.Add(letter);
	}

	public int RemainingRescueLetters()
	{
		return rescueLettersInGame.Count;
	}

	// Play moves here from that grid: its rescue items still on it come along.
	public void SetPreviousSpawner(LettersSpawner spawner)
	{
		foreach (Letter letter in spawner.rescueLettersInGame.ToArray())
		{
			spawner.RemoveRescueLetter(letter);
			AddLetter(letter);
		}
	}
}
