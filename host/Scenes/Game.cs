// The "Game" scene: GameManager (GameManagerEvent for an event's level) and what the inspector joins to it, built area by area (grid, HUD, word and buttons, popovers, tutorial, gold store, end, dressing).
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// The area builders must run in this order because each reads what an earlier one set.
		/// GameBlockers needs the grid and game.goalIndicator from GameHud. GameTutorial reads
		/// game.letterSpawners[0]. GameEnd takes the store and the word letter. GamePowerUps reads
		/// game.tutorialManager. GameDressing reads scoreContainer, gold, the spawners and the
		/// crab.
		/// </summary>
		static void Game()
		{
			GameObject root = Build.Obj("Game");
			// Before GameManager, whose Start starts the tutorial: the tutorial's own Start (its listener, isActive cleared) runs first.
			TutorialManager tutorial = Build.Add<TutorialManager>(Build.Obj("Tutorial", root.transform));
			// The camera is made at the top level, outside root, and sits 10 units back on z,
			// behind objects at z 0 and the blocker at z -5.
			Camera camera = Build.Add<Camera>(Build.Obj("MainCamera"));
			camera.tag = "MainCamera";
			camera.transform.position = new Vector3(0, 0, -10);
			// An event's level runs with the event's variant of GameManager.
			GameObject managerObject = Build.Obj("GameManager", root.transform);
			LevelData level = LevelsManager.Instance.selectedLevel;
			// The check is null-guarded, so without a selected level the plain GameManager is
			// added. GameManagerEvent can be assigned to a GameManager variable, so it is a
			// subclass of it.
			GameManager game = level != null && level.isEvent ? Build.Add<GameManagerEvent>(managerObject) : Build.Add<GameManager>(managerObject);
			game.scheduler = Build.Add<Scheduler>(game.gameObject);
			LettersSpawner grid = GameGrid(game, root.transform);
			GameHud(game, root.transform);
			GameBlockers(game, root.transform, grid);
			GameObject wordLetter = GameWord(game, root.transform);
			GamePopovers(game, root.transform);
			GameTutorial(game, tutorial, root.transform, camera);
			GoldStorePopover store = GoldStore(root.transform);
			GameEnd(game, root.transform, store, wordLetter);
			Crab crab = GamePowerUps(game, root.transform, store);
			GameDressing(game, root.transform, crab);
		}

		// The grid: letters fall into 1-unit cells above the spawner.
		static LettersSpawner GameGrid(GameManager game, Transform root)
		{
			LettersSpawner grid = Build.Add<LettersSpawner>(Build.Obj("Grid", root));
			// The first grid sits at y -3. GameBlockers stacks Grid1 and Grid2 in 6-unit steps
			// from this position.
			grid.transform.position = new Vector3(0, -3, 0);
			// The grid letters are on layer 0. The word's letters use layer 2, Unity's built-in
			// Ignore Raycast layer.
			grid.letterPrefab = LetterTemplate("Letter", 0).GetComponent<Letter>();
			// The tap recognizer and shuffle are added to the first grid's object, not to the
			// manager.
			game.letterTapRecognizer = Build.Add<LetterTapRecognizer>(grid.gameObject);
			game.shuffle = Build.Add<Shuffle>(grid.gameObject);
			return grid;
		}

		// The HUD: score and bar (with the word's preview), words or time left, the level's goal, and the bonus effects.
		static void GameHud(GameManager game, Transform root)
		{
			Transform hud = Build.Obj("Hud", root).transform;
			ScoreContainer score = Build.Add<ScoreContainer>(Build.Obj("Score", hud));
			score.transform.position = new Vector3(-2, 4.5f, 0);
			score.text = Build.Add<TextMeshPro>(score.gameObject);
			score.scoreBar = Build.Add<ScoreBar>(Build.Obj("ScoreBar", score.transform));
			score.pointer = Build.Obj("Pointer", score.scoreBar.transform).transform;
			// The pointer sits one unit to the right of the score bar's origin, in the bar's local
			// space.
			score.pointer.localPosition = Vector3.right;
			game.scoreContainer = score;
			WordScoreIndicator indicator = Build.Add<WordScoreIndicator>(Build.Obj("WordScore", hud));
			indicator.scoreContainer = score;
			// The preview bar is a second ScoreBar under the Score object, not under the
			// indicator. It starts at width 0.
			indicator.scoreBar = Build.Add<ScoreBar>(Build.Obj("PreviewBar", score.transform));
			indicator.scoreBar.width = 0;
			indicator.wordScoreText = Text("WordScoreText", indicator.transform, false);
			indicator.bonusText = Text("BonusText", indicator.transform, false);
			indicator.maxX = 2;
			game.limitContainer = Build.Add<LimitContainer>(Build.Obj("Limit", hud));
			game.limitContainer.text = Build.Add<TextMeshPro>(game.limitContainer.gameObject);
			game.fiveWordsLeft = Build.Obj("FiveWordsLeft", hud);
			Build.Add<Animator>(game.fiveWordsLeft).AddClip("tequedan5", 1);
			GoalIndicator goal = Build.Add<GoalIndicator>(Build.Obj("Goal", hud));
			goal.effects = Build.Add<GoalIndicatorEffects>(goal.gameObject);
			// This starts empty. GameBlockers replaces it with one white entry per LetterType.
			goal.effects.configurations = new GoalIndicatorEffectsConfig[0];
			goal.containerSingle = Build.Obj("Single", goal.transform);
			goal.containerDouble = Build.Obj("Double", goal.transform);
			goal.singleIconPosition = goal.containerSingle.transform;
			goal.firstIconPosition = Build.Obj("First", goal.containerDouble.transform).transform;
			goal.secondIconPosition = Build.Obj("Second", goal.containerDouble.transform).transform;
			goal.textSingle = Text("Text", goal.containerSingle.transform, true);
			goal.textDouble1 = Text("Text1", goal.containerDouble.transform, true);
			goal.textDouble2 = Text("Text2", goal.containerDouble.transform, true);
			goal.checkSingle = Inactive("Check", goal.containerSingle.transform);
			goal.checkDouble1 = Inactive("Check1", goal.containerDouble.transform);
			goal.checkDouble2 = Inactive("Check2", goal.containerDouble.transform);
			// Only the score icon is set here. GameBlockers appends ten more to this list and
			// replaces the empty double list.
			goal.iconsSingle = new[] { new GoalIcon { icon = Inactive("ScoreIcon", goal.containerSingle.transform), type = LevelType.Score } };
			goal.iconsDouble = new GoalIcon[0];
			game.goalIndicator = goal;
			game.rescueCounter = Build.Add<RescueCounter>(Build.Obj("RescueCounter", hud));
			game.gold = Build.Obj("Gold", hud);
			BonusAnimations effects = Build.Add<BonusAnimations>(Build.Obj("BonusAnimations", root));
			// Each effect is made with playAtOnce true, so its default state is "Play", which ends
			// with RemoveObject at 0.5 s.
			effects.x2 = Effect("x2", true);
			effects.x3 = Effect("x3", true);
			effects.ink = Effect("Ink", true);
			effects.doubleWord = Effect("DoubleWord", true);
			effects.jellyParticlesHorizontal = Effect("JellyHorizontal", true);
			effects.jellyParticlesVertical = Effect("JellyVertical", true);
			effects.particles = Effect("Particles", true);
			effects.scoreParticles = Effect("ScoreParticles", true);
			effects.iceParticles = Effect("IceParticles", true);
			effects.starObtained = Player.Prefab("Star");
			// TravelParticle is added to the star prefab itself.
			Build.Add<TravelParticle>(effects.starObtained);
			// The three star anchors are children of the score bar, so they move with it.
			effects.star1 = Build.Obj("Star1", score.scoreBar.transform).transform;
			effects.star2 = Build.Obj("Star2", score.scoreBar.transform).transform;
			effects.star3 = Build.Obj("Star3", score.scoreBar.transform).transform;
			effects.scoreParticlesDestination = score.transform;
			effects.rescueParticlesDestination = game.rescueCounter.transform;
			effects.sceneParent = root;
		}

		// Level types: grids stacked above the first for multi-grid levels (a floor under each stops the neighbour rays),
		// the bonus, blocker, golden and rescue item objects (the level names the rescue looks), the cover, the goal icons
		// and their flying effect, the rescue counter.
		static void GameBlockers(GameManager game, Transform root, LettersSpawner first)
		{
			// Each bonus type gets a prefab named after its enum member, for example "DOUBLE".
			// They are made with playAtOnce false, so each carries a BonusLetter and has no
			// default state.
			LetterType[] bonuses = { LetterType.DOUBLE, LetterType.TRIPLE, LetterType.DOUBLEWORD, LetterType.VERTICAL, LetterType.BOMB, LetterType.CROSS };
			BreakableLetterData[] bonusTypes = Array.ConvertAll(bonuses, t => new BreakableLetterData { type = t, prefab = Effect(t.ToString(), false) });
			Cover cover = Build.Add<Cover>(Player.Prefab("Cover"));
			// The cover's particles are an inactive Played child of the cover prefab.
			cover.particles = Played("CoverParticles", cover.transform);
			GameObject ice = Effect("ICE", false);
			ice.GetComponent<Animator>().AddClip("Crack", 0.3f);
			// This replaces the empty per-type array that Effect gave. ICE maps to the 0.3 s
			// "Crack" clip and ICE_BROKEN to "Play", both on the one ICE animator.
			ice.GetComponent<BonusLetter>().animationsToPlayPerType = new[] { LetterType.ICE, LetterType.ICE_BROKEN }.Select(t =>
				new BonusLetterAnimation { animator = ice.GetComponent<Animator>(), animation = t == LetterType.ICE ? "Crack" : "Play", type = t }).ToArray();
			GameObject rescue1 = Effect("RESCUE1", false), rescue2 = Effect("RESCUE2", false);
			// COCONUT breaks in 2 stages and DOUBLEROCK in 3. ICE and ICE_BROKEN point at the same
			// object. ANCHOR and GOLDEN are bare prefabs.
			var objects = new (LetterType, GameObject)[] { (LetterType.COCONUT, Breakable("COCONUT", 2)), (LetterType.DOUBLEROCK, Breakable("DOUBLEROCK", 3)),
				(LetterType.ICE, ice), (LetterType.ICE_BROKEN, ice), (LetterType.INK, Effect("INK", false)), (LetterType.DOUBLE_INK, Effect("DOUBLE_INK", false)),
				(LetterType.LIFE_PRESERVER, Effect("LIFE_PRESERVER", false)), (LetterType.ANCHOR, Player.Prefab("ANCHOR")), (LetterType.GOLDEN, Player.Prefab("GOLDEN")),
				(LetterType.RESCUE1, rescue1), (LetterType.RESCUE2, rescue2) };
			// The two rescue items get a sprite renderer and a TravelParticle on top of what
			// Effect gave them.
			foreach (GameObject item in new[] { rescue1, rescue2 })
			{
				Build.Add<SpriteRenderer>(item);
				Build.Add<TravelParticle>(item);
			}
			// The type list holds the six bonus entries, then the eleven object entries: 17 in
			// all.
			BreakableLetterData[] types = bonusTypes.Concat(objects.Select(o => new BreakableLetterData { type = o.Item1, prefab = o.Item2 })).ToArray();
			RescueSpriteButtonConfiguration[] looks = { new RescueSpriteButtonConfiguration { type = RescueSprite.SPRITE1, sprite = Placeholder("Rescue1") },
				new RescueSpriteButtonConfiguration { type = RescueSprite.SPRITE2, sprite = Placeholder("Rescue2") } };
			// Exactly three grids. Index 0 reuses the first grid; indexes 1 and 2 are new and
			// inactive.
			game.letterSpawners = new LettersSpawner[3];
			for (int i = 0; i < 3; i++)
			{
				LettersSpawner grid = game.letterSpawners[i] = i == 0 ? first : Build.Add<LettersSpawner>(Inactive("Grid" + i, root));
				// Grids are 6 units apart. With the first at y -3, Grid1 sits at y 3 and Grid2 at
				// y 9.
				grid.transform.position = first.transform.position + new Vector3(0, 6 * i, 0);
				grid.letterPrefab = first.letterPrefab;
				// Every grid gets the same type array, cover and looks, not a copy per grid.
				grid.typePrefabs = types;
				grid.coverPrefab = cover;
				grid.rescueSprites = looks;
				GameObject floor = Build.Obj("Floor", grid.transform);
				// The floor is a 6 by 1 box centred half a unit below the spawner, so its top edge
				// is level with the spawner's origin.
				floor.transform.localPosition = new Vector3(0, -0.5f, 0);
				Build.Add<BoxCollider2D>(floor).size = new Vector2(6, 1);
			}
			GoalIndicator goal = game.goalIndicator;
			// There are four goal pairs for single letter types, then six Collectibles pairs, one
			// per bonus: 10 pairs in all.
			var icons = new (LevelType, LetterType)[] { (LevelType.Ink, LetterType.INK), (LevelType.Ice, LetterType.ICE), (LevelType.Breaker, LetterType.COCONUT),
				(LevelType.GoldenLetters, LetterType.GOLDEN) }.Concat(new[] { LetterType.DOUBLE, LetterType.TRIPLE, LetterType.DOUBLEWORD, LetterType.CROSS,
				LetterType.VERTICAL, LetterType.BOMB }.Select(t => (LevelType.Collectibles, t))).ToArray();
			// The single list grows from 1 to 11 entries, with the score icon first. Icon names
			// come from the enum, for example "INKIcon". The single and double lists each get
			// their own inactive objects for the same pairs.
			goal.iconsSingle = goal.iconsSingle.Concat(icons.Select(i => new GoalIcon { icon = Inactive(i.Item2 + "Icon", goal.containerSingle.transform), type = i.Item1, letterType = i.Item2 })).ToArray();
			goal.iconsDouble = icons.Select(i => new GoalIcon { icon = Inactive(i.Item2 + "Icon", goal.containerDouble.transform), type = i.Item1, letterType = i.Item2 }).ToArray();
			goal.effects.glow = Particles("Glow");
			goal.effects.trail = Particles("Trail");
			// The travel and go-down curves are the same AnimationCurve object.
			goal.effects.travelCurve = goal.effects.goDownCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
			goal.effects.configurations = Array.ConvertAll(Values<LetterType>(), t => new GoalIndicatorEffectsConfig { type = t, color = Color.white });
			// There are two rescue counters, in the order Rescue1, Rescue2.
			game.rescueCounter.counters = new[] { Text("Rescue1", game.rescueCounter.transform, true), Text("Rescue2", game.rescueCounter.transform, true) };
		}

		// A coconut or rock: a blank sprite a stage, the last hit clears it; its particles replay at each hit.
		static GameObject Breakable(string name, int stages)
		{
			GameObject go = Player.Prefab(name);
			BreakableLetter breakable = Build.Add<BreakableLetter>(go);
			breakable.spriteRenderer = Build.Add<SpriteRenderer>(go);
			// Sprites are named by stage, for example COCONUT0 and COCONUT1. The renderer starts
			// on stage 0, so stages must be at least 1 or indexing sprites[0] throws.
			breakable.sprites = Enumerable.Range(0, stages).Select(i => Placeholder(name + i)).ToArray();
			breakable.spriteRenderer.sprite = breakable.sprites[0];
			breakable.particles = Build.Add<ParticleSystem>(Build.Obj("Particles", go.transform));
			return go;
		}

		// An inactive child that plays once it is turned on and then removes itself.
		static GameObject Played(string name, Transform parent)
		{
			GameObject go = Inactive(name, parent);
			Build.Add<AnimationEvents>(go);
			Animator animator = Build.Add<Animator>(go);
			// The clip is 0.5 s with RemoveObject at its end. Because "Play" is the default state,
			// it plays as soon as the object is turned on.
			animator.AddClip("Play", 0.5f, Event("RemoveObject", 0.5f, ""));
			animator.defaultState = "Play";
			return go;
		}

		/// <summary>
		/// This gives the prefab a particle system and a sprite renderer; it is used for the goal's
		/// glow and trail.
		/// </summary>
		static GameObject Particles(string name)
		{
			GameObject go = Player.Prefab(name);
			Build.Add<ParticleSystem>(go);
			Build.Add<SpriteRenderer>(go);
			return go;
		}

		// The word above the grid (its letters from the pool, out of the grid's rays), the confirm and delete buttons.
		static GameObject GameWord(GameManager game, Transform root)
		{
			WordContainer word = Build.Add<WordContainer>(Build.Obj("Word", root));
			word.transform.position = new Vector3(0, 3, 0);
			word.text = Build.Add<TextMesh>(word.gameObject);
			word.lettersContainer = Build.Obj("Letters", word.transform).transform;
			// The word letters are on layer 2 (Ignore Raycast). The same prefab is returned and
			// reused by GameEnd for the best word.
			word.letterPrefab = LetterTemplate("WordLetter", 2);
			// All three materials are made with a null shader and told apart only by their names.
			word.validWordMaterial = new Material((Shader)null) { name = "Valid" };
			word.invalidWordMaterial = new Material((Shader)null) { name = "Invalid" };
			word.defaultWordMaterial = new Material((Shader)null) { name = "Default" };
			// The pool is handed the same word letter prefab.
			Build.Add<LettersPool>(Build.Obj("LettersPool", root)).letterPrefab = word.letterPrefab;
			GameObject confirm = Build.Obj("ConfirmButton", root);
			Build.Add<DefaultButton>(confirm);
			Build.Add<Animator>(confirm);
			// The suggest popover is built before ConfirmButton is added, so that it exists when
			// the button's field is set.
			Popover suggest = Build.Add<Popover>(Inactive("SuggestWordPopover", root));
			Build.UIButton("CloseButton", "CLOSE_BUTTON", suggest.transform, suggest.OnClickCloseButton);
			Build.Add<ConfirmButton>(confirm).suggestWordPopover = suggest;
			OkTapRecognizer buttons = Build.Add<OkTapRecognizer>(Build.Obj("Buttons", root));
			// The OK button is the confirm object itself, not a child of the Buttons object.
			buttons.okButton = confirm;
			buttons.deleteButton = Build.Obj("DeleteButton", buttons.transform);
			buttons.deleteAllButton = Build.Obj("DeleteAllButton", buttons.transform);
			return word.letterPrefab;
		}

		// The goal panel (click hides it; its hide clip sends "GoalHidden"), the goal banner (its clip ends in OnHide) and the praise banner.
		static void GamePopovers(GameManager game, Transform root)
		{
			GoalContainer panel = Build.Add<GoalContainer>(Inactive("GoalPanel", root));
			panel.text = Build.Add<TextMeshPro>(panel.gameObject);
			// Each LevelType gets one Goal, and each Goal's object is named after that type.
			panel.goals = Array.ConvertAll(Values<LevelType>(), t => new Goal { type = t, sprite = Build.Obj(t.ToString(), panel.transform) });
			Build.Add<AnimationEvents>(panel.gameObject);
			Animator animator = Build.Add<Animator>(panel.gameObject);
			animator.AddClip("Show", 0.5f);
			// GoalHidden is broadcast at 0.45 s, 0.05 s before Deactivate at 0.5 s, so it goes out
			// while the panel is still active.
			animator.AddClip("Hide", 0.5f, Event("Broadcast", 0.45f, "GoalHidden"), Event("Deactivate", 0.5f, ""));
			// The Button sits directly on the panel object, which has no Image.
			Build.Add<Button>(panel.gameObject).onClick.AddListener(panel.OnUserClicked);
			game.goalContainer = panel;
			GoalAccomplished done = Build.Add<GoalAccomplished>(Build.Obj("GoalAccomplished", root));
			done.message = Build.Add<TextMeshPro>(done.gameObject);
			done.icons = Array.ConvertAll(Values<LevelType>(), t => new GoalAccomplishedIcon { type = t, icon = Build.Obj(t.ToString(), done.transform) });
			done.animator = Build.Add<Animator>(done.gameObject);
			// OnHide fires at 2 s, the end of the clip.
			done.animator.AddClip("GoalAccomplished", 2, Event("OnHide", 2, ""));
			game.goalAccomplished = done;
			RewardPhrases phrases = Build.Add<RewardPhrases>(Inactive("RewardPhrase", root));
			phrases.text = Build.Add<TextMeshPro>(phrases.gameObject);
			// The two arrays both have three entries and line up by position: 50 with "Great!", 80
			// with "Amazing!", 120 with "Fantastic!".
			phrases.scores = new[] { 50, 80, 120 };
			phrases.phrases = new[] { "Great!", "Amazing!", "Fantastic!" };
			Build.Add<AnimationEvents>(phrases.gameObject);
			// Like the goal panel's hide, this broadcasts at 0.95 s, just before Deactivate at 1
			// s.
			Build.Add<Animator>(phrases.gameObject).AddClip("Show", 1, Event("Broadcast", 0.95f, "RewardPhraseAnimationFinished"), Event("Deactivate", 1, ""));
			game.rewardPhrases = phrases;
			game.levelWindowEvent = Build.Add<LevelWindowEvent>(Inactive("LevelWindowEvent", root));
			Build.UIButton("MapButton", "MAP_BUTTON", game.levelWindowEvent.transform, game.OnExitEvent);
			game.uIBlocker = Inactive("UIBlocker", root);
			// In front of the whole screen: once the level is won, taps reach it instead of the letters and buttons.
			game.uIBlocker.transform.position = new Vector3(0, 0, -5);
			// The 40 by 40 box sits at z -5, between the camera at z -10 and the letters at z 0.
			Build.Add<BoxCollider2D>(game.uIBlocker).size = new Vector2(40, 40);
		}

		// The tutorial (hidden when the level has none): the step's message and OK button, arrows, the light or gradient,
		// the step prefabs, and a matrix of tiles over each grid size whose colliders keep the letters under them from taps.
		static void GameTutorial(GameManager game, TutorialManager tutorial, Transform root, Camera camera)
		{
			tutorial.gameCamera = camera;
			tutorial.hintsPatch = Build.Obj("HintsPatch", root).transform;
			// The hints patch is on layer 2 (Ignore Raycast) with a default-size box collider.
			tutorial.hintsPatch.gameObject.layer = 2;
			Build.Add<BoxCollider2D>(tutorial.hintsPatch.gameObject);
			TutorialMessageContainer message = Build.Add<TutorialMessageContainer>(Build.Obj("Message", tutorial.transform));
			message.message = Build.Add<TextMeshPro>(message.gameObject);
			message.okButton = Build.Obj("OkButton", message.transform);
			// The OK recognizer is on the message object and targets its OkButton child.
			Build.Add<TutorialOkTapRecognizer>(message.gameObject).tutorialOkButton = message.okButton;
			tutorial.messageContainer = message;
			tutorial.arrowPrefab = Player.Prefab("Arrow");
			tutorial.arrowsContainer = Build.Obj("Arrows", tutorial.transform);
			tutorial.prefabContainer = Build.Obj("Prefabs", tutorial.transform);
			tutorial.gradient = Build.Obj("Gradient", tutorial.transform).transform;
			tutorial.lightRenderer = Build.Add<MeshRenderer>(Build.Obj("Light", tutorial.transform));
			// The light renderer starts disabled. Its material has a null shader, and there is a
			// 64 by 64 default texture.
			tutorial.lightRenderer.enabled = false;
			tutorial.lightRenderer.sharedMaterial = new Material((Shader)null) { name = "TutorialLight" };
			tutorial.defaultLightTexture = new Texture2D(64, 64);
			// These read game.letterSpawners[0], which GameBlockers set; this method must run
			// after it.
			tutorial.tiles4by4 = Tiles("Tiles4x4", 4, tutorial.transform, game.letterSpawners[0].transform.position);
			tutorial.tiles5by5 = Tiles("Tiles5x5", 5, tutorial.transform, game.letterSpawners[0].transform.position);
			tutorial.powerUp2PopoverTiles = Build.Obj("PowerUp2PopoverTiles", tutorial.transform);
			// The Clock prefab is registered under the path "TutorialsPrefabs/Clock".
			Player.RegisterPrefab("TutorialsPrefabs/Clock", Player.Prefab("Clock"));
			// This is set last, and GamePowerUps reads it afterwards.
			game.tutorialManager = tutorial;
		}

		// The level's end: the bonus sequence, the won panel (score, stars, longest word), the lost and retry popups with
		// the gold store and no-lives popups they open, pause (button and back key) and the exit popup.
		static void GameEnd(GameManager game, Transform root, GoldStorePopover store, GameObject wordLetter)
		{
			// LevelFinishedAnimations goes on the manager's own object.
			Build.Add<LevelFinishedAnimations>(game.gameObject);
			LevelFinishedPopOut won = game.levelFinishedPopOut = Build.Add<LevelFinishedPopOut>(Build.Obj("LevelFinishedPopOut", root));
			won.levelNumber = Build.Add<TextMeshPro>(Build.Obj("Number", won.transform));
			won.score = Build.Add<TextMeshPro>(Build.Obj("Score", won.transform));
			won.stars = StarsOf(won.transform);
			BestWordScore best = Build.Add<BestWordScore>(Build.Obj("BestWord", won.transform));
			// The best-word object is on layer 2 with a 5 by 1 box.
			best.gameObject.layer = 2;
			best.thisSpriteRenderer = Build.Add<SpriteRenderer>(best.gameObject);
			Build.Add<BoxCollider2D>(best.gameObject).size = new Vector2(5, 1);
			best.lettersContainer = Build.Obj("Letters", best.transform).transform;
			// The best word is drawn with the word letter prefab that GameWord returned.
			best.letterPrefab = wordLetter;
			best.words = Build.Add<TextMeshPro>(Build.Obj("Length", best.transform));
			best.bestRecord = Inactive("Record", best.transform);
			best.gapBetweenLetters = 0.1f;
			Build.UIButton("ContinueButton", "CONTINUE_BUTTON", won.transform, won.OnClickContinue);

			LevelFailedPopover failed = game.levelFailedPopover = Build.Add<LevelFailedPopover>(Inactive("LevelFailedPopover", root));
			failed.description = Build.Add<TextMeshPro>(Build.Obj("Description", failed.transform));
			failed.goldStore = store;
			Build.UIButton("ContinueButton", "CONTINUE_BUTTON", failed.transform, failed.OnClickContinue);
			// No Thanks has two listeners: the popover's close handler is added by UIButton, then
			// game.OnContinueExit is added second.
			Build.UIButton("NoThanksButton", "NO_THANKS_BUTTON", failed.transform, failed.OnClickCloseButton).onClick.AddListener(game.OnContinueExit);
			RetryPopover retry = game.retryPopover = Build.Add<RetryPopover>(Inactive("RetryPopover", root));
			retry.levelNumber = Build.Add<TextMeshPro>(Build.Obj("Number", retry.transform));
			retry.score = Build.Add<TextMeshPro>(Build.Obj("Score", retry.transform));
			// The no-lives popover is built under root, as a sibling of the retry popover rather
			// than its child.
			retry.noLivesPopover = Build.Add<NoLivesPopover>(Inactive("NoLivesPopover", root));
			NoLivesButtons(retry.noLivesPopover, store);
			retry.noLivesPopover.facebookRequestsPopover = FriendsPopover(root);
			Build.UIButton("RetryButton", "RETRY_BUTTON", retry.transform, retry.OnClickRetry);
			Build.UIButton("ExitButton", "EXIT_BUTTON", retry.transform, game.OnExit);

			// Active at the load, so that its back-key action stands from the level's start (the popover hides once started).
			ExitPopover exit = Build.Add<ExitPopover>(Build.Obj("ExitPopover", root));
			// Only this button and the retry popup's Exit call game.OnExit directly.
			Build.UIButton("ExitButton", "EXIT_BUTTON", exit.transform, game.OnExit);
			Build.UIButton("CloseButton", "CLOSE_BUTTON", exit.transform, exit.OnClickCloseButton);
			PausePopover pause = Build.Add<PausePopover>(Inactive("PausePopover", root));
			Build.UIButton("ContinueButton", "CONTINUE_BUTTON", pause.transform, pause.OnClickCloseButton);
			Build.UIButton("ContactButton", "CONTACT_BUTTON", pause.transform, pause.OnContactButtonClick);
			Build.UIButton("FAQButton", "FAQ_BUTTON", pause.transform, pause.OnFAQButtonClick);
			// The pause popover's Exit button opens the exit popover instead of exiting.
			Build.UIButton("ExitButton", "EXIT_BUTTON", pause.transform, exit.Show);
			// The pause button opens the popover through its click listener and also carries a
			// PauseButton that points at the same popover.
			Build.Add<PauseButton>(Build.UIButton("PauseButton", "PAUSE_BUTTON", root, pause.Show).gameObject).pausePopover = pause;
		}

		// The power-up bar under the grid and its crab (the burst clip sends CrabExplodedBubble, then its end), the
		// extra-letters popover (29 letter slots), the hint button and its popover (6, 7, 8 letters), out of the grid's rays.
		static Crab GamePowerUps(GameManager game, Transform root, GoldStorePopover store)
		{
			// This one inactive gold container is shared by the extra-letters popover and the
			// hints popover.
			Popover gold = Build.Add<Popover>(Inactive("GoldContainer", root));
			PowerUpsBar bar = Build.Add<PowerUpsBar>(Build.Obj("PowerUps", root));
			bar.transform.position = new Vector3(0, -5, 0);
			bar.gameManager = game;
			bar.goldStore = store;
			PowerUpType[] types = { PowerUpType.PINCER, PowerUpType.EXTRA_LETTERS, PowerUpType.SHUFFLE };
			bar.powerUps = new PowerUpView[types.Length];
			for (int i = 0; i < types.Length; i++)
			{
				Transform slot = Build.Obj(types[i].ToString(), bar.transform).transform;
				// The three slots are 1.5 units apart: PINCER at x -1.5, EXTRA_LETTERS at 0,
				// SHUFFLE at 1.5.
				slot.localPosition = new Vector3(i * 1.5f - 1.5f, 0, 0);
				PowerUpView view = bar.powerUps[i] = new PowerUpView { type = types[i], lockImage = Build.Obj("Lock", slot) };
				view.powerUp = Build.Obj("PowerUp", slot);
				view.plusImage = Build.Obj("Plus", slot);
				// Only the power-up and plus objects get colliders; the lock and amount objects do
				// not.
				Build.Add<BoxCollider2D>(view.powerUp);
				Build.Add<BoxCollider2D>(view.plusImage);
				view.selectedParticles = Inactive("Selected", slot);
				view.amount = Build.Add<TextMeshPro>(Build.Obj("Amount", slot));
			}
			GameObject holder = Build.Obj("CrabHolder", root);
			holder.transform.position = new Vector3(-3, -5, 0);
			bar.crab = Build.Add<Crab>(Build.Obj("Crab", holder.transform));
			// The bubble offset is one unit below the crab.
			bar.crab.explodeBubbleOffset = new Vector3(0, -1, 0);
			bar.crab.aimParticles = Effect("Aim", true);
			bar.crab.explodeParticles = Effect("Burst", true);
			Animator crab = Build.Add<Animator>(bar.crab.gameObject);
			// Each clip lasts 1 s. crab_powerup sends CrabExplodedBubble halfway, at 0.5 s, and
			// OnExplodeBubbleAnimationFinished at its end. The other two send AnimationFinished at
			// their end.
			crab.AddClip("crab_idle", 1, Event("AnimationFinished", 1, ""));
			crab.AddClip("crab_powerup", 1, Event("CrabExplodedBubble", 0.5f, ""), Event("OnExplodeBubbleAnimationFinished", 1, ""));
			crab.AddClip("crab_powerups_shuffle", 1, Event("AnimationFinished", 1, ""));
			PlayRandomAnimation idle = Build.Add<PlayRandomAnimation>(bar.crab.gameObject);
			// The idle entry uses levelType -1. GameDressing later appends entries that use cast
			// LevelType values.
			idle.animationsToPlay = new[] { new AnimationToPlay { animator = crab, animation = "crab_idle", levelType = -1 } };
			// The two bounds are 5 and 10.
			idle.minTimeToPlay = 5;
			idle.maxTimeToPlay = 10;
			ExtraLettersPopover extra = Build.Add<ExtraLettersPopover>(Inactive("ExtraLettersPopover", root));
			// The extra-letters popover sits at y 20, and the hints popover at y 30.
			extra.transform.position = new Vector3(0, 20, 0);
			Build.Add<Animator>(extra.gameObject).AddClip("Hide", 0.3f);
			extra.goldStore = store;
			extra.goldContainer = gold;
			extra.audio = Build.Add<AudioSource>(extra.gameObject);
			extra.coconut = Build.Obj("Coconut", extra.transform);
			extra.lettersParent = Build.Obj("Letters", extra.transform);
			for (int i = 0; i < 29; i++)
			{
				GameObject go = Build.Obj("ExtraLetter", extra.lettersParent.transform);
				// The slots fill rows of six. Slot 28 goes to (28 % 6, -(28 / 6)) = (4, -4), so
				// the fifth row holds the last five slots.
				go.transform.localPosition = new Vector3(i % 6, -(i / 6), 0);
				Build.Add<TextMeshPro>(go);
				Build.Add<BoxCollider2D>(go);
				// go is declared inside the loop body, so each handler captures its own slot
				// object.
				Build.Add<DefaultButton>(go).EvtOnPressUp += b => extra.LetterSelected(go);
				ExtraLetter letter = Build.Add<ExtraLetter>(go);
				letter.bubble = Build.Obj("Bubble", go.transform);
				letter.more = Build.Obj("More", go.transform);
				Build.Add<TextMeshPro>(Build.Obj("Amount", letter.more.transform));
				Build.Add<SpriteRenderer>(Build.Obj("Back", letter.more.transform));
				Build.Add<SpriteRenderer>(Build.Obj("Plus", letter.more.transform));
			}
			Build.UIButton("CloseButton", "CLOSE_BUTTON", extra.transform, extra.OnClickCloseButton);
			bar.extraLettersPopover = extra;
			// This uses the tutorial manager that GameTutorial stored on game.
			game.tutorialManager.powerUp2Popover = extra;
			HintsPopover hints = Build.Add<HintsPopover>(Inactive("HintsPopover", root));
			hints.transform.position = new Vector3(0, 30, 0);
			hints.goldContainer = gold;
			Transform[] buttons = new Transform[3];
			for (int i = 0; i < 3; i++)
			{
				// length is a new local on each pass, so each handler keeps "6", "7" or "8".
				// Capturing the shared loop variable i instead would give every handler 3, which
				// is "9".
				string length = (6 + i).ToString();
				buttons[i] = Build.Obj("Hint" + length, hints.transform).transform;
				// The hint buttons sit at x 0, 2 and 4 within the popover.
				buttons[i].localPosition = new Vector3(i * 2, 0, 0);
				Build.Add<SpriteRenderer>(Build.Obj("Icon", buttons[i]));
				Build.Add<TextMeshPro>(Build.Obj("Text", buttons[i])).text = length;
				GameObject button = Build.Obj("Button", buttons[i]);
				Build.Add<BoxCollider2D>(button);
				Build.Add<DefaultButton>(button).EvtOnPressUp += b => hints.WordSelected(length);
			}
			// Octopus is the 6-letter hint, fish the 7-letter hint and jelly the 8-letter hint.
			hints.octopusButton = buttons[0];
			hints.fishButton = buttons[1];
			hints.jellyButton = buttons[2];
			Build.UIButton("CloseButton", "CLOSE_BUTTON", hints.transform, hints.OnClickCloseButton);
			WordSuggestionButton hint = Build.Add<WordSuggestionButton>(Build.Obj("HintButton", root));
			hint.transform.position = new Vector3(10, -5, 0);
			Build.Add<BoxCollider2D>(hint.gameObject);
			Build.Add<DefaultButton>(hint.gameObject);
			hint.hintsPopover = hints;
			hint.tutorialManager = game.tutorialManager;
			// The crab is returned for GameDressing's eyes and extra animations.
			return bar.crab;
		}

		// Dressing: the level's decoration set (DecorationsPrefabs/, by level range), the background and score circle that change on
		// hard levels with the hard-level badge, the ground shown under the camera after its first move, the twister over the grid,
		// the bars and counter, the mascot's blinking eyes and its animations meant for a level type (their clips end back on it).
		static void GameDressing(GameManager game, Transform root, Crab crab)
		{
			foreach (string name in new[] { "Sea", "Reef", "Wreck" })
			{
				// All three sets are registered under DecorationsPrefabs/ before the Decoration
				// component is added below.
				Player.RegisterPrefab("DecorationsPrefabs/" + name, DecorationPrefab(name));
			}
			Decoration decoration = Build.Add<Decoration>(Build.Obj("Decoration", root));
			decoration.DefaultContainerPrefabName = "Sea";
			// The ranges 1 to 4 and 5 to 8 do not overlap. Sea is given separately as the default
			// name.
			decoration.decorations = new[] { new DecorationSet { ContainerPrefabName = "Reef", fromLevel = 1, toLevel = 4 },
				new DecorationSet { ContainerPrefabName = "Wreck", fromLevel = 5, toLevel = 8 } };
			GameObject background = Build.Obj("Background", root);
			// The background sits at z 10, behind the grid and HUD at z 0.
			background.transform.position = new Vector3(0, 0, 10);
			HardLevelSpritesOverride backgroundOverride = Build.Add<HardLevelSpritesOverride>(background);
			backgroundOverride.sRenderer = Build.Add<SpriteRenderer>(background);
			backgroundOverride.sRenderer.sprite = Placeholder("Background");
			backgroundOverride.hardLevelSprite = Placeholder("BackgroundHard");
			// This reaches the Hud object from GameHud through the score container's parent.
			Transform hud = game.scoreContainer.transform.parent;
			HardLevelsObjectsManager hard = Build.Add<HardLevelsObjectsManager>(Build.Obj("HardLevel", hud));
			hard.circle = Build.Add<SpriteRenderer>(Build.Obj("Circle", game.scoreContainer.transform));
			hard.circle.sprite = Placeholder("Circle");
			hard.circleHard = Placeholder("CircleHard");
			// The badge must stay at index 0, because the next line puts the HARD_LEVEL caption on
			// the TextMeshPro at that index.
			hard.hardLevelsObjects = new List<GameObject> { Text("Badge", hard.transform, true).gameObject, Build.Obj("Skulls", hard.transform) };
			Build.Caption(hard.hardLevelsObjects[0].GetComponent<TextMeshPro>(), "HARD_LEVEL");
			GameObject ground = Build.Obj("Ground", root);
			// The ground is one unit below the first grid and one unit further back on z.
			ground.transform.position = game.letterSpawners[0].transform.position + new Vector3(0, -1, 1);
			Build.Add<SpriteRenderer>(ground).sprite = Placeholder("Ground");
			Build.Add<Ground>(ground);
			GameObject twister = Build.Obj("Twister", game.letterSpawners[0].transform);
			// The twister is on layer 2 with a 5 by 5 box, and is a child of the first grid.
			twister.layer = 2;
			Build.Add<BoxCollider2D>(twister).size = new Vector2(5, 5);
			Build.Add<TwisterTrigger>(twister);
			GrowingBar bar = Build.Add<GrowingBar>(Build.Obj("GrowingBar", hud));
			Build.Add<SpriteRenderer>(bar.gameObject);
			bar.xMin = -2;
			bar.xMax = 2;
			// The counter hangs under the Gold object made in GameHud.
			GameObject counter = Build.Obj("Counter", game.gold.transform);
			Build.Add<TextMesh>(counter);
			Build.Add<AnimatedCounter>(counter);

			BlinkingEyes eyes = Build.Add<BlinkingEyes>(Build.Obj("Eyes", crab.transform));
			Build.Add<SpriteRenderer>(eyes.gameObject).sprite = Placeholder("EyesOpen");
			eyes.blinkSprite = Placeholder("EyesClosed");
			// The curve goes from 0 at 1.8 s to 1 at 1.9 s.
			eyes.blinkCurve = AnimationCurve.EaseInOut(1.8f, 0, 1.9f, 1);
			// This needs the PlayRandomAnimation that GamePowerUps added to the crab. The list
			// grows from the one idle entry to four: Squid for Ink, Scarf for Ice and Lifebuoy for
			// Rescue.
			PlayRandomAnimation random = crab.GetComponent<PlayRandomAnimation>();
			random.animationsToPlay = random.animationsToPlay.Concat(new[] { (LevelType.Ink, "Squid"), (LevelType.Ice, "Scarf"), (LevelType.Rescue, "Lifebuoy") }.Select(m =>
			{
				GameObject go = Build.Obj(m.Item2, crab.transform);
				Build.Add<AnimationEvents>(go);
				Animator animator = Build.Add<Animator>(go);
				// Each 1 s clip calls SendMessageToParent at its end with the argument
				// "AnimationFinished".
				animator.AddClip("Play", 1, Event("SendMessageToParent", 1, "AnimationFinished"));
				return new AnimationToPlay { animator = animator, animation = "Play", levelType = (int)m.Item1 };
			})).ToArray();
		}

		// A decoration set: light rays, the surface's waves pinned to the top of the view, the scrolling sand, a bubble that
		// floats and wobbles, a fish (its shadow follows it) that swims across once and goes, and the shade.
		static GameObject DecorationPrefab(string name)
		{
			GameObject set = Player.Prefab(name);
			WaterLight light = Build.Add<WaterLight>(Build.Obj("Light", set.transform));
			Build.Add<SpriteRenderer>(light.gameObject).sprite = Placeholder(name + "Light");
			light.minXToAppear = -2;
			light.maxXToAppear = 2;
			light.alphaCurve = light.displacementCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
			light.duration = light.delay = 3;
			light.durationRange = light.delayRange = 1;
			// The chained assignments give the light's curves, timings and ranges equal pairs of
			// values.
			light.alpha = light.displacement = 0.5f;
			GameObject surface = Build.Obj("Surface", set.transform);
			Build.Add<MeshRenderer>(surface);
			WaterWaves waves = Build.Add<WaterWaves>(surface);
			// All four wave settings get the same configuration: change every 1 to 3 s, with
			// values from 0 to 1.
			waves.highPositiveWave = waves.lowPositiveWave = waves.negativeWave = waves.height = new WaterWaveConfiguration { minSecondsToChange = 1, maxSecondsToChange = 3, minValue = 0, maxValue = 1 };
			waves.material = new Material(Shader.Find("Water")) { name = "Water" };
			waves.fallbackMaterial = new Material(Shader.Find("Unlit")) { name = "WaterFallback" };
			// The viewport point (0.5, 1) is the middle of the top edge of the view.
			Build.Add<ViweportCoordinates>(surface).viewportCoordinates = new Vector3(0.5f, 1, 0);
			GameObject sand = Build.Obj("Sand", set.transform);
			Build.Add<MeshRenderer>(sand);
			AnimateTextureOffset offset = Build.Add<AnimateTextureOffset>(sand);
			offset.maxOffset = new Vector2(1, 1);
			offset.amount = 0.1f;
			GameObject bubble = Build.Obj("Bubble", set.transform);
			Build.Add<Rigidbody2D>(bubble);
			// The gravity curve goes from -1 at 0 s to 1 at 4 s.
			Build.Add<ModifyGravity>(bubble).curve = AnimationCurve.EaseInOut(0, -1, 4, 1);
			BubblePhysics physics = Build.Add<BubblePhysics>(bubble);
			physics.objectToMove = Build.Obj("Wobble", bubble.transform);
			// The sprite is on Shape, a grandchild of the bubble under Wobble.
			physics.objectToDeform = Build.Obj("Shape", physics.objectToMove.transform);
			Build.Add<SpriteRenderer>(physics.objectToDeform).sprite = Placeholder("Bubble");
			GameObject fish = Build.Obj("Fish", set.transform);
			Build.Add<SpriteRenderer>(fish).sprite = Placeholder("Fish");
			// The fish's shadow is a sibling of the fish under the set, not its child.
			Build.Add<ApplyTransform>(fish).transformToChange = Build.Obj("FishShadow", set.transform).transform;
			Build.Add<DestroyGameObject>(fish);
			Animator swim = Build.Add<Animator>(fish);
			// The Swim clip lasts 6 s and ends with SelfDestroy. It is the default state, so it
			// starts on its own.
			swim.AddClip("Swim", 6, Event("SelfDestroy", 6, ""));
			swim.defaultState = "Swim";
			GameObject shade = Build.Obj("Shade", set.transform);
			Build.Add<SpriteRenderer>(shade);
			Build.Add<Obscurance>(shade);
			return set;
		}

		// Tiles named Tile_ROW_COLUMN (row 0 at the bottom) on the grid's cells of that size, in front of its letters.
		static Transform Tiles(string name, int size, Transform parent, Vector3 grid)
		{
			Transform matrix = Build.Obj(name, parent).transform;
			for (int row = 0; row < size; row++)
			{
				for (int column = 0; column < size; column++)
				{
					GameObject tile = Build.Obj("Tile_" + row + "_" + column, matrix);
					// For size 4, columns sit at x -1.5 to 1.5 around the grid and rows at y 0.5
					// to 3.5, at z -1. With the grid at (0, -3, 0), Tile_0_0 lands at (-1.5, -2.5,
					// -1). For size 5, x runs from -2 to 2.
					tile.transform.position = grid + new Vector3(column - (size - 1) / 2f, row + 0.5f, -1);
					Build.Add<BoxCollider2D>(tile);
				}
			}
			return matrix;
		}

		// A letter: its text on the object itself, its score on a child; "Hide" ends in HideFinished.
		static GameObject LetterTemplate(string name, int layer)
		{
			GameObject go = Player.Prefab(name);
			go.layer = layer;
			Letter letter = Build.Add<Letter>(go);
			letter.text = Build.Add<TextMeshPro>(go);
			letter.scoreText = Build.Add<TextMeshPro>(Build.Obj("Score", go.transform));
			Build.Add<SpriteRenderer>(go);
			letter.background = go;
			// The 0.9 by 0.9 collider leaves a 0.1 gap between letters in the 1-unit cells.
			Build.Add<BoxCollider2D>(go).size = new Vector2(0.9f, 0.9f);
			Animator animator = Build.Add<Animator>(go);
			animator.AddClip("Show", 0.2f);
			// Show and Hide both last 0.2 s, and Hide's HideFinished fires at its end.
			animator.AddClip("Hide", 0.2f, Event("HideFinished", 0.2f, ""));
			return go;
		}

		// An effect or bonus object whose "Play" clip removes it at its end; played at once, or by BonusLetter.
		static GameObject Effect(string name, bool playAtOnce)
		{
			GameObject go = Player.Prefab(name);
			Build.Add<AnimationEvents>(go);
			Animator animator = Build.Add<Animator>(go);
			animator.AddClip("Play", 0.5f, Event("RemoveObject", 0.5f, ""));
			// With playAtOnce false, no default state is set, and the BonusLetter below is what
			// lists the "Play" clip.
			animator.defaultState = playAtOnce ? "Play" : null;
			if (!playAtOnce)
			{
				BonusLetter bonus = Build.Add<BonusLetter>(go);
				bonus.animationsToPlay = new[] { new BonusLetterAnimation { animator = animator, animation = "Play" } };
				// The per-type, selected and deselected lists all share one empty array.
				bonus.animationsToPlayPerType = bonus.animationsToPlayWhenSelected = bonus.animationsToPlayWhenDeselected = new BonusLetterAnimation[0];
			}
			return go;
		}

		static TextMeshPro Text(string name, Transform parent, bool active)
		{
			TextMeshPro text = Build.Add<TextMeshPro>(Build.Obj(name, parent));
			// Only the badge, goal texts and rescue counters are built active; the word-score and
			// bonus texts start hidden.
			text.gameObject.SetActive(active);
			return text;
		}

		static GameObject Inactive(string name, Transform parent)
		{
			GameObject go = Build.Obj(name, parent);
			// The object is turned off as soon as it is made, before callers add any components to
			// it.
			go.SetActive(false);
			return go;
		}

		static AnimationEvent Event(string function, float time, string parameter)
		{
			// An empty parameter is passed where the called method needs no argument.
			return new AnimationEvent { functionName = function, time = time, stringParameter = parameter };
		}
	}
}
