using UnityEngine;

// The player's lives.
public class LivesManager : Singleton<LivesManager>
{
	public static int maxLives;

	public int livesAvailable;

	protected LivesManager()
	{
	}

	public void AddLive()
	{
	}

	public bool SpendLive()
	{
		return false;
	}

	public void Refill()
	{
	}

	public void MoreLives()
	{
	}
}
