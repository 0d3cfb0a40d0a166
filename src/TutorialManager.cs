/*
 * Parses the "tutorials" config JSON into per-level step lists, per-game-mode step lists and a
 * list of one-time levels. Initialize then runs the selected level's steps, or else its game-mode
 * steps, or else hides the object. ShowTutorial applies each step: preset letters, tile colliders,
 * arrows, light, gradient, message and an optional prefab. Progress is driven by the Messenger
 * "TutorialEvent" channel. When a broadcast matches the current step's finishEvent, the next step
 * is shown. After the last step, the elapsed real time is broadcast and the manager hides.
 */
using System.Collections.Generic;
using UnityEngine;
using Facebook.MiniJSON;

public class TutorialManager : MonoBehaviour
{
	/// <summary>
	/// Static so other code can read it without a reference; set true when a sequence starts and
	/// false in Start, OnDestroy and Hide.
	/// </summary>
	public static bool isActive;
	public GameObject arrowPrefab;
	public GameObject arrowsContainer;
	public GameObject prefabContainer;
	public TutorialMessageContainer messageContainer;
	public Transform gradient;
	public Renderer lightRenderer;
	public Texture defaultLightTexture;
	public LettersSpawner letterSpawner;
	public Transform tiles4by4;
	public Transform tiles5by5;
	public Popover powerUp2Popover;
	public GameObject powerUp2PopoverTiles;
	public Transform hintsPatch;
	public Camera gameCamera;
	
	/// <summary>
	/// Keyed by level number as a string, or by special names such as "HintsTutorial"; every config
	/// key except the two reserved ones lands here.
	/// </summary>
	protected Dictionary<string, List<Tutorial>> tutorials;
	/// <summary>
	/// Level numbers, as strings, whose tutorial is shown only once per user; unlisted levels show
	/// their tutorial on every play.
	/// </summary>
	protected List<string> oneTimeTutorials;
	protected Dictionary<LevelType, List<Tutorial>> gameModeTutorials;
	/// <summary>
	/// Steps of the running sequence; tutorialIndex points into this list.
	/// </summary>
	private List<Tutorial> levelTutorials;

	protected Tutorial currentTutorial;
	protected int tutorialIndex;

	protected GameObject prefabInstance;

	/// <summary>
	/// Real-time start of the running sequence, -1 until one starts; shifted on refocus so time out
	/// of focus is not counted.
	/// </summary>
	private float tutorialStartTimestamp = -1;
	private float pauseTimestamp = -1;
	/// <summary>
	/// Local y position and scale used by SetMessageContainerPosition; the negative down scale
	/// flips the gradient vertically.
	/// </summary>
	private static float GradientUpPosY = 2f;
	private static float GradientUpScaleY = 20f;
	private static float GradientDownPosY = 3.5f;
	private static float GradientDownScaleY = -20f;

	void Start()
	{
		isActive = false;

		Messenger.AddListener<string>("TutorialEvent", OnTutorialEvent);
	}

	void OnDestroy()
	{
		isActive = false;

		Messenger.RemoveListener<string>("TutorialEvent", OnTutorialEvent);
	}

	void OnApplicationFocus(bool focusStatus)
	{
		if (!focusStatus)
		{
			pauseTimestamp = Time.realtimeSinceStartup;
		}
		else
		{
			// Example: start 10, focus lost at 25 (15 s elapsed), regained at 100, so the start
			// becomes 85 and elapsed time resumes from 15.
			tutorialStartTimestamp = Time.realtimeSinceStartup - (pauseTimestamp - tutorialStartTimestamp);
		}
	}

	public void Initialize(LettersSpawner lettersSpawner)
	{
		letterSpawner = lettersSpawner;

		// All three collections are rebuilt from config before any lookup below.
		InitializeTutorials(ConfigFilesManager.Instance.GetConfig("tutorials"));

		LevelData levelData = LevelsManager.Instance.selectedLevel;

		levelTutorials = null;
		// Level steps take priority; a level whose steps fail ShouldShowTutorial falls through to
		// the game-mode check. The shown flag written after the first step is what later skips
		// one-time levels.
		if (tutorials.TryGetValue(levelData.number.ToString(), out levelTutorials) &&
			levelTutorials != null && levelTutorials.Count > 0 && ShouldShowTutorial())
		{
			tutorialIndex = 0;
			ShowTutorial(levelTutorials[tutorialIndex]);
			MultiUserPlayerPrefs.SetInt("TutorialShown" + levelData.number, 1);

			tutorialStartTimestamp = Time.realtimeSinceStartup;

			isActive = true;
		}
		else if (ShouldShowGameModeTutorial())
		{
			tutorialIndex = 0;
			// ShouldShowGameModeTutorial has already confirmed this key exists.
			levelTutorials = gameModeTutorials[levelData.type];
			ShowTutorial(levelTutorials[tutorialIndex]);
			MultiUserPlayerPrefs.SetInt("TutorialGameModeShown" + levelData.type, 1);

			tutorialStartTimestamp = Time.realtimeSinceStartup;

			isActive = true;
		}
		else
		{
			// Hide deactivates this object, but the method still continues and releases the
			// spawner hold below.
			Hide();
		}

		letterSpawner.SetHold(false);
	}

	/// <summary>
	/// Plays the "HintsTutorial" sequence on demand, reactivating the object Hide may have
	/// disabled; no shown flag is checked or written, and a missing key does nothing.
	/// </summary>
	public void ShowHintsTutorial()
	{
		if (tutorials.ContainsKey("HintsTutorial"))
		{
			tutorialIndex = 0;
			levelTutorials = tutorials["HintsTutorial"];
			isActive = true;
			tutorialStartTimestamp = Time.realtimeSinceStartup;

			this.gameObject.SetActive(true);

			ShowTutorial(levelTutorials[tutorialIndex]);
		}
	}

	private bool ShouldShowTutorial()
	{
		var level = LevelsManager.Instance.selectedLevel;
		// Event levels never get tutorials. Otherwise a level shows when never shown before, or
		// when it is not one-time; for example, level 3 absent from oneTimeTutorials shows every
		// time.
		return !level.isEvent &&
			 (!MultiUserPlayerPrefs.HasKey("TutorialShown" + level.number) || !oneTimeTutorials.Contains(level.number.ToString()));
	}

	private bool ShouldShowGameModeTutorial()
	{
		var level = LevelsManager.Instance.selectedLevel;
		// Shown at most once per level type per user, since the flag is set on first display.
		return !level.isEvent && gameModeTutorials.ContainsKey(level.type) &&
			!MultiUserPlayerPrefs.HasKey("TutorialGameModeShown" + level.type);
	}

	private void OnTutorialEvent(string eventName)
	{		
		// Broadcasts that do not match the current step's finishEvent are ignored.
		if (currentTutorial != null && currentTutorial.finishEvent == eventName)
		{
			tutorialIndex++;

			if (tutorialIndex < levelTutorials.Count)
			{
				ShowTutorial(levelTutorials[tutorialIndex]);
			}
			else
			{
				// Cleared before Hide broadcasts "TutorialFinished" on this same channel, so the
				// re-entrant call into this handler is ignored.
				currentTutorial = null;
				Messenger.Broadcast<float>("TutorialDuration", Time.realtimeSinceStartup - tutorialStartTimestamp);

				Hide();
			}
		}
	}

	private void Hide()
	{
		isActive = false;

		Messenger.Broadcast<string>("TutorialEvent", "TutorialFinished");

		this.gameObject.SetActive(false);
	}

	private void ShowTutorial(Tutorial tutorial)
	{
		currentTutorial = tutorial;

		// Letters for the current language are appended to the spawner's preset list rather than
		// replacing it; a step without that language adds none.
		if (tutorial.letters != null && tutorial.letters.ContainsKey(LocalizationManager.Instance.language))
		{
			letterSpawner.presetLetters.AddRange(tutorial.letters[LocalizationManager.Instance.language]);
		}

		ActivateLetterTilesMatrix();
		SetMessageContainerPosition(tutorial);
		messageContainer.UpdateMessage(tutorial.message, tutorial.showOkButton);
		UpdateTiles(tutorial.tiles);
		ShowArrows(tutorial.arrows);
		ShowTutorialPrefab(tutorial.prefabName);
	}

	private void ActivateLetterTilesMatrix()
	{
		// Only the grid matching the spawner size is shown; any other size hides both.
		this.tiles5by5.gameObject.SetActive(letterSpawner.size == 5);
		this.tiles4by4.gameObject.SetActive(letterSpawner.size == 4);
	}

	private void UpdateTiles(List<Tile> tiles)
	{
		this.powerUp2PopoverTiles.SetActive(this.powerUp2Popover.IsShown());

		// Every collider under this object is re-enabled first so tiles disabled by an earlier
		// step do not carry over; each listed tile then sets its own state.
		var tileColliders = this.GetComponentsInChildren<BoxCollider2D>();
		for (int i = 0; i < tileColliders.Length; ++i)
		{
			tileColliders[i].enabled = true;
		}

		//now cycle through main tile list settings
		foreach (var tile in tiles)
		{
			// Tiles are looked up by name across the whole scene, and GameObject.Find returns only
			// active objects.
			var parentTile         = GameObject.Find(tile.name);
			var boxCollider        = parentTile.GetComponent<BoxCollider2D>();
			boxCollider.enabled    = tile.collide;
		}
	}

	private void ShowArrows(List<Arrow> arrows)
	{
		// Destroy is deferred to the end of the frame, so childCount and the indices stay stable
		// during this loop.
		for (var i = 0; i < arrowsContainer.transform.childCount; ++i)
		{
			GameObject.Destroy(arrowsContainer.transform.GetChild(i).gameObject);
		}

		// The plain gradient shows only when no arrow has a light; an empty arrow list shows it.
		bool showSimpleGradient = true;
		foreach (var arrow in arrows)
		{
			var sourceTile = GameObject.Find(arrow.tile.name);
			if (arrow.showAnimation)
			{
				var arrowPrefabInstance       = Instantiate(arrowPrefab, sourceTile.transform.position, Quaternion.identity);
				arrowPrefabInstance.transform.parent   = arrowsContainer.transform;
			}

			if (arrow.showLight)
			{
				lightRenderer.enabled = true;

				// The shared material is edited, so the scale, texture and position apply to every
				// renderer using it and persist into later steps.
				var material = lightRenderer.sharedMaterial;
				material.SetFloat("_Scale", arrow.lightScale);
				if (!string.IsNullOrEmpty(arrow.lightTextureMask))
				{
					// If the named texture is not found, the material keeps whatever texture it
					// already had.
					Texture tutorialLightTexture = Resources.Load("TutorialLights/" + arrow.lightTextureMask) as Texture;
					if (tutorialLightTexture != null)
					{
						material.mainTexture = tutorialLightTexture;
					}
				}
				else
				{
					material.mainTexture = defaultLightTexture;
				}

                // A NaN x means no explicit position, so the light centres on the arrow's tile
                // instead.
                if (!float.IsNaN(arrow.lightPositionX))
                {
                    lightRenderer.sharedMaterial.SetVector("_Position", new Vector4(arrow.lightPositionX, arrow.lightPositionY));
                }
                else
                {
                    lightRenderer.sharedMaterial.SetVector("_Position", new Vector4(sourceTile.transform.position.x, sourceTile.transform.position.y));
                }

				showSimpleGradient = false;
			}	
		}

		this.gradient.gameObject.SetActive(showSimpleGradient);
	}

	private void ShowTutorialPrefab(string prefabName)
	{
		// The previous step's prefab is always removed, even when this step has none.
		DestroyTutorialPrefab();

		if (!string.IsNullOrEmpty(prefabName))
		{
			var prefab = Resources.Load<GameObject>("TutorialsPrefabs/" + prefabName);
			this.prefabInstance = UnityEngine.Object.Instantiate(prefab);
			// Parented to the container's parent, making the instance a sibling of
			// prefabContainer.
			this.prefabInstance.transform.parent = this.prefabContainer.transform.parent;
		}
	}

	private void DestroyTutorialPrefab()
	{
		if (prefabInstance != null)
		{
			Destroy(prefabInstance);
			prefabInstance = null;
		}
	}

	private void InitializeTutorials(string serializedTutorials)
	{
		// Created before parsing, so a failed parse leaves empty or partly filled collections
		// instead of null ones.
		this.tutorials = new Dictionary<string, List<Tutorial>>();
		this.oneTimeTutorials = new List<string>();
		this.gameModeTutorials = new Dictionary<LevelType, List<Tutorial>>();
        try
        {
			var dictionary = (Dictionary<string, object>)Json.Deserialize(serializedTutorials);
			foreach (var key in dictionary.Keys)
			{
				if (key == "OneTimeTutorials")
				{
					var tutorialLevels = (List<object>)dictionary[key];
					foreach (var tutorialLevel in tutorialLevels)
					{
						oneTimeTutorials.Add((string)tutorialLevel);
					}
				}
				else if (key == "GameModeTutorials")
				{
					var gameModes = (Dictionary<string, object>)dictionary[key];
					foreach (var gameModeKey in gameModes.Keys)
					{
						// Keys must match LevelType names exactly; Enum.Parse throws otherwise,
						// which stops all remaining parsing via the catch.
						var gameModeKeyEnum = (LevelType)System.Enum.Parse(typeof(LevelType), gameModeKey);
						List<Tutorial> gameModeTutorialList = new List<Tutorial>();

						var tutorialsGameMode = (List<object>)gameModes[gameModeKey];
						foreach (Dictionary<string, object> tutorialRaw in tutorialsGameMode)
						{
							gameModeTutorialList.Add(Tutorial.PopulateTutorialFromDictionary(tutorialRaw));
						}

						gameModeTutorials.Add(gameModeKeyEnum, gameModeTutorialList);
					}
				}
				else
				{
					List<Tutorial> tutorialsForLevel = new List<Tutorial>();
					var tutorialsSteps = (List<object>)dictionary[key];
					foreach (Dictionary<string, object> tutorialRaw in tutorialsSteps)
					{
						tutorialsForLevel.Add(Tutorial.PopulateTutorialFromDictionary(tutorialRaw));
					}

					tutorials.Add(key, tutorialsForLevel);
				}
			}

			// Runs only when the whole config parsed without an exception.
			AdjustHintsPosition();
		}
        catch (System.Exception ex)
        {
			// Failures are reported on "BugDetected" with the raw config text instead of being
			// rethrown.
			string error = "[TutorialManager] InitializeTutorials: " + serializedTutorials + ", Stacktrace: " + ex.ToString();
			Messenger.Broadcast<string>("BugDetected", error);
		}
	}

	private void SetMessageContainerPosition(Tutorial tutorial)
	{
		var messageContainerPosition = messageContainer.transform.localPosition;
		messageContainer.transform.localPosition = new Vector3(messageContainerPosition.x, (float)tutorial.messageContainerPosY, messageContainerPosition.z);

		var gradientPosition = this.gradient.transform.localPosition;
		var gradientScale = this.gradient.transform.localScale;
		// Each step picks one of two fixed placements for the gradient.
		if (tutorial.gradientUp)
		{
			this.gradient.transform.localPosition = new Vector3(gradientPosition.x, GradientUpPosY, gradientPosition.z);
			this.gradient.transform.localScale = new Vector3(gradientScale.x, GradientUpScaleY, gradientScale.z);
		}
		else
		{
			this.gradient.transform.localPosition = new Vector3(gradientPosition.x, GradientDownPosY, gradientPosition.z);
			this.gradient.transform.localScale = new Vector3(gradientScale.x, GradientDownScaleY, gradientScale.z);
		}
	}

	private void AdjustHintsPosition()
	{
		// Viewport point (1,0,0) gives the camera's right-edge world x; subtracting the collider's
		// half-width puts the patch's right edge there. For example, edge x 5 and half-width 0.8
		// give centre x 4.2.
		hintsPatch.position = new Vector3(gameCamera.ViewportToWorldPoint(Vector3.right).x, hintsPatch.position.y, hintsPatch.position.z) -
			Vector3.right * hintsPatch.GetComponent<Collider2D>().bounds.extents.x;
	}
}
