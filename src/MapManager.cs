using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// The main map, counterpart of MapManagerEvent: a button per level with the player's progress, the marker on the
// player's level, its move after a first win ("AnimateMapProgression") and the rank unlock; the rate prompt on opening.
public class MapManager : MonoBehaviour
{
	public Transform map;
	public GameObject levelButtonPrefab;
	public MapUIManager mapUIManager;
	public GameObject arrow;
	public HelpshiftButton helpshiftButton;
	public float arrowMoveDelay = 0.5f;
	public float arrowMoveDuration = 3f;

	private List<LevelButtonEvent> _levelButtons = new List<LevelButtonEvent>();
	private LevelButtonEvent _firstLevelButtonAvailable;
	private Vector3 _arrowOrigin;
	private Vector3 _arrowDestination;
	private bool _animateArrowWhenLoadingsHidden;

	void Start()
	{
		// Read again for the player now signed in.
		foreach (LevelData level in Singleton<LevelsManager>.Instance.levels)
		{
			level.UpdateWithLocalData();
		}
		UpdateLevelButtons();
		Messenger.AddListener("LoadingHiding", OnLoadingHiding);
		// A sign-in merged the server's progress into the save (FacebookManager.SyncUserProgress): the map shows it.
		Messenger.AddListener("ParseLogInSuccess", UpdateLevelButtons);
		Messenger.Broadcast("LevelLoaded");
		Singleton<PowerUpsManager>.Instance.UnlockPowerUpsIfNecessary(Singleton<LevelsManager>.Instance.currentUserLevel);
		helpshiftButton.ShowRateAppIfPossible();
	}

	void OnDestroy()
	{
		Messenger.RemoveListener("LoadingHiding", OnLoadingHiding);
		Messenger.RemoveListener("ParseLogInSuccess", UpdateLevelButtons);
	}

	// A rank reached: the levels up to the next rank's first level come out.
	public void UnlockMap()
	{
		UpdateLevelButtons();
	}

	// Levels after the first not won are locked; those past the next rank's first level stay hidden until it is reached.
	private void UpdateLevelButtons()
	{
		LevelsManager levelsManager = Singleton<LevelsManager>.Instance;
		bool animate = MultiUserPlayerPrefs.HasKey("AnimateMapProgression");
		bool firstAvailableFound = false;
		bool lastVisibleFound = false;
		int previousLevel = levelsManager.currentUserLevel;
		levelsManager.currentUserLevel = 0;
		for (int index = 0; index < levelsManager.levels.Count; index++)
		{
			LevelData level = levelsManager.levels[index];
			if (_levelButtons.Count <= index)
			{
				GameObject levelButton = Instantiate(levelButtonPrefab);
				levelButton.transform.SetParent(map, false);
				_levelButtons.Add(levelButton.GetComponent<LevelButtonEvent>());
			}
			LevelButtonEvent button = _levelButtons[index];
			button.Initialize(level, mapUIManager);
			button.gameObject.SetActive(!lastVisibleFound);
			button.GetComponent<Collider2D>().enabled = level.maxScore > 0 || !firstAvailableFound;
			if (level.maxScore > 0)
			{
				levelsManager.currentUserLevel = level.number;
				_arrowOrigin = button.transform.localPosition;
				arrow.transform.localPosition = _arrowOrigin;
			}
			else if (!firstAvailableFound)
			{
				firstAvailableFound = true;
				_firstLevelButtonAvailable = button;
				_arrowDestination = button.transform.localPosition;
				_animateArrowWhenLoadingsHidden = animate;
				if (!animate)
				{
					arrow.transform.localPosition = _arrowDestination;
				}
			}
			// The player's own level does not end the stretch once its marker has arrived.
			if (level.maxScore <= 0 && UserProfileRanks.Instance.IsFirstLevel(level.number) && (levelsManager.currentUserLevel != level.number - 1 || animate))
			{
				lastVisibleFound = true;
			}
		}
		// The player's level rose: Play Games hears of the progress.
		if (levelsManager.currentUserLevel > previousLevel)
		{
			Singleton<GPGSManager>.Instance.ReportProgress(levelsManager.currentUserLevel);
		}
	}

	private void OnLoadingHiding()
	{
		if (_animateArrowWhenLoadingsHidden)
		{
			_animateArrowWhenLoadingsHidden = false;
			StartCoroutine(MoveArrow());
		}
	}

	private IEnumerator MoveArrow()
	{
		yield return new WaitForSeconds(arrowMoveDelay);
		for (float time = 0; time < arrowMoveDuration; time += Time.deltaTime)
		{
			arrow.transform.localPosition = Vector3.Lerp(_arrowOrigin, _arrowDestination, time / arrowMoveDuration);
			yield return null;
		}
		arrow.transform.localPosition = _arrowDestination;
		MultiUserPlayerPrefs.DeleteKey("AnimateMapProgression");

		if (_firstLevelButtonAvailable.data.treasure != null)
		{
			_firstLevelButtonAvailable.Invoke("OpenChest", 0.35f);
		}
		else
		{
			mapUIManager.ShowLevel(_firstLevelButtonAvailable.data);
		}
	}
}
