using UnityEngine;
using UnityEngine.UI;

public static class UtilsEvent
{
	public static int GetLevelNumberEvent(int currentLevel)
	{
		// An integer division, so this is the whole number of fives;
		// for level 12 it gives 2, and the result is 10.
		int fives = currentLevel / 5;
		return currentLevel - fives;
	}
	
	public static int GetLevelNumberEventinvert(int currentLevel)
	{
		// For 10 this adds 2 and returns 12. It inverts the other method only where no multiple of
		// five is crossed.
		int fives = currentLevel / 5;
		return currentLevel + fives;
	}
}
