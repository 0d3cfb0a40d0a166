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

	// The rank of the level the player is on (the first not won); the first rank before any.
	public UserProfileRank Current()
	{
		UserProfileRank current = ranks[0];
		foreach (UserProfileRank rank in ranks)
		{
			if (rank.minLevel <= Singleton<LevelsManager>.Instance.currentUserLevel + 1)
			{
				current = rank;
			}
		}
		return current;
	}

	public bool IsFirstLevel(int levelNumber)
	{
		return ranks.Exists(rank => rank.minLevel == levelNumber);
	}
}
