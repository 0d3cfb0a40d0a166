using System.Collections.Generic;
using UnityEngine;

// One letter grid: spawns, holds and removes its letters.
public class LettersSpawner : MonoBehaviour
{
	public int maxLetters;
	public int size;
	public List<Letter> lettersInGame = new List<Letter>();
	public List<Letter> rescueLettersInGame = new List<Letter>();
	public List<string> presetLetters = new List<string>();

	public void SpawnLetters(List<LetterType> types, List<LetterCoverType> covers = null)
	{
	}

	public void StaticSpawn(List<LetterType> types, List<LetterCoverType> covers)
	{
	}

	public bool ContainsLetter(Letter letter)
	{
		return false;
	}

	public void SetHold(bool hold)
	{
	}

	public void RemoveLetter(Letter letter)
	{
	}

	public void RemoveRescueLetter(Letter letter)
	{
	}

	public void AddLetter(Letter letter)
	{
	}

	public int RemainingRescueLetters()
	{
		return 0;
	}

	public void SetPreviousSpawner(LettersSpawner spawner)
	{
	}
}
