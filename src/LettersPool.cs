/*
 * Holds inactive letter objects as a stack. GetLetter reuses the most recently returned one and
 * instantiates from letterPrefab only when the stack is empty.
 */
using System.Collections.Generic;
using UnityEngine;

// Reusable letter objects for the word and the best-word views.
public class LettersPool : MonoBehaviour
{
	public static LettersPool Instance;

	public GameObject letterPrefab;

	List<GameObject> _letters = new List<GameObject>();

	void Awake()
	{
		Instance = this;
	}

	public GameObject GetLetter()
	{
		GameObject letter;
		if (_letters.Count > 0)
		{
			letter = _letters[_letters.Count - 1];
			_letters.RemoveAt(_letters.Count - 1);
		}
		else
		{
			letter = Instantiate(letterPrefab);
			// Keeps the prefab's name rather than the "(Clone)" suffix Instantiate adds.
			letter.name = letterPrefab.name;
		}
		letter.SetActive(true);
		return letter;
	}

	public void AddLetter(GameObject letter)
	{
		letter.SetActive(false);
		letter.transform.parent = transform;
		_letters.Add(letter);
	}
}
