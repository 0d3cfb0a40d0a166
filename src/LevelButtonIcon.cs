using UnityEngine;

// A level button's icon sprites for one level type.
[System.Serializable]
public class LevelButtonIcon
{
	public LevelType type;
	public Sprite defaultSprite;
	public Sprite wonSprite;
	public Sprite hardLevelSprite;
}
