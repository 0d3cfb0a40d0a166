/*
 * Builds the event map's level buttons from the LevelsManager event level list and puts a marker
 * arrow on the last scored level. It also reveals the river zones and animator states for levels
 * already passed. Start resets currentUserLevel to 0; UpdateLevelButtons then sets it, and
 * UnlockRiver and ShowLevelDelay read it, so this call order matters. While the
 * "AnimateMapProgressionEvent" key exists, the arrow move waits for a "LoadingHiding" message.
 * MoveArrow then glides the arrow, reveals the newly reached zone and deletes the key. Listeners
 * added in Start are removed in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class MapManagerEvent : MonoBehaviour {
	
	public Transform map;
	public GameObject levelButtonPrefab;
	public MapUIManager mapUIManager;
	public GameObject arrow;
	public AudioSource moveArrowSound;
	public float arrowMoveDelay = 0.5f;
	public Transform blockingClouds;
    public GameObject fingerGesturesBlocker;
	public int maxLevel = 120;

	public RiverController riverController;
	public ParticleSystem particle;
	public Animator anim;
	
	public LevelWindowEvent levelWindowEvent;

	public MapEventConfig[] configs;
	public Image congratulationsImage;
	public Text congratulationsText;

	/// <summary>
	/// Replaced in Start by the event type FacebookManager reports; a value of 2 skips river zones
	/// and the particle wait.
	/// </summary>
	private int currentEventType = 1;

	private Vector3 _arrowDestination;
	private Vector3 _arrowOrigin;
	private LevelButtonEvent _firstLevelButtonAvailable;
	private bool _animateArrowWhenLoadingsHidden;
	/// <summary>
	/// Reused across rebuilds; entry i belongs to the i-th level of levelsEvent.
	/// </summary>
	private List<LevelButtonEvent> _levelButtons;

	void Start() {
        // After UpdateLevelButtons this holds the number of the last scored level in list order,
        // or stays 0 when none is scored.
        Singleton<LevelsManager>.Instance.currentUserLevel = 0;

        UpdateLevelButtons();
		Messenger.AddListener("LoadingHiding", OnLoadingHiding);
        Messenger.AddListener("PopoverShown", OnPopoverShown);
        Messenger.AddListener("PopoverHidden", OnPopoverHidden);
		Messenger.Broadcast("LevelLoaded");
		Singleton<PowerUpsManager>.Instance.UnlockPowerUpsIfNecessary(Singleton<LevelsManager>.Instance.currentUserLevel);

		currentEventType = Singleton<FacebookManager>.Instance.CurrentEventType();

		// Only the config matching the event type is activated; if none matches, anim and the
		// congratulations text keep their inspector values, and if several match the last one
		// wins.
		foreach (MapEventConfig config in configs)
		{
			if (config.eventType == currentEventType) {
				congratulationsImage.sprite = config.sprite;
				congratulationsText.text = Singleton<LocalizationManager>.Instance.GetText("CONGR_DESCRIPTION_EVENT_" + currentEventType);
				anim = config.animator;
				config.layout.SetActive(true);
			} else {
				config.layout.SetActive(false);
			}
		}

		UnlockRiver();
	}
	
	void OnDestroy() {
        Messenger.RemoveListener("LoadingHiding", OnLoadingHiding);
        Messenger.RemoveListener("PopoverShown", OnPopoverShown);
        Messenger.RemoveListener("PopoverHidden", OnPopoverHidden);
    }
	
	public void UpdateMapInExe() {
		// Setting the key makes the rebuild defer the arrow, and the broadcast then starts
		// MoveArrow at once through OnLoadingHiding.
		MultiUserPlayerPrefs.SetInt("AnimateMapProgressionEvent", 1);
        UpdateLevelButtons();
        Messenger.Broadcast("LoadingHiding");
	}
	
	private void UpdateLevelButtons() {
        List<LevelData> levels = Singleton<LevelsManager>.Instance.levelsEvent;
		
		if(_levelButtons == null) {
			_levelButtons = new List<LevelButtonEvent>();
		}

		bool firstAvailableFound = false;
		bool firstMarkerFound = false;
        int index = 0;
		LevelButtonEvent kingLevelButton = null;

        foreach(LevelData level in levels) {
			// Stops at the first level numbered above maxLevel, so later entries get no button
			// even if their numbers are lower.
			if (level.number > maxLevel) break;

			GameObject levelButton = null;

			// Buttons are created only when the list is too short; surplus buttons from an earlier
			// build are left as they were.
			if (_levelButtons.Count <= index) {
				levelButton = Instantiate(levelButtonPrefab);
                _levelButtons.Add(levelButton.GetComponent<LevelButtonEvent>());
			} else {
				levelButton = _levelButtons[index].gameObject;
			}

            index++;

            levelButton.GetComponent<LevelButtonEvent>().Initialize(level, mapUIManager);
            levelButton.transform.parent = map;

            // An unscored level: the first one becomes the arrow target, and every later unscored
            // button loses its collider.
            if(level.maxScore <= 0) {
				
				// Is first level available?
                if(firstAvailableFound == false) {
                    firstAvailableFound = true;
					if(ShouldAnimateMapProgression()) {
						_arrowDestination = levelButton.transform.localPosition;
						_firstLevelButtonAvailable = levelButton.GetComponent<LevelButtonEvent>();
						_animateArrowWhenLoadingsHidden = true;
					} else {
						arrow.transform.position = levelButton.transform.position;
						if(level.number == 1) {
							Invoke ("ShowFirstLevel", 3f);
						}
					}
                }
				else {
					levelButton.GetComponent<Collider2D>().enabled = false;
				}

                // Unscored buttons stay visible up to the first IsFirstLevel level, then the rest
                // are hidden. Example: currentUserLevel 9, level 10 is a first level and no
                // animation is pending, so the marker stays unset and showing continues.
                if (firstMarkerFound == false)
                {
                    if (UserProfileRanks.Instance.IsFirstLevel(level.number))
                    {
                        if (Singleton<LevelsManager>.Instance.currentUserLevel == level.number - 1 && !ShouldAnimateMapProgression())
                        {
                            firstMarkerFound = false;
                        }
                        else
                        {
                            firstMarkerFound = true;
                        }
                    }
                    levelButton.SetActive(true);

                    // The last scored button, hidden below, reappears here if it has no treasure
                    // and a visible unscored button follows it.
                    if (kingLevelButton != null && kingLevelButton.data.treasure == null)
                    {
                        kingLevelButton.gameObject.SetActive(true);
						kingLevelButton = null;
                    }
                }
                else
                {
                    levelButton.SetActive(false);
                }
            }  else {
				// Each scored level moves the arrow here, so after the loop the arrow origin is
				// the last scored button.
				arrow.transform.position = levelButton.transform.position;
				_arrowOrigin = arrow.transform.localPosition;
				Singleton<LevelsManager>.Instance.currentUserLevel = level.number;
                levelButton.SetActive(false);
				levelButton.GetComponent<Collider2D>().enabled = true;
				kingLevelButton = levelButton.GetComponent<LevelButtonEvent>();
			}
		}
	}

	private void ShowFirstLevel() {
		// Runs three seconds after load when level 1 is the first unscored level and no animation
		// is pending.
		if(!mapUIManager.levelWindow.IsShown()) {
            mapUIManager.ShowLevel(_levelButtons[0].data);
		}
	}

	private void OnLoadingHiding() {
		if(_animateArrowWhenLoadingsHidden) {
			StartCoroutine("MoveArrow");
		}
	}

    private void OnPopoverShown()
    {
        fingerGesturesBlocker.SetActive(true);
    }

    private void OnPopoverHidden()
    {
        // Hides the blocker only once no popover remains visible.
        if(Popover.popoversVisibleNow <= 0) {
            fingerGesturesBlocker.SetActive(false);
        }
    }

    private bool ShouldAnimateMapProgression() {
		return MultiUserPlayerPrefs.HasKey("AnimateMapProgressionEvent");
	}

	private void UnlockRiver() {
		// Processes each passed level by hiding its button, showing its zone and playing its
		// "move" state. Example: with currentUserLevel 3 and the key set, indexes 0 and 1 run and
		// index 2 returns, leaving that level to ShowLevelDelay.
		for (int index = 0; index < Singleton<LevelsManager>.Instance.currentUserLevel; index++)
		{
			if (index + 1 == Singleton<LevelsManager>.Instance.currentUserLevel && ShouldAnimateMapProgression()) {
				return;
			}

			// With exactly five levels scored and no animation pending, the fifth level is not
			// processed here.
			if (Singleton<LevelsManager>.Instance.currentUserLevel == 5 && index == 4) {
				continue;
			}

			int levelMap = UtilsEvent.GetLevelNumberEvent(index + 1);

			_levelButtons[index].gameObject.SetActive(false);

			if (currentEventType != 2 && riverController != null)
				riverController.ShowZone(levelMap - 1);

			anim.Play("move" + levelMap);
		}
	}

	private IEnumerator MoveArrow() {
		float time = 0;
		float duration = 3;

		yield return new WaitForSeconds(arrowMoveDelay);

		moveArrowSound.Play();
		StartCoroutine(ShowLevelDelay());

		// Lerps over three seconds; at time 1.5 the arrow is halfway, and it is snapped to the
		// destination afterwards.
		while(time < duration) {
			yield return null;
			time += Time.deltaTime;

			arrow.transform.localPosition = Vector3.Lerp(_arrowOrigin, _arrowDestination, Mathf.Clamp01(time / duration));
		}
		arrow.transform.localPosition = _arrowDestination;
		// Removing the key makes later loads place the arrow directly, without animation.
		MultiUserPlayerPrefs.DeleteKey("AnimateMapProgressionEvent");

		if(_firstLevelButtonAvailable != null) {
			// A treasure level opens its chest after 0.35 s and broadcasts EventCheckpoint;
			// otherwise the level window opens.
			if (_firstLevelButtonAvailable.data.treasure != null) {
				_firstLevelButtonAvailable.Invoke("OpenChest", 0.35f);
				Messenger.Broadcast<LevelData>("EventCheckpoint", _firstLevelButtonAvailable.data);
			} else if (_firstLevelButtonAvailable.data.treasure == null) {
				mapUIManager.ShowLevel(_firstLevelButtonAvailable.data);
			}
		}

		moveArrowSound.Stop();
	}

	private IEnumerator ShowLevelDelay() {
		// The zone index comes from the mapped level number, while the button index is
		// currentUserLevel minus one.
		int index = UtilsEvent.GetLevelNumberEvent(Singleton<LevelsManager>.Instance.currentUserLevel) - 1;
		_levelButtons[Singleton<LevelsManager>.Instance.currentUserLevel - 1].gameObject.SetActive(false);
		GameObject particleObject = null;

		// A particle is spawned only when the zone was not yet active, so a zone that was already
		// visible plays no effect.
		if (currentEventType != 2 && riverController != null) {
			if (!riverController.zones [index].activeSelf) {
				particleObject = Instantiate(particle.gameObject, riverController.GetTransformZone(index).position, riverController.GetTransformZone(index).rotation);
				particleObject.transform.parent = transform;
			}
		}

		if(currentEventType != 2 && riverController != null)
			riverController.ShowZone(index);
		
        // For event type 2 there is no wait; otherwise the wait lasts as long as the particle,
        // before the animator state plays and the particle is destroyed.
        yield return new WaitForSeconds(currentEventType != 2 ? particle.duration : 0);
        
        anim.Play("move" + (index + 1).ToString());

        if(particleObject != null) {
			Destroy(particleObject);
		}
	}

	private void OnExitEvent() {
		// With currentUserLevel above 0 and not 4 the map is shown through levelWindowEvent;
		// otherwise the "Map" scene is loaded, passing the parent object.
		if(Singleton<LevelsManager>.Instance.currentUserLevel > 0 && Singleton<LevelsManager>.Instance.currentUserLevel != 4) {
			levelWindowEvent.ShowMap();
		}
		else{
			LoadingManager.Instance.LoadLevel("Map", transform.parent.gameObject);
		}
	}
}
