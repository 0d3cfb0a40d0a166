using UnityEngine;

// The player's power-ups and extra letters: a stock per power-up and per letter (any case), saved per player.
public class PowerUpsManager : Singleton<PowerUpsManager>
{
	protected PowerUpsManager()
	{
	}

	public int ExtraLetterAvailable(string letter)
	{
		return MultiUserPlayerPrefs.GetInt("ExtraLetter" + letter.ToUpper(), 0);
	}

	public void AddExtraLetter(string letter, int amount, string source, string id)
	{
		MultiUserPlayerPrefs.SetInt("ExtraLetter" + letter.ToUpper(), ExtraLetterAvailable(letter) + amount);
		Messenger.Broadcast<PowerUpType, int, string>("PowerUpsAdded", PowerUpType.EXTRA_LETTERS, amount, source + "-" + id);
	}

	public void AddPowerUps(PowerUpType type, int amount, string source, string id)
	{
		MultiUserPlayerPrefs.SetInt("PowerUps" + type, PowerUpsAvailable(type) + amount);
		Messenger.Broadcast<PowerUpType, int, string>("PowerUpsAdded", type, amount, source + "-" + id);
	}

	public int PowerUpsAvailable(PowerUpType type)
	{
		return MultiUserPlayerPrefs.GetInt("PowerUps" + type, 0);
	}

	public void UnlockPowerUpsIfNecessary(int level)
	{
	}
}
