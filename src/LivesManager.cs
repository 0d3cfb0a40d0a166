using System;
using UnityEngine;

// The player's lives, saved per player: one comes back every secondsPerLife (UnbiasedTime clock) until maxLives.
public class LivesManager : Singleton<LivesManager>
{
	public static int maxLives = 5;

	public int livesAvailable;

	const int defaultMaxLives = 5;
	const int moreMaxLives = 8;
	const int secondsPerLife = 1800;

	protected LivesManager()
	{
	}

	void Awake()
	{
		Load();
	}

	void Update()
	{
		Load();
	}

	public void AddLive()
	{
		Load();
		Save(livesAvailable + 1);
	}

	public bool SpendLive()
	{
		Load();
		if (livesAvailable <= 0)
		{
			return false;
		}
		Save(livesAvailable - 1);
		return true;
	}

	public void Refill()
	{
		Load();
		Save(maxLives);
	}

	// More lives: the maximum goes up for good, and lives are filled to it.
	public void MoreLives()
	{
		Load();
		maxLives = moreMaxLives;
		MultiUserPlayerPrefs.SetInt("MaxLives", maxLives);
		Save(maxLives);
	}

	// Reads the player's lives and adds the ones the time since the last came back has brought ("LivesAdded").
	void Load()
	{
		maxLives = MultiUserPlayerPrefs.GetInt("MaxLives", defaultMaxLives);
		livesAvailable = MultiUserPlayerPrefs.GetInt("Lives", maxLives);
		if (livesAvailable < maxLives)
		{
			DateTime since = Since();
			int earned = Mathf.Min((int)((UnbiasedTime.Instance.Now() - since).TotalSeconds / secondsPerLife), maxLives - livesAvailable);
			if (earned > 0)
			{
				MultiUserPlayerPrefs.SetString("LivesSaveTimestamp", since.AddSeconds(earned * secondsPerLife).Ticks.ToString());
				Save(livesAvailable + earned);
				Messenger.Broadcast<int>("LivesAdded", earned);
			}
		}
	}

	// A life going missing from full starts the clock; the reminder follows the time lives are full again.
	void Save(int lives)
	{
		if (livesAvailable >= maxLives && lives < maxLives)
		{
			MultiUserPlayerPrefs.SetString("LivesSaveTimestamp", UnbiasedTime.Instance.Now().Ticks.ToString());
		}
		livesAvailable = lives;
		MultiUserPlayerPrefs.SetInt("Lives", lives);
		bool full = lives >= maxLives;
		Singleton<LocalNotificationsManager>.Instance.UpdateLivesNotification(full, full ? UnbiasedTime.Instance.Now() : Since().AddSeconds((maxLives - lives) * secondsPerLife));
	}

	DateTime Since()
	{
		return new DateTime(long.Parse(MultiUserPlayerPrefs.GetString("LivesSaveTimestamp")));
	}
}
