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
		LevelData aux;
		// Every level except the last gets full marks. currentUserLevel is then set to the level
		// count.
		for (int i=0; i < (levelsCount-1); i++) {
			aux = Singleton<LevelsManager>.Instance.levels[i];
			aux.maxScore = 512;
			aux.stars = 3;
			Singleton<LevelsManager>.Instance.SaveLevel(aux);
		}
		Singleton<LevelsManager>.Instance.currentUserLevel = levelsCount;
	}
}
