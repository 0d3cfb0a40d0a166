using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Keeps a letter trie of dictionary words with per-node availability for the current letter pool,
/// plus a linear-scan word finder.
/// </summary>
public class DictionaryManager : Singleton<DictionaryManager>
{
	private DictionaryNode rootNode;

	private List<char> availableLetters;

	private char _initial;

	private List<char> _wordFound;

	private int minWordLength;

	protected DictionaryManager()
	{
		// FindWordRecursive accepts only words of at least this many letters.
		minWordLength = 3;
		rootNode = new DictionaryNode();
	}

	public void Init()
	{
		Messenger.AddListener("WordsLoaded", OnWordsLoaded);
	}

	public override void OnDestroy()
	{
		Messenger.RemoveListener("WordsLoaded", OnWordsLoaded);
		base.OnDestroy();
	}

	private void OnWordsLoaded()
	{
		StartCoroutine(LoadDictionary());
	}

	/// <summary>
	/// Builds the trie from upper-cased WordsManager keys. It yields every 5000 words to spread the
	/// work across frames.
	/// </summary>
	private IEnumerator LoadDictionary()
	{
		int count = 0;
		Dictionary<string, bool> words = Singleton<WordsManager>.Instance.words;
		foreach (string key in words.Keys)
		{
			char[] characters = key.ToUpper().ToCharArray();
			AddWord(characters, 0, rootNode);
			count++;
			if (count % 5000 == 0)
			{
				yield return null;
			}
			characters = null;
		}
		words = null;
		System.GC.Collect();
	}

	/// <summary>
	/// Adds one node per character and marks the last one as a word. The characters array must be
	/// non-empty.
	/// </summary>
	private int AddWord(char[] characters, int characterToAddIndex, DictionaryNode node)
	{
		int result = 0;
		char key = characters[characterToAddIndex];
		DictionaryNode value = null;
		node.hangingWords.TryGetValue(key, out value);
		if (value == null)
		{
			value = new DictionaryNode();
			value.letter = key;
			node.hangingWords.Add(key, value);
		}
		if (characterToAddIndex == characters.Length - 1)
		{
			value.isWord = true;
			result = 1;
		}
		else
		{
			result = AddWord(characters, characterToAddIndex + 1, value);
		}
		value = null;
		return result;
	}

	public void FindWord(char initial, char[] charactersAvailable)
	{
		StartCoroutine(FindWordCoroutine(initial, charactersAvailable));
	}

	/// <summary>
	/// Returns the first key longer than 3 characters that starts with the initial
	/// (case-insensitive) and whose distinct letters are all in charactersAvailable. Letter counts
	/// are not compared. The subset check uses upper-cased word letters, so charactersAvailable
	/// must be upper case to match.
	/// </summary>
	private IEnumerator FindWordCoroutine(char initial, char[] charactersAvailable)
	{
		char[] result = null;
		Dictionary<string, bool> words = Singleton<WordsManager>.Instance.words;
		int count2 = 0;
		foreach (string key in words.Keys)
		{
			char[] characters = key.ToUpper().ToCharArray();
			if (key.Length > 3 && key.ToLower().StartsWith(initial.ToString().ToLower()))
			{
				HashSet<char> set = new HashSet<char>(characters);
				if (set.IsSubsetOf(charactersAvailable))
				{
					result = characters;
					break;
				}
			}
			count2++;
			// Yields every 20000 keys. The broadcast carries null when nothing matched.
			if (count2 % 20000 == 0)
			{
				yield return null;
			}
		}
		Messenger.Broadcast("FindWordFinished", result);
	}

	// The first available word of exactly that many letters, or an empty list.
	public List<char> FindWord(int length)
	{
		return FindWordRecursive(new List<char>(), rootNode, length, length);
	}

	public List<char> FindWordDeprecated(char initial)
	{
		List<char> list = new List<char>();
		DictionaryNode value = null;
		rootNode.hangingWords.TryGetValue(initial, out value);
		if (value != null)
		{
			List<char> partialResult = new List<char>
			{
				initial
			};
			list = FindWordRecursive(partialResult, value, minWordLength, int.MaxValue);
		}
		return list;
	}

	/// <summary>
	/// Depth-first search over available nodes. It returns the first word of minLength to maxLength
	/// letters that WordsManager accepts, or an empty list.
	/// </summary>
	private List<char> FindWordRecursive(List<char> partialResult, DictionaryNode node, int minLength, int maxLength)
	{
		List<char> list = new List<char>();
		foreach (DictionaryNode value in node.hangingWords.Values)
		{
			if (value.available)
			{
				string word = new string(partialResult.ToArray()) + value.letter;
				if (value.isWord && partialResult.Count + 1 >= minLength && partialResult.Count + 1 <= maxLength && Singleton<WordsManager>.Instance.IsValid(word))
				{
					list.AddRange(partialResult);
					list.Add(value.letter);
					break;
				}
				if (partialResult.Count + 1 >= maxLength)
				{
					continue;
				}
				List<char> list2 = new List<char>(partialResult);
				list2.Add(value.letter);
				list = FindWordRecursive(list2, value, minLength, maxLength);
				if (list.Count > 0)
				{
					break;
				}
			}
		}
		return list;
	}

	/// <summary>
	/// All three pool edits rerun the full update from the root. AddLetters and RemoveLetters need
	/// SetLetters to have run first. RemoveLetters drops one occurrence per listed letter.
	/// </summary>
	public void SetLetters(List<char> letters)
	{
		availableLetters = new List<char>(letters);
		List<char> letters2 = new List<char>(availableLetters);
		UpdateDictionary(letters2, rootNode);
	}

	public void AddLetters(List<char> letters)
	{
		availableLetters.AddRange(letters);
		List<char> letters2 = new List<char>(availableLetters);
		UpdateDictionary(letters2, rootNode);
	}

	public void RemoveLetters(List<char> letters)
	{
		foreach (char letter in letters)
		{
			availableLetters.Remove(letter);
		}
		List<char> letters2 = new List<char>(availableLetters);
		UpdateDictionary(letters2, rootNode);
	}

	/// <summary>
	/// Each level recurses with one copy of the matched letter removed, so every trie step uses up
	/// a tile. With pool A,B the path A→A becomes unavailable.
	/// </summary>
	private int UpdateDictionary(List<char> letters, DictionaryNode node)
	{
		int num = 0;
		foreach (char key in node.hangingWords.Keys)
		{
			DictionaryNode dictionaryNode = node.hangingWords[key];
			if (letters.Contains(key))
			{
				dictionaryNode.available = true;
				List<char> list = new List<char>(letters);
				list.Remove(key);
				num += UpdateDictionary(list, dictionaryNode);
				if (dictionaryNode.isWord)
				{
					num++;
				}
				continue;
			}
			dictionaryNode.available = false;
			num -= dictionaryNode.availableWords;
		}
		node.availableWords = num;
		return num;
	}
}
