using UnityEngine;

// Reusable letter objects for the word and the best-word views.
public class LettersPool : MonoBehaviour
{
	public static LettersPool Instance;

	void Awake()
	{
		Instance = this;
	}

	public GameObject GetLetter()
	{
		return null;
	}

	public void AddLetter(GameObject letter)
	{
	}
}
