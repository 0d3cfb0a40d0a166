using UnityEngine;

// The player's power-ups and extra letters.
public class PowerUpsManager : Singleton<PowerUpsManager>
{
	protected PowerUpsManager()
	{
	}

	public int ExtraLetterAvailable(string letter)
	{
		return 0;
	}

	public void AddExtraLetter(string letter, int amount, string source, string id)
	{
	}

	public void AddPowerUps(PowerUpType type, int amount, string source, string id)
	{
	}

	public int PowerUpsAvailable(PowerUpType type)
	{
		return 0;
	}

	public void UnlockPowerUpsIfNecessary(int level)
	{
	}
}
