/*
 * When the button is released, gives every level except the last in the list a max score of 512
 * and three stars and saves each one, then sets the current user level to the level count.
 */
using UnityEngine;

public class WinAllLevelsDebugButton : MonoBehaviour {
	void OnEnable () {
		GetComponent<DefaultButton>().EvtOnPressUp += HandleEvtOnPressUp;
	}
	
	void OnDisable () {
		GetComponent<DefaultButton>().EvtOnPressUp -= HandleEvtOnPressUp;
	}
	
	private void HandleEvtOnPressUp (DefaultButton button)
	{
		int levelsCount = Singleton<LevelsManager>.Instance.levels.Count;
		LevelData level;
		for (int i=0; i < (levelsCount-1); i++) {
			level = Singleton<LevelsManager>.Instance.levels[i];
			level.maxScore = 512;
			level.stars = 3;
			Singleton<LevelsManager>.Instance.SaveLevel(level);
		}
		Singleton<LevelsManager>.Instance.currentUserLevel = levelsCount;
	}
}
