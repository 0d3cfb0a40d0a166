using System.Collections.Generic;
using UnityEngine;

// The shuffle power-up: the word empties and the grid's letters change places; each tile keeps its type.
public class Shuffle : MonoBehaviour
{
	public void ShuffleSpawner(LettersSpawner spawner)
	{
		Singleton<WordsManager>.Instance.RemoveAllLetters();
		List<Letter> letters = spawner.lettersInGame.FindAll(l => !l.waitingToBeRemoved);
		List<string> values = letters.ConvertAll(l => l.letter);
		values.Shuffle();
		for (int i = 0; i < letters.Count; i++)
		{
			letters[i].letter = values[i];
		}
	}
}
