using UnityEngine;

// The shuffle power-up: rearranges a grid's letters.
public class Shuffle : MonoBehaviour
{
	public void ShuffleSpawner(LettersSpawner spawner)
	{
	}
}
