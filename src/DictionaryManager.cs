/*
 * Holds all loaded words in a letter trie and marks which words can be spelled from the current
 * letters. When WordsManager broadcasts WordsLoaded, the trie is built in batches across frames.
 * SetLetters, AddLetters and RemoveLetters change the letter pool and then recompute availability
 * and word counts for the whole trie. The search methods read those available flags.
 */
using System.Collections;
using System.Collections.Generic;

public class DictionaryManager : Singleton<DictionaryManager>
{
	private DictionaryNode rootNode;

	private List<char> availableLetters;

	private char _initial;

	private List<char> _wordFound;

	private int minWordLength;

	protected DictionaryManager()
	{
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

	private IEnumerator LoadDictionary()
	{
		int count = 0;
		// Keys are upper-cased before insertion, so trie lookups and letter pools must use upper
		// case.
		Dictionary<string, bool> words = Singleton<WordsManager>.Instance.words;
		foreach (string key in words.Keys)
		{
			char[] characters = key.ToUpper().ToCharArray();
			AddWord(characters, 0, rootNode);
			count++;
			// Yields every 5000 words, spreading the build over several frames.
			if (count % 5000 == 0)
			{
				yield return null;
			}
			characters = null;
		}
		words = null;
		System.GC.Collect();
	}

	private int AddWord(char[] characters, int characterToAddIndex, DictionaryNode node)
	{
		int result = 0;
		char character = characters[characterToAddIndex];
		DictionaryNode child = null;
		node.children.TryGetValue(character, out child);
		if (child == null)
		{
			child = new DictionaryNode();
			child.letter = character;
			node.children.Add(character, child);
		}
		if (characterToAddIndex == characters.Length - 1)
		{
			child.isWord = true;
			result = 1;
		}
		else
		{
			result = AddWord(characters, characterToAddIndex + 1, child);
		}
		child = null;
		return result;
	}

	public void FindWord(char initial, char[] charactersAvailable)
	{
		StartCoroutine(FindWordCoroutine(initial, charactersAvailable));
	}

	private IEnumerator FindWordCoroutine(char initial, char[] charactersAvailable)
	{
		char[] result = null;
		Dictionary<string, bool> words = Singleton<WordsManager>.Instance.words;
		int count = 0;
		foreach (string key in words.Keys)
		{
			char[] characters = key.ToUpper().ToCharArray();
			// Only words longer than three letters qualify, and the initial is compared without
			// regard to case.
			if (key.Length > 3 && key.ToLower().StartsWith(initial.ToString().ToLower()))
			{
				HashSet<char> set = new HashSet<char>(characters);
				// The check compares distinct letters, so a repeated letter needs only one copy in
				// charactersAvailable. Candidates are upper case, so charactersAvailable must be
				// upper case to match.
				if (set.IsSubsetOf(charactersAvailable))
				{
					result = characters;
					break;
				}
			}
			count++;
			if (count % 20000 == 0)
			{
				yield return null;
			}
		}
		// Broadcasts null when no word qualifies.
		Messenger.Broadcast("FindWordFinished", result);
	}

	// The first available word of exactly that many letters, or an empty list.
	public List<char> FindWord(int length)
	{
		return FindWordRecursive(new List<char>(), rootNode, length, length);
	}

	public List<char> FindWordDeprecated(char initial)
	{
		List<char> word = new List<char>();
		DictionaryNode initialNode = null;
		rootNode.children.TryGetValue(initial, out initialNode);
		if (initialNode != null)
		{
			List<char> partialResult = new List<char>
			{
				initial
			};
			word = FindWordRecursive(partialResult, initialNode, minWordLength, int.MaxValue);
		}
		return word;
	}

	/// <summary>
	/// Depth-first search over available nodes. It returns the first word of minLength to maxLength
	/// letters that WordsManager accepts, or an empty list.
	/// </summary>
	private List<char> FindWordRecursive(List<char> partialResult, DictionaryNode node, int minLength, int maxLength)
	{
		List<char> word = new List<char>();
		foreach (DictionaryNode child in node.children.Values)
		{
			if (child.available)
			{
				string candidate = new string(partialResult.ToArray()) + child.letter;
				if (child.isWord && partialResult.Count + 1 >= minLength && partialResult.Count + 1 <= maxLength && Singleton<WordsManager>.Instance.IsValid(candidate))
				{
					word.AddRange(partialResult);
					word.Add(child.letter);
					break;
				}
				// Stops descending at maxLength; with FindWord(4), a node at depth 4 is tested as
				// a word but not explored further.
				if (partialResult.Count + 1 >= maxLength)
				{
					continue;
				}
				List<char> childPartialResult = new List<char>(partialResult);
				childPartialResult.Add(child.letter);
				word = FindWordRecursive(childPartialResult, child, minLength, maxLength);
				if (word.Count > 0)
				{
					break;
				}
			}
		}
		return word;
	}

	public void SetLetters(List<char> letters)
	{
		// The pool is copied, so later changes to the caller's list do not affect it.
		availableLetters = new List<char>(letters);
		List<char> lettersLeft = new List<char>(availableLetters);
		UpdateDictionary(lettersLeft, rootNode);
	}

	public void AddLetters(List<char> letters)
	{
		// Requires SetLetters first, because availableLetters starts unset.
		availableLetters.AddRange(letters);
		List<char> lettersLeft = new List<char>(availableLetters);
		UpdateDictionary(lettersLeft, rootNode);
	}

	public void RemoveLetters(List<char> letters)
	{
		foreach (char letter in letters)
		{
			// Removes one occurrence per letter, and ignores letters that are not in the pool.
			availableLetters.Remove(letter);
		}
		List<char> lettersLeft = new List<char>(availableLetters);
		UpdateDictionary(lettersLeft, rootNode);
	}

	private int UpdateDictionary(List<char> letters, DictionaryNode node)
	{
		int availableWords = 0;
		foreach (char key in node.children.Keys)
		{
			DictionaryNode child = node.children[key];
			if (letters.Contains(key))
			{
				child.available = true;
				// Each branch consumes one copy of its letter. With pool C,A,T, the path C-A-T is
				// available, but C-A-A is not, because only one A is left.
				List<char> lettersLeft = new List<char>(letters);
				lettersLeft.Remove(key);
				availableWords += UpdateDictionary(lettersLeft, child);
				if (child.isWord)
				{
					availableWords++;
				}
				continue;
			}
			// Setting available to false also clears every descendant and zeroes their counts.
			child.available = false;
			availableWords -= child.availableWords;
		}
		node.availableWords = availableWords;
		return availableWords;
	}
}
