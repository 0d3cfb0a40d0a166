using UnityEngine;

public class WinLevelDebugButton : MonoBehaviour {
	// Use this for initialization
	void Start () {
		GetComponent<DefaultButton>().EvtOnPressUp += HandleEvtOnPressUp;
	}

	void OnDestroy () {
		GetComponent<DefaultButton>().EvtOnPressUp -= HandleEvtOnPressUp;
	}
	
	private void HandleEvtOnPressUp (DefaultButton button)
	{
		// currentUserLevel is used directly as the index into levels; past the last level there is none to win.
		if (Singleton<LevelsManager>.Instance.currentUserLevel >= Singleton<LevelsManager>.Instance.levels.Count)
		{
			return;
		}
		LevelData level = Singleton<LevelsManager>.Instance.levels[Singleton<LevelsManager>.Instance.currentUserLevel];
		level.maxScore = 512;
		level.stars = 3;
		MapManagerEvent eventMap = FindObjectOfType<MapManagerEvent>();
		// If an event map is present, the event save path is used and the map is refreshed. The
		// level counter is left alone there.
		if(eventMap != null)
		{
			Singleton<LevelsManager>.Instance.SaveLevelEvent(level);
			eventMap.UpdateMapInExe();
		}
		else
		{
			Singleton<LevelsManager>.Instance.SaveLevel(level);
			Singleton<LevelsManager>.Instance.currentUserLevel++;
		}
	}
}
