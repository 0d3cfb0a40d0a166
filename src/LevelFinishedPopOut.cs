using UnityEngine;

// The level-won screen.
public class LevelFinishedPopOut : MonoBehaviour
{
	public void Show(LevelData level, GameStatistics statistics)
	{
	}
}
