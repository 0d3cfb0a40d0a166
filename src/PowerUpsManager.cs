using UnityEngine;

// The player's power-ups and extra letters: a stock per power-up and per letter (any case), saved per player.
public class PowerUpsManager : Singleton<PowerUpsManager>
{
	// The power-up each chest type unlocks: UNLOCK_POWERUP_1, _2 and _3.
	static readonly PowerUpType[] unlockedByChest = { PowerUpType.PINCER, PowerUpType.EXTRA_LETTERS, PowerUpType.SHUFFLE };

	protected PowerUpsManager()
	{
	}

	public int ExtraLetterAvailable(string letter)
	{
		return MultiUserPlayerPrefs.GetInt("ExtraLetter" + letter.ToUpper(), 0);
	}

	// Stock never goes below zero.
	public void AddExtraLetter(string letter, int amount, string source, string id)
	{
		MultiUserPlayerPrefs.SetInt("ExtraLetter" + letter.ToUpper(), Mathf.Max(0, ExtraLetterAvailable(letter) + amount));
		Messenger.Broadcast<PowerUpType, int, string>("PowerUpsAdded", PowerUpType.EXTRA_LETTERS, amount, source + "-" + id);
	}

	public void AddPowerUps(PowerUpType type, int amount, string source, string id)
	{
		MultiUserPlayerPrefs.SetInt("PowerUps" + type, Mathf.Max(0, MultiUserPlayerPrefs.GetInt("PowerUps" + type, 0) + amount));
		Messenger.Broadcast<PowerUpType, int, string>("PowerUpsAdded", type, amount, source + "-" + id);
	}

	// Extra letters count every letter in stock.
	public int PowerUpsAvailable(PowerUpType type)
	{
		int amount = MultiUserPlayerPrefs.GetInt("PowerUps" + type, 0);
		if (type == PowerUpType.EXTRA_LETTERS && Letter.letterScores != null)
		{
			foreach (string letter in Letter.letterScores.Keys)
			{
				amount += ExtraLetterAvailable(letter);
			}
		}
		return amount;
	}

	// A power-up comes out on reaching the level whose chest unlocks it; level is the last level won.
	public void UnlockPowerUpsIfNecessary(int level)
	{
		foreach (LevelData data in Singleton<LevelsManager>.Instance.levels)
		{
			if (data.number <= level + 1 && data.treasure != null)
			{
				foreach (TreasureContent content in data.treasure.contents)
				{
					int chest = (int)content.type - (int)TreasureType.UNLOCK_POWERUP_1;
					if (chest >= 0 && chest < unlockedByChest.Length && !PowerUpUnlocked(unlockedByChest[chest]))
					{
						MultiUserPlayerPrefs.SetInt("PowerUpUnlocked" + unlockedByChest[chest], 1);
					}
				}
			}
		}
	}

	public bool PowerUpUnlocked(PowerUpType type)
	{
		return MultiUserPlayerPrefs.HasKey("PowerUpUnlocked" + type);
	}
}
