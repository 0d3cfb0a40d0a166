using System.Collections.Generic;
using UnityEngine;

// The player ranks by level range.
public class UserProfileRanks : MonoBehaviour
{
	public static UserProfileRanks Instance;

	public List<UserProfileRank> ranks = new List<UserProfileRank>();

	void Awake()
	{
		Instance = this;
	}

	public UserProfileRank Current()
	{
		return null;
	}

	public bool IsFirstLevel(int levelNumber)
	{
		return false;
	}
}
