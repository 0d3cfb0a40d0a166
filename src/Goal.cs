using UnityEngine;

// The goal panel's sprite for one level type.
[System.Serializable]
public class Goal
{
	public LevelType type;
	public GameObject sprite;
}
