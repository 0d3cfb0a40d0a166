/*
 * Serializable data for one rank: its level range, name and image.
 */
using UnityEngine;

[System.Serializable]
public class UserProfileRank
{
	public int minLevel;
	public int maxLevel;
	public string rankName;
	public Sprite image;
}
