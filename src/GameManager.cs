/*
 * Runs one level of a word game in a Unity scene. Start copies the selected level, fills each grid
 * spawner with default, special and covered letters, registers goals and subscribes to Messenger
 * events. A submitted word goes through OnWordSubmitted, which scores it, builds timed removal
 * actions with ProcessLetters and CheckNeighbours, passes them to the scheduler and refills the
 * grid with AddLetters. The scheduler then calls back OnLettersRemoved, which decides on a win, a
 * loss or a warning. Grids are played from the highest index down to zero, and
 * CameraTravelToSpawner swaps currentLettersSpawner. The flags gameWon, _waitingForPhrase and
 * _movingToNextGrid gate the end-of-level and grid-change sequences.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// CurrentInstance is set in Start to the manager that started last; nothing in this class clears
/// it.
/// </summary>
public class GameManager : MonoBehaviour {
    public static GameManager CurrentInstance = null;

    public ScoreContainer scoreContainer;
    public LimitContainer limitContainer;
    public LettersSpawner[] letterSpawners;
    public RescueCounter rescueCounter;
    public LetterTapRecognizer letterTapRecognizer;
    public GameObject gold;
    public LevelFinishedPopOut levelFinishedPopOut;
    public LevelFailedPopover levelFailedPopover;
    public RetryPopover retryPopover;
    public GoalContainer goalContainer;
    public GameObject fiveWordsLeft;
    public GoalIndicator goalIndicator;
    public GameObject uIBlocker;
    public RewardPhrases rewardPhrases;
    public GoalAccomplished goalAccomplished;
    public Scheduler scheduler;
    public TutorialManager tutorialManager;
	public Shuffle shuffle;

	/// <summary>
	/// bestW holds the characters of the longest submitted word so far, and BestWS holds its
	/// serialized BestWord. Only UpdateBestWord writes either one.
	/// </summary>
	public string bestW = System.String.Empty;
	public string BestWS = System.String.Empty;


    [HideInInspector]
    public LettersSpawner currentLettersSpawner;
    [HideInInspector]
    public bool recordWord;

    public LevelWindowEvent levelWindowEvent;

    /// <summary>
    /// This is the index into letterSpawners of the grid in play. It starts at numGrids - 1 and is
    /// changed only when CameraTravelToSpawner finishes, reaching 0 on the last grid.
    /// </summary>
    protected int _currentLettersSpawnerIndex;
    protected int wordCount;
    /// <summary>
    /// Both rescue dictionaries get their RESCUE1 and RESCUE2 keys only on Rescue and Bottle
    /// levels. Any code that indexes them assumes one of those level types.
    /// </summary>
    protected Dictionary<LetterType, int> rescuedLetters;
    /// <summary>
    /// This counts the rescue letters already placed on a grid or already queued for spawning that
    /// have not yet reached the ground.
    /// </summary>
    protected Dictionary<LetterType, int> lettersToRescueInGame;
    /// <summary>
    /// This counts golden letters placed so far, both preset in the layout and released by
    /// UpdateTypesToSpawnWithGoldenLetters. The release code compares it against each
    /// configuration's position in the list.
    /// </summary>
    protected int goldenLettersInGame;
    public LevelData level;
    protected GameStatistics statistics;
    public bool gameWon;
    /// <summary>
    /// _waitingForPhrase is true while a reward phrase plays.
    /// _showGoalAccomplishedAfterWaitingForPhrase defers the win popup until that phrase ends.
    /// _levelFinishedAnimationsActive sends OnLettersRemoved to LevelFinishedAnimations instead of
    /// the normal end checks.
    /// </summary>
    protected bool _waitingForPhrase;
    protected bool _showGoalAccomplishedAfterWaitingForPhrase;
    protected bool _levelFinishedAnimationsActive;
    /// <summary>
    /// Bonus types are ordered from strongest to weakest. GetTypeAvailable walks from the requested
    /// type toward the end of this array.
    /// </summary>
    protected LetterType[] typesFallback;
    protected Dictionary<LetterType, int> blockingGoalsRemaining;
    /// <summary>
    /// This offset is measured once from grid 0. Every later camera move places the camera at the
    /// same vertical offset from its target grid.
    /// </summary>
    protected float _distanceOfGridToCamera;
    /// <summary>
    /// This is true from MoveToNextGrid until the camera travel ends. While it is set, taps are
    /// ignored and MoveToNextGrid is not started again.
    /// </summary>
    protected bool _movingToNextGrid;
    
    /// <summary>
    /// Listeners are added before any letter is spawned, so events broadcast while spawning, such
    /// as InitialSpawnFinished, can reach this manager. typesFallback is assigned at the end and
    /// must exist before the first word is submitted.
    /// </summary>
    void Start() {
        CurrentInstance = this;
        _distanceOfGridToCamera = letterSpawners[0].transform.position.y - Camera.main.transform.position.y;
        Messenger.AddListener<List<Letter>, List<UnityEngine.Object>, bool>("WordSubmitted", OnWordSubmitted);
        Messenger.AddListener("LimitReached", OnLimitReached);
        Messenger.AddListener("InitialSpawnFinished", OnInitialSpawnFinished);
        Messenger.AddListener("CongratsMessageHidden", OnCongratsMessageHidden);
        Messenger.AddListener<Letter>("RescueLetterTouchedGround", OnRescueLetterTouchedGround);
        Messenger.AddListener("LevelFinishedAnimationFinished", OnLevelFinishedAnimationFinished);
        Messenger.AddListener("ExtraMoves", OnExtraMoves);
        Messenger.AddListener("ExtraMove", OnExtraMove); 
        Messenger.AddListener<Letter>("OnPowerUpRemovedLetter", OnPowerUpRemovedLetter);
        Messenger.AddListener("LettersRemoved", OnLettersRemoved);
        Messenger.AddListener("RewardPhraseAnimationFinished", OnRewardPhraseAnimationFinished);
        Messenger.AddListener("GoalHidden", OnGoalHidden);
        Messenger.AddListener<Letter>("LetterTapped", OnLetterTapped);
		Messenger.AddListener("Shuffle", OnShuffle);

        WordsManager.Instance.Reset();

        // Later in-level edits, such as extra words added to wordsLimit or a new maxScore, are
        // made on the object returned by Copy, not on selectedLevel itself.
        level = LevelsManager.Instance.selectedLevel.Copy();
        limitContainer.SetLimitForLevel(level);
        // Taps stay off until OnInitialSpawnFinished turns them back on.
        letterTapRecognizer.enabled = false;

        wordCount = 0;
        rescuedLetters = new Dictionary<LetterType, int>();
        lettersToRescueInGame = new Dictionary<LetterType, int>();
        goldenLettersInGame = 0;
        statistics = new GameStatistics();
        levelFinishedPopOut.gameObject.SetActive(false);
        ScoreManager.Instance.gameManager = this;

        DifficultyManager.Instance.level = level;

        // Rescue and Bottle levels start both rescue types at zero. Rescue letters found in the
        // layout below increase lettersToRescueInGame.
        if(level.type == LevelType.Rescue || level.type == LevelType.Bottle) {
            rescuedLetters.Add(LetterType.RESCUE1, 0);
            rescuedLetters.Add(LetterType.RESCUE2, 0);
            lettersToRescueInGame.Add(LetterType.RESCUE1, 0);
            lettersToRescueInGame.Add(LetterType.RESCUE2, 0);
            rescueCounter.Initialize(level.rescueConfig);
            rescueCounter.SetCounter(rescuedLetters, level.rescueConfig);
            rescueCounter.Show();
        }
        else {
            rescueCounter.Hide();
            if(level.type == LevelType.Collectibles) {
                // Each unit of configuration.amount adds one goal, and all of them are put on grid
                // index 0.
                foreach(CollectibleConfig configuration in level.collectiblesConfig.configurations) {
                    for(int i = 0; i < configuration.amount; i++) {
                        goalIndicator.AddGoal(configuration.type, 0);
                    }
                }
            }
            else if(level.type == LevelType.GoldenLetters) {
                // Golden levels use a single goal whose count is the number of golden-letter
                // configurations.
                goalIndicator.AddGoal(LetterType.GOLDEN, 0, level.goldenLettersConfig.configurations.Count);
            }
        }

        // Play always starts on the spawner with the highest index.
        _currentLettersSpawnerIndex = level.numGrids - 1;
        currentLettersSpawner = letterSpawners[_currentLettersSpawnerIndex];
        
        // Grids are filled top-down, matching the order in which they are played.
        for (int spawnerIndex = level.numGrids - 1; spawnerIndex >= 0; spawnerIndex--) {
            LettersSpawner spawner = letterSpawners[spawnerIndex];
            spawner.gameObject.SetActive(true);
            List<LetterType> lettersData = new List<LetterType>();
            List<LetterCoverType> letterCoverDatas = new List<LetterCoverType>();
            
            for(int i = 0; i < spawner.maxLetters; i++) {
                // Layout coordinates use global rows, and each grid covers gridSize rows. For
                // example, with gridSize 5, spawnerIndex 1 and cell i 7, row = 7/5 + 1*5 = 6 and
                // column = 7%5 = 2.
                int row = i / level.gridSize + spawnerIndex * level.gridSize;
                int column = i % level.gridSize;
                bool containsSpecialLetter = false;
                // The break means only the first special letter matching a cell is used.
                foreach(SpecialLetter specialLetter in level.specialLetters) {
                    if(row == specialLetter.row && column == specialLetter.column) {
                        lettersData.Add(specialLetter.type);
                        // The branches are exclusive. On Rescue or Bottle levels, only RESCUE
                        // letters are counted here, and other blockers fall through to the goal
                        // branch. On GoldenLetters levels, every special letter takes the golden
                        // branch, so blockers there never become goals. Collectibles levels add
                        // blocker goals only when collectBlockers is set.
                        if((level.type == LevelType.Rescue || level.type == LevelType.Bottle) 
                            && (specialLetter.type == LetterType.RESCUE1 || specialLetter.type == LetterType.RESCUE2)) {
                            lettersToRescueInGame[specialLetter.type]++;
                        }
                        else if(level.type == LevelType.GoldenLetters) {
                            if(specialLetter.type == LetterType.GOLDEN) {
                                goldenLettersInGame++;
                            }
                        }
                        else if(level.type != LevelType.Collectibles || level.collectiblesConfig.collectBlockers) {
                            LetterType missionType = LetterType.DEFAULT;
                            // DOUBLE_INK counts as an INK goal and ICE_BROKEN as an ICE goal.
                            // Types with no mapping, such as DOUBLEROCK, add no goal.
                            if(specialLetter.type == LetterType.DOUBLE_INK || specialLetter.type == LetterType.INK) {
                                missionType = LetterType.INK;
                            }
                            else if(specialLetter.type == LetterType.ICE || specialLetter.type == LetterType.ICE_BROKEN) {
                                missionType = LetterType.ICE;
                            }
                            else if(specialLetter.type == LetterType.COCONUT) {
                                missionType = LetterType.COCONUT;
                            }
                            if(missionType != LetterType.DEFAULT){
                                goalIndicator.AddGoal(missionType, spawnerIndex);
                            }  
                        }
                        containsSpecialLetter = true;
                        break;
                    }
                }

                // A cell may have a cover and a special letter at the same time. Covers are looked
                // up separately, and the first match wins.
                bool coverDataAdded = false;
                foreach(CoverData cover in level.covers) {
                    if(row == cover.row && column == cover.column) {
                        letterCoverDatas.Add(cover.type);
                        coverDataAdded = true;
                        break;
                    }
                }
                // Exactly one entry is added to each list for every cell, so both lists stay
                // aligned with the cell index i.
                if(!containsSpecialLetter) {
                    lettersData.Add(LetterType.DEFAULT);
                }
                if(!coverDataAdded) {
                    letterCoverDatas.Add(LetterCoverType.NONE);
                }
            }

            // Initialize the tutorial manager
         
            if (spawnerIndex == level.numGrids -1 ){
                tutorialManager.Initialize(spawner);
            }

            // Spawn letters
            if(level.numGrids == 1) {
                spawner.SpawnLetters(lettersData, letterCoverDatas);
              Messenger.Broadcast<Vector3>("CameraIsMoving", Camera.main.transform.position);
            }
            else {
               spawner.StaticSpawn(lettersData, letterCoverDatas);
            }
        }
        goalContainer.Show(level);

        goalIndicator.UpdateGoal();

        // LevelLoaded is broadcast here only if WordsManager was already initialized. Otherwise,
        // this method does not raise it.
        if(WordsManager.Instance.IsInitialized()) {
			OnWordsLoaded();
		}

        typesFallback = new LetterType[] { LetterType.DOUBLEWORD, LetterType.CROSS, LetterType.BOMB, LetterType.VERTICAL, LetterType.TRIPLE, LetterType.DOUBLE };
    }


 

    /// <summary>
    /// Leaves the level. AllLivesSpent is broadcast with the statistics when no lives remain, and
    /// then PlayerExitGame. Event levels broadcast EventLoseCheckpoint and reset the event position
    /// in LevelsManager, choosing between two fixed pairs of values by whether level.number exceeds
    /// 4. They then load MapEvent; other levels load Map. The parent object is passed to LoadLevel.
    /// </summary>
    public void OnExit() {
        if(LivesManager.Instance.livesAvailable == 0) {
            Messenger.Broadcast<GameStatistics>("AllLivesSpent", statistics);
        }
        Messenger.Broadcast("PlayerExitGame");

        if (level.isEvent) {
            Messenger.Broadcast<LevelData>("EventLoseCheckpoint", level);

            if (level.number > 4) {
                LevelsManager.Instance.RemoveLevelEventAt(level, 6);
                LevelsManager.Instance.currentUserLevel = 5;

            }
            else {
                LevelsManager.Instance.RemoveLevelEventAt(level, 0);
                LevelsManager.Instance.currentUserLevel = 0;
            }

            LoadingManager.Instance.LoadLevel("MapEvent", this.transform.parent.gameObject);
        }
        else {
            LoadingManager.Instance.LoadLevel("Map",this.transform.parent.gameObject);
        }
    }

    /// <summary>
    /// Same life check and broadcast as OnExit, but it always loads MapEvent and makes no changes
    /// in LevelsManager.
    /// </summary>
    public void OnExitEvent() {
        if (LivesManager.Instance.livesAvailable == 0) {
            Messenger.Broadcast<GameStatistics>("AllLivesSpent", statistics);
        }
        Messenger.Broadcast("PlayerExitGame");
        LoadingManager.Instance.LoadLevel("MapEvent", this.transform.parent.gameObject);
    }

    /// <summary>
    /// Event levels open the event map window; other levels show the retry popover with this game's
    /// statistics.
    /// </summary>
    public void OnContinueExit() {
        if (level.isEvent) {
            levelWindowEvent.ShowMap();
        }
        else {
            retryPopover.Show(level, statistics);
        }
    }

    /// <summary>
    /// Removes every handler that Start added, one for one. The ScoreManager back-reference set in
    /// Start is cleared only if an instance still exists.
    /// </summary>
    void OnDestroy() {
        Messenger.RemoveListener<List<Letter>, List<UnityEngine.Object>, bool>("WordSubmitted", OnWordSubmitted);
        Messenger.RemoveListener("LimitReached", OnLimitReached);
        Messenger.RemoveListener("InitialSpawnFinished", OnInitialSpawnFinished);
        Messenger.RemoveListener<Letter>("RescueLetterTouchedGround", OnRescueLetterTouchedGround);
        Messenger.RemoveListener("CongratsMessageHidden", OnCongratsMessageHidden);
        Messenger.RemoveListener("LevelFinishedAnimationFinished", OnLevelFinishedAnimationFinished);
        Messenger.RemoveListener("ExtraMoves", OnExtraMoves);
        Messenger.RemoveListener("ExtraMove", OnExtraMove);
        Messenger.RemoveListener<Letter>("OnPowerUpRemovedLetter", OnPowerUpRemovedLetter); 
        Messenger.RemoveListener("LettersRemoved", OnLettersRemoved);
        Messenger.RemoveListener("RewardPhraseAnimationFinished", OnRewardPhraseAnimationFinished);
        Messenger.RemoveListener("GoalHidden", OnGoalHidden);
        Messenger.RemoveListener<Letter>("LetterTapped", OnLetterTapped);
        Messenger.RemoveListener("Shuffle", OnShuffle);

        if(ScoreManager.Instance != null)
            ScoreManager.Instance.gameManager = null;
    }

    /// <summary>
    /// This is ignored once the level is won. On Collectibles levels, only letter types listed in
    /// the configurations clear a goal. On GoldenLetters levels, only GOLDEN letters do. The goal
    /// is removed on the grid in play, and completion is checked right after.
    /// </summary>
    void OnLetterRemoved(Letter letter) {
        if(!gameWon) {
            if(level.type == LevelType.Collectibles) {
                foreach(CollectibleConfig configuration in level.collectiblesConfig.configurations) {
                    if(configuration.type == letter.type) {
                        goalIndicator.RemoveGoal(letter.type, _currentLettersSpawnerIndex, letter.transform);
                        CheckGoalCompletion();
                        break;
                    }
                }
            }
            else if(level.type == LevelType.GoldenLetters) {
                if(letter.type == LetterType.GOLDEN) {
                    goalIndicator.RemoveGoal(letter.type, _currentLettersSpawnerIndex, letter.transform);
                    CheckGoalCompletion();
                }
            }
        }		
	}

	void OnShuffle() {
		shuffle.ShuffleSpawner (currentLettersSpawner);
	}

    /// <summary>
    /// Taps are ignored for letters on other grids and while the camera is moving between grids.
    /// </summary>
    void OnLetterTapped(Letter letter) {
        if(currentLettersSpawner.ContainsLetter(letter) && !_movingToNextGrid) {
            letter.Select();
        }
    }

    /// <summary>
    /// This re-enables tapping, which Start turned off. Countdown levels also start their timer
    /// only at this point.
    /// </summary>
    void OnInitialSpawnFinished() {
        letterTapRecognizer.enabled = true;
        if(level.type == LevelType.Countdown) {
            limitContainer.StartTimer();
        }
    }

    /// <summary>
    /// The scheduler calls this once the removal actions of a word have run. It releases the hold
    /// set in OnWordSubmitted.
    /// </summary>
    void OnLettersRemoved() {
        currentLettersSpawner.SetHold(false);
        if(_levelFinishedAnimationsActive) {
            GetComponent<LevelFinishedAnimations>().LettersRemoved();
        }
        else {
            // Checks run in a fixed order: score goal first, then the rescue pending case, then
            // the word limit. A word that reaches the score goal on the last allowed word
            // therefore wins rather than fails.
            bool scoreLevel = level.type == LevelType.Countdown || level.type == LevelType.Score;
            if(scoreLevel && scoreContainer.score >= level.scoreGoal) {
                OnGoalReached();
            }

            else if((level.type == LevelType.Rescue || level.type == LevelType.Bottle) && AllItemsRescuedOrAboutToBeRescued()) {
            }
            else {
                // The five-words warning plays only when exactly five words remain. For example,
                // with wordsLimit 20 it plays after the fifteenth word; countdown levels compute
                // it the same way.
                if(level.type != LevelType.Countdown && (wordCount >= level.wordsLimit) && !gameWon) {
                    OnLimitReached();
                }
                else if(level.wordsLimit - wordCount == 5 && !gameWon) {
                    fiveWordsLeft.GetComponent<Animator>().Play("tequedan5");
                }
            }
        }
    }

    /// <summary>
    /// Normal words come with orderedLetters that may mix Letter and ExtraLetter objects. Power-up
    /// removals pass null and countAsWord false, so they score but use no word. letters must not
    /// hold the same Letter twice, because initTimes.Add would throw.
    /// </summary>
    void OnWordSubmitted(List<Letter> letters, List<UnityEngine.Object> orderedLetters, bool countAsWord) {
        
        if(countAsWord) {
            wordCount++;
            statistics.IncrementWords(letters.Count);
            if(level.type != LevelType.Countdown) {
                limitContainer.SetWordCount(wordCount, level.wordsLimit);
            }
        }
        List<Letter> localExtraLetters = new List<Letter>();
        // CalculateWordScore fills localExtraLetters through its out parameter, replacing the
        // empty list created just above. The score is added before any letter leaves the grid.
        int score = ScoreManager.Instance.CalculateWordScore(letters, out localExtraLetters).Total();
        scoreContainer.Add(score, true);

        UpdateBestWord(statistics.score,orderedLetters, localExtraLetters);
        FacebookManager.Instance.SaveWordScore(score, orderedLetters, localExtraLetters);

        // A reward phrase is not started during the level-finished animations. When one starts, a
        // win in the meantime waits for it.
        if(!_levelFinishedAnimationsActive && rewardPhrases.ShowPhrase(score)) {
            _waitingForPhrase = true;
        }

        // Every submitted letter starts at time zero. ProcessLetters then staggers them by its own
        // accumulated delay.
        Dictionary<Letter, float> initTimes = new Dictionary<Letter, float>();
        foreach(Letter letter in letters) {
            initTimes.Add(letter, 0);
        }
        List<ScheduledAction> actions = ProcessLetters(letters, new List<Letter>(), initTimes, true);

        int extraLettersCount = 0;
        foreach(Letter letter in letters) {
            // COCONUT, DOUBLEROCK and DOUBLE_INK stay on the grid after a hit, so they are counted
            // to reduce the number of new letters AddLetters spawns.
            if(letter.type == LetterType.COCONUT || letter.type == LetterType.DOUBLEROCK || letter.type == LetterType.DOUBLE_INK) {
                extraLettersCount++;
            }
            List<ScheduledAction> nextLetterActions = CheckNeighbours(letter);
            actions.AddRange(nextLetterActions);
        }

        // The spawner is held until the scheduler finishes and OnLettersRemoved releases it.
        currentLettersSpawner.SetHold(true);
        scheduler.Execute(actions, OnLettersRemoved);

        // The refill size comes from orderedLetters when present, which can include letters not on
        // the grid, and from letters otherwise.
        int lettersCount = orderedLetters != null ? orderedLetters.Count : letters.Count;
        AddLetters(lettersCount, extraLettersCount);

    }

    void UpdateBestWord(int score ,List<UnityEngine.Object> letters, List<Letter> extraLetters) 
    {
        // A null list, as on the power-up path, leaves the best word unchanged.
        if (letters != null)
        {
            // Keeps the longest word and its serialized letters (BestWS); ties replace the earlier
            // one. On length alone, ExtraLetter entries count toward the best word.
            if (letters.Count >= bestW.Length)
            {
                bestW = string.Empty;
                foreach (UnityEngine.Object letter in letters)
                {
                    if (letter is Letter)
                    {
                        bestW += (letter as Letter).letter;
                    }
                    else
                    {
                        bestW += (letter as ExtraLetter).letter;
                    }
                }

                BestWord bestWord = new BestWord();
                // Indexes past letters.Count read from extraLetters. For example, a 4-letter word
                // with 2 extra letters maps i 0 to 3 to the word and i 4 and 5 to extraLetters 0
                // and 1.
                for (int i = 0; i < letters.Count + extraLetters.Count; i++) 
                {
                    UnityEngine.Object letter = (i >= letters.Count) ? extraLetters[i - letters.Count] : letters[i];
                    BestWordLetter bestWordLetter = new BestWordLetter();
                    if (letter is Letter) 
                    {
                        Letter gridLetter = (Letter)letter;
                        bestWordLetter.position = new Vector2(gridLetter.transform.position.x, gridLetter.transform.position.y);
                        bestWordLetter.type = gridLetter.type;
                        bestWordLetter.letter = gridLetter.letter;
                        bestWordLetter.score = gridLetter.score;
                    }
                    else 
                    {
                        ExtraLetter extraLetter = (ExtraLetter)letter;
                        bestWordLetter.position = new Vector2(extraLetter.transform.position.x, extraLetter.transform.position.y);
                        // Non-grid letters are stored as DEFAULT with score 0. Only grid letters
                        // keep their real type and score.
                        bestWordLetter.type = LetterType.DEFAULT;
                        bestWordLetter.letter = extraLetter.letter;
                        bestWordLetter.score = 0;
                    }
                    if (i >= letters.Count)
                        bestWord.extraLetters.Add(bestWordLetter);
                    else
                        bestWord.letters.Add(bestWordLetter);
                }
                BestWS = bestWord.Serialize();
            }
        }
    }

    /// <summary>
    /// A cover takes the first part of the hit and is dropped, and the letter is then handled by
    /// type. Blockers are cleared outright by RemoveLetter, a life preserver is removed, and an
    /// anchor is left alone. Any other letter goes through OnWordSubmitted as a one-letter word
    /// that uses no word count, so it scores, hits its neighbours and is refilled.
    /// waitingToBeRemoved is cleared in every branch.
    /// </summary>
    void OnPowerUpRemovedLetter(Letter letterSelected) {
        if(letterSelected.coverType != LetterCoverType.NONE) {
            letterSelected.cover.Hit();
            letterSelected.coverType = LetterCoverType.NONE;
        }

        if(letterSelected.type == LetterType.COCONUT || letterSelected.type == LetterType.DOUBLEROCK) {
            RemoveLetter(letterSelected);
        }
        else if(letterSelected.type == LetterType.ICE || letterSelected.type == LetterType.ICE_BROKEN) {
            RemoveLetter(letterSelected);
        }
        else if(letterSelected.type == LetterType.DOUBLE_INK || letterSelected.type == LetterType.INK) {
            RemoveLetter(letterSelected);
        }
        else if(letterSelected.type == LetterType.LIFE_PRESERVER) {
            RemoveLifePreserver(letterSelected);
        }
        else if(letterSelected.type != LetterType.ANCHOR)
        {
            List<Letter> lettersSelectedTemp = new List<Letter>();
            lettersSelectedTemp.Add(letterSelected);
            OnWordSubmitted(lettersSelectedTemp, null, false);
        }
        letterSelected.waitingToBeRemoved = false;
    }

    void OnGoalReached() {
        // Setting gameWon blocks later failure in OnLimitReached and goal updates in
        // OnLetterRemoved. It also stops the word-limit checks in OnLettersRemoved.
        gameWon = true;
        uIBlocker.SetActive(true);
        // Rescue and Bottle wins wait 1 second before the popup. Other level types show it at
        // once.
        float timeToShowGoalAccomplished = (level.type == LevelType.Rescue || level.type == LevelType.Bottle) ? 1 : 0;
        // If a reward phrase is still playing, OnRewardPhraseAnimationFinished shows the popup
        // later with no delay.
        if(_waitingForPhrase) {
            _showGoalAccomplishedAfterWaitingForPhrase = true;
        }
        else {
            ShowGoalAccomplished(timeToShowGoalAccomplished);
        }
    }

    void ShowGoalAccomplished(float timeToShowGoalAccomplished) {
        // Show is invoked by name after the given delay. The statistics are filled and GameWon is
        // broadcast at once; remaining words are clamped so they never go below zero.
        goalAccomplished.Invoke("Show", timeToShowGoalAccomplished);
        statistics.score = scoreContainer.score;
        statistics.remainingWords = Mathf.Max(level.wordsLimit - wordCount, 0);        
        Messenger.Broadcast<GameStatistics>("GameWon", statistics);
    }

    /// <summary>
    /// From now on, OnLettersRemoved forwards to LevelFinishedAnimations instead of running the
    /// end-of-level checks.
    /// </summary>
    void OnCongratsMessageHidden() {
        _levelFinishedAnimationsActive = true;
        GetComponent<LevelFinishedAnimations>().Animate();
    }

    /// <summary>
    /// This does nothing once the level is won. Otherwise it stops the timer and records the score,
    /// remaining words and completion percentage before GameFailed is broadcast and the failure
    /// popover opens.
    /// </summary>
    protected virtual void OnLimitReached() {
        if(!gameWon) {
            limitContainer.StopTimer();
            statistics.score = scoreContainer.score;
            statistics.remainingWords = Mathf.Max(level.wordsLimit - wordCount, 0);
            statistics.completionPercentage = GetCompletionPercentage();
            Messenger.Broadcast<GameStatistics>("GameFailed", statistics);
            levelFailedPopover.Show();
                        
        }
    }

    /// <summary>
    /// A rescue letter that reaches the bottom of grid 0 counts as saved. It is replaced by one new
    /// letter, which may itself be a newly released rescue item. The level is won only when both
    /// types match their targets exactly.
    /// </summary>
    void OnRescueLetterTouchedGround(Letter letter) {
        if(letterSpawners[0].ContainsLetter(letter)) {
            rescuedLetters[letter.type]++;
            lettersToRescueInGame[letter.type]--;
            rescueCounter.SetCounter(rescuedLetters, level.rescueConfig);
            currentLettersSpawner.RemoveLetter(letter);
            List<LetterType> spawnTypes = new List<LetterType>() {
                LetterType.DEFAULT
            };
            if(level.type == LevelType.Rescue || level.type == LevelType.Bottle) {
                spawnTypes = UpdateTypesToSpawnWithRescueItems(spawnTypes);
            }
            currentLettersSpawner.SpawnLetters(spawnTypes);

            bool typeACompleted = rescuedLetters[LetterType.RESCUE1] == level.rescueConfig.numItemsToRescue[LetterType.RESCUE1];
            bool typeBCompleted = rescuedLetters[LetterType.RESCUE2] == level.rescueConfig.numItemsToRescue[LetterType.RESCUE2];
            if(typeACompleted && typeBCompleted) {
                OnGoalReached();
            }
        }
        else {
            // A rescue letter leaving a higher grid is handed to the spawner one index below, so
            // the grid in play must not be grid 0 here. When no rescue letters remain on this
            // grid, play moves down; otherwise one DEFAULT letter fills the gap.
            currentLettersSpawner.RemoveRescueLetter(letter);
            LettersSpawner nextSpawner = letterSpawners[_currentLettersSpawnerIndex - 1];
            nextSpawner.AddLetter(letter);
            if(currentLettersSpawner.RemainingRescueLetters() == 0) {
                MoveToNextGrid();
            }
            else {
                List<LetterType> spawnTypes = new List<LetterType>() {LetterType.DEFAULT};
                currentLettersSpawner.SpawnLetters(spawnTypes);
            }
        }
    }

    /// <summary>
    /// Runs after the finishing animations. A map progression flag, separate for event levels, is
    /// set when the stored maxScore is not positive. The level is saved with a new star count only
    /// when the new game score is higher. One life is restored if below the maximum. Event levels
    /// return to the map after 2 seconds instead of showing the popup.
    /// </summary>
    protected virtual void OnLevelFinishedAnimationFinished() {
        statistics.score = scoreContainer.score;
        int newScore = ScoreManager.Instance.GameScore(statistics);
        if(level.maxScore <= 0) {
			if(level.isEvent) {
				MultiUserPlayerPrefs.SetInt("AnimateMapProgressionEvent", 1);
			}
			else {
				MultiUserPlayerPrefs.SetInt("AnimateMapProgression", 1);
			}
        }
        if(level.maxScore < newScore) {
            level.maxScore = newScore;
            level.stars = ScoreManager.Instance.NumStars(level, newScore);
			LevelsManager.Instance.SaveLevel(level);



        }

        Debug.Log("[LevesManager] " + LivesManager.Instance.livesAvailable + " vidas disponibes < " + LivesManager.maxLives);
        if (LivesManager.Instance.livesAvailable < LivesManager.maxLives)
        {
            Debug.Log("[LevesManager] Se ha recuperado una vida.");
            LivesManager.Instance.AddLive();
        }
        else
        {
            Debug.Log("[LevesManager] Las vidas ya estan al maximo.");
        }

        if (level.isEvent) {
            StartCoroutine(LoadLevelDelay()); // When is event level do not show level Finished
        }
        else {
            levelFinishedPopOut.gameObject.SetActive(true);
            levelFinishedPopOut.Show(level, statistics);
        }
    }

    /// <summary>
    /// Waits 2 seconds of scaled time, then loads the event map.
    /// </summary>
    IEnumerator LoadLevelDelay() {
        yield return new WaitForSeconds(2);
        LoadingManager.Instance.LoadLevel("MapEvent", this.transform.parent.gameObject);
    }

    /// <summary>
    /// Waits 2 seconds, then runs the full OnExit sequence.
    /// </summary>
    IEnumerator OnExitDelay() {
        yield return new WaitForSeconds(2);
        OnExit();
    }

    /// <summary>
    /// Countdown levels get AddExtraTime(30), and other levels get 5 more words. ContinueGame is
    /// then broadcast with the completion percentage.
    /// </summary>
    void OnExtraMoves() {
        if(level.type == LevelType.Countdown) {
            limitContainer.AddExtraTime(30);
        }
        else {
            level.wordsLimit += 5;
            limitContainer.SetWordCount(wordCount, level.wordsLimit);
        }
        Messenger.Broadcast<float>("ContinueGame", GetCompletionPercentage());
    }

    /// <summary>
    /// Adds one word to the limit on any level type, including countdown levels.
    /// </summary>
    void OnExtraMove() {
        level.wordsLimit += 1;
        limitContainer.SetWordCount(wordCount, level.wordsLimit);
    }

    /// <summary>
    /// Returns a completion fraction that is not clamped: score levels can pass 1, and unlisted
    /// types return 0. For example, score 750 with goal 1000 gives 0.75. On Bottle levels with 3
    /// grids, index 2 gives 1/3 and index 1 gives 2/3.
    /// </summary>
    protected float GetCompletionPercentage() {
        float completionPercentage = 0;
        if(level.type == LevelType.Score || level.type == LevelType.Countdown) {
            completionPercentage = (float) scoreContainer.score / level.scoreGoal;
        }
        else if(level.type == LevelType.Ice || level.type == LevelType.Ink || level.type == LevelType.Breaker
            || level.type == LevelType.Collectibles || level.type == LevelType.GoldenLetters) {
            completionPercentage = goalIndicator.CompletionPercentage();
        }
        else if(level.type == LevelType.Rescue) {
            // Rescue completion adds up both rescue types; for example, 3 saved out of 4 needed
            // gives 0.75.
            float totalLettersToRescue = level.rescueConfig.numItemsToRescue[LetterType.RESCUE1] + level.rescueConfig.numItemsToRescue[LetterType.RESCUE2];
            float totalLettersRescued = rescuedLetters[LetterType.RESCUE1] + rescuedLetters[LetterType.RESCUE2];
            completionPercentage = totalLettersRescued / totalLettersToRescue;
        }
        else if(level.type == LevelType.Bottle) {
            completionPercentage = level.numGrids - _currentLettersSpawnerIndex;
            completionPercentage /= level.numGrids;
        }
        return completionPercentage;
    }

    void OnWordsLoaded() {
        Messenger.Broadcast("LevelLoaded");
    }

    void OnRewardPhraseAnimationFinished() {
        // If a win arrived while the phrase played, its popup is shown now with no delay and the
        // pending flag is cleared.
        _waitingForPhrase = false;
        if(_showGoalAccomplishedAfterWaitingForPhrase) {
            ShowGoalAccomplished(0);
            _showGoalAccomplishedAfterWaitingForPhrase = false;
        }
    }

    /// <summary>
    /// On multi-grid levels, the camera pans from its current position to the top grid with no
    /// delay. StopAllCoroutines also cancels any other coroutine of this manager, such as a running
    /// camera travel.
    /// </summary>
    void OnGoalHidden() {
        StopAllCoroutines();
        if(level.numGrids > 1) {
            StartCoroutine(CameraTravelToSpawner(level.numGrids - 1, 0.0f));
        }
    }

    /// <summary>
    /// The whole level is won only on grid 0. On any other grid, a finished grid goal schedules
    /// MoveToNextGrid after 2 seconds, invoked by name.
    /// </summary>
    void CheckGoalCompletion() {
        if(_currentLettersSpawnerIndex == 0 && goalIndicator.GoalCompleted()) {
            OnGoalReached();
        }
        else if(goalIndicator.GridGoalCompleted(_currentLettersSpawnerIndex)) {
            Invoke("MoveToNextGrid", 2.0f);
        }
    }

    void MoveToNextGrid() {
        // The flag makes repeated calls do nothing until CameraTravelToSpawner clears it.
        if(!_movingToNextGrid) {
            _movingToNextGrid = true;
            LettersSpawner nextSpawner = letterSpawners[_currentLettersSpawnerIndex - 1];
            // The lower grid is given a link to the grid being left before the camera moves, and
            // the travel waits 0.4 seconds.
            nextSpawner.SetPreviousSpawner(currentLettersSpawner);
            StopAllCoroutines();
            StartCoroutine(CameraTravelToSpawner(_currentLettersSpawnerIndex - 1, 0.4f));
        }
    }

    /// <summary>
    /// Refills the grid after a word: numLetters cells emptied minus numLetterShouldStay blockers
    /// that remain. Long words turn one new letter into a bonus letter. For example, a 5-letter
    /// word with one coconut gives 4-1 = 3 defaults plus one TRIPLE or weaker bonus, so 4 new cells
    /// are filled. A negative count spawns neither a bonus nor defaults.
    /// </summary>
    void AddLetters(int numLetters, int numLetterShouldStay) {
        List<LetterType> typesToSpawn = new List<LetterType>();
        int letterManuallyAdded = 0;

        switch(numLetters) {
            case 1:
            case 2:
            case 3:
                letterManuallyAdded = numLetters - numLetterShouldStay;
                break;
            // For a 4-letter word, an unavailable DOUBLE is replaced by one more default letter,
            // so the count stays 4.
            case 4:
                letterManuallyAdded = 3 - numLetterShouldStay;
                if(letterManuallyAdded >= 0) {
                    if(level.typesAvailable[LetterType.DOUBLE]) {
                        typesToSpawn.Add(LetterType.DOUBLE);
                    }
                    else {
                        letterManuallyAdded++;
                    }
                }
                break;
            case 5:
                letterManuallyAdded = 4 - numLetterShouldStay;
                if(letterManuallyAdded >= 0) {
                    typesToSpawn.Add(GetTypeAvailable(LetterType.TRIPLE));
                }
                break;
            case 6:
                letterManuallyAdded = 5 - numLetterShouldStay;
                if(letterManuallyAdded >= 0) {
                    typesToSpawn.Add(GetTypeAvailable(LetterType.VERTICAL));
                }
                break;
            case 7:
                letterManuallyAdded = 6 - numLetterShouldStay;
                if(letterManuallyAdded >= 0) {
                    typesToSpawn.Add(GetTypeAvailable(LetterType.BOMB));
                }
                break;
            case 8:
                letterManuallyAdded = 7 - numLetterShouldStay;
                if(letterManuallyAdded >= 0) {
                    typesToSpawn.Add(GetTypeAvailable(LetterType.CROSS));
                }
                break;
            case 9:
                letterManuallyAdded = 8 - numLetterShouldStay;
                if(letterManuallyAdded >= 0) {
                    typesToSpawn.Add(GetTypeAvailable(LetterType.DOUBLEWORD));
                }
                break;
            // Words of 10 or more letters get a DOUBLEWORD plus one random DOUBLE or TRIPLE for
            // each letter beyond 9, each taking the place of one default letter. For example, 11
            // letters with none staying gives 10 - 2 = 8 defaults and 3 bonuses, so 11 letters in
            // total.
            default:
                letterManuallyAdded = numLetters - 1 - numLetterShouldStay;
                if(letterManuallyAdded >= 0) {
                    typesToSpawn.Add(GetTypeAvailable(LetterType.DOUBLEWORD));
                    for(int i = 0; i < numLetters - 9; i++) {
                        typesToSpawn.Add(GetTypeAvailable(UnityEngine.Random.Range(0.0f, 1.0f) >= 0.5f ? LetterType.DOUBLE : LetterType.TRIPLE));
                        letterManuallyAdded--;
                    }
                }
                break;
        }

        for(int i = 0; i < letterManuallyAdded; i++) {
            typesToSpawn.Add(LetterType.DEFAULT);
        }

        // The shuffle puts the bonus letter at a random position before rescue or golden items
        // take over DEFAULT entries.
        ListShuffle.Shuffle<LetterType>(typesToSpawn);

        if(level.type == LevelType.Rescue || level.type == LevelType.Bottle) {
            typesToSpawn = UpdateTypesToSpawnWithRescueItems(typesToSpawn);
        }
        else if(level.type == LevelType.GoldenLetters) {
            typesToSpawn = UpdateTypesToSpawnWithGoldenLetters(typesToSpawn);
        }
        currentLettersSpawner.SpawnLetters(typesToSpawn);
    }

    /// <summary>
    /// Walks typesFallback, and once the requested type is reached, returns the first available
    /// type at or after it. For example, asking for BOMB while only VERTICAL and DOUBLE are
    /// available gives VERTICAL. It returns DEFAULT if nothing is available from that point on, or
    /// if the type is not in the array.
    /// </summary>
    LetterType GetTypeAvailable(LetterType type) {
        bool preferedTypeFound = false;
        for(int i = 0; i < typesFallback.Length; i++) {
            LetterType currentType = typesFallback[i];
            if(currentType == type) {
                preferedTypeFound = true;
            }
            if(preferedTypeFound && level.typesAvailable[currentType]) {
                return currentType;
            }
        }
        return LetterType.DEFAULT;
    }

    /// <summary>
    /// Finds the letters swept by a power letter: CROSS takes the same floored local row or the
    /// same column, VERTICAL the same column, and BOMB the eight neighbours found by raycasts. It
    /// leaves out the letter itself, letters in the current batch and letters already processed.
    /// Other types return an empty list.
    /// </summary>
    public List<Letter> GetExtraLetters(Letter letter, List<Letter> letters, List<Letter> processedLetters) {
        List<Letter> extraLetters = new List<Letter>();
        if(letter.type == LetterType.CROSS) {
            List<Letter> lettersInGame = currentLettersSpawner.lettersInGame;
            int yIndex = Mathf.FloorToInt(letter.transform.localPosition.y);
            foreach(Letter otherLetter in lettersInGame) {
                if(otherLetter != letter && !letters.Contains(otherLetter) && !processedLetters.Contains(otherLetter)) {
                    if(Mathf.FloorToInt(otherLetter.transform.localPosition.y) == yIndex
                        || otherLetter.column == letter.column) {
                        extraLetters.Add(otherLetter);
                    }
                }
            }
        }
        else if(letter.type == LetterType.VERTICAL) {
            List<Letter> lettersInGame = currentLettersSpawner.lettersInGame;
            foreach(Letter otherLetter in lettersInGame) {
                if(otherLetter != letter && !letters.Contains(otherLetter) && !processedLetters.Contains(otherLetter)) {
                    if(otherLetter.column == letter.column) {
                        extraLetters.Add(otherLetter);
                    }
                }
            }
        }
        else if(letter.type == LetterType.BOMB) {
            List<Letter> surroundingLetters = GetSurroundingLetters(letter, true);            
            foreach(Letter otherLetter in surroundingLetters) {
                if(otherLetter != letter && !letters.Contains(otherLetter) && !processedLetters.Contains(otherLetter)) {
                    extraLetters.Add(otherLetter);
                }
            }
        }
        return extraLetters;
    }

    /// <summary>
    /// Builds the timed actions for one wave of letters, then recurses on the letters that their
    /// power letters swept. The submitted letters are joined to processedLetters before recursing,
    /// so each wave leaves out earlier ones and the recursion ends once a wave sweeps nothing new.
    /// </summary>
    List<ScheduledAction> ProcessLetters(List<Letter> letters, List<Letter> processedLetters, Dictionary<Letter, float> initTimes, bool useAccumulatedDelay) {
        List<ScheduledAction> actions = new List<ScheduledAction>();
        Dictionary<Letter, float> nextInitTimes = new Dictionary<Letter, float>();
        List<Letter> lettersToRemove = new List<Letter>();
        float accumulatedDelay = 0;
        for(int i = 0; i < letters.Count; i++) {
            Letter letter = letters[i];
            if(letter.type == LetterType.CROSS) {
                // The cross's record of swept letters is reset before being filled again in this
                // pass.
                letter.bonusLetter.GetComponent<BonusLetter>().lettersInCross = new List<Letter>();
            }
            List<Letter> extraLetters = GetExtraLetters(letter, letters, processedLetters);
            foreach(Letter extraLetter in extraLetters) {
                // A letter swept by two power letters in the same wave is taken by the first one
                // only. This also keeps nextInitTimes.Add from seeing a duplicate key.
                if(!lettersToRemove.Contains(extraLetter)) {
                    lettersToRemove.Add(extraLetter);
                    // A swept letter's time is its sweeper's start time, plus the stagger so far,
                    // plus its travel delay. For example, a BOMB third in a word starts at 0.10,
                    // and its neighbours start at 0 + 0.10 + 0.6666667 ≈ 0.77.
                    float initTime = initTimes[letter] + accumulatedDelay + GetDelayForExtraLetter(letter, extraLetter);
                    nextInitTimes.Add(extraLetter, initTime);
                    if(letter.type == LetterType.CROSS) {
                        letter.bonusLetter.GetComponent<BonusLetter>().lettersInCross.Add(extraLetter);
                    }
                }
            }
            ScheduledAction action = new ScheduledAction();
            action.time = initTimes[letter];
            // Only the first wave is staggered by position. Later waves use the times computed for
            // them.
            if(useAccumulatedDelay) {
                action.time += accumulatedDelay;
            }
            // A covered letter only loses its cover and stays on the grid with its type unchanged.
            if(letter.coverType != LetterCoverType.NONE) {
                action.action = delegate () {
                    letter.cover.Hit();
                    letter.coverType = LetterCoverType.NONE;
                };
            }
            else {
                switch(letter.type) {
                    case LetterType.COCONUT:
                    case LetterType.DOUBLEROCK:
                        action.action = delegate () {
                            // The type is checked again when the action runs, because an earlier
                            // action may have changed it.
                            if(letter.type == LetterType.COCONUT || letter.type == LetterType.DOUBLEROCK) {
                                BreakLetter(letter);
                            }
                        };
                        break;
                    case LetterType.ICE:
                    case LetterType.ICE_BROKEN:
                        action.action = delegate () {
                            LetterType previousType = letter.type;
                            // LetterChangedType is broadcast before the type changes. Cracked ice
                            // clears its goal and becomes DEFAULT, while whole ice only cracks.
                            // Both stay on the grid.
                            Messenger.Broadcast<Letter, LetterType>("LetterChangedType", letter, previousType);
                            if(letter.type == LetterType.ICE_BROKEN) {
                                goalIndicator.RemoveGoal(LetterType.ICE, _currentLettersSpawnerIndex);
                                letter.type = LetterType.DEFAULT;
                            }
                            else if(letter.type == LetterType.ICE) {
                                letter.type = LetterType.ICE_BROKEN;
                            }
                            CheckGoalCompletion();
                        };
                        break;
                    // Rescue and anchor letters get no action and are not removed by a word.
                    case LetterType.RESCUE1:
                    case LetterType.RESCUE2:
                        break;
                    case LetterType.LIFE_PRESERVER:
                        action.action = delegate () {
                            RemoveLifePreserver(letter);
                        };
                        break;
                    case LetterType.ANCHOR:
                        break;
                    case LetterType.INK:
                    case LetterType.DOUBLE_INK:
                        action.action = delegate () {
                            LetterType previousType = letter.type;
                            Messenger.Broadcast<Letter, LetterType>("LetterChangedType", letter, previousType);
                            // INK is removed and clears its goal. DOUBLE_INK only drops to INK,
                            // and a selected one has Select called again. Either way the type
                            // steps down one level.
                            if(letter.type == LetterType.INK) {
                                currentLettersSpawner.RemoveLetter(letter);
                                goalIndicator.RemoveGoal(LetterType.INK, _currentLettersSpawnerIndex);
                            }
                            else if(letter.type == LetterType.DOUBLE_INK && letter.selected) {
                                letter.Select();
                            }
                            letter.type = letter.type == LetterType.DOUBLE_INK ? LetterType.INK : LetterType.DEFAULT;
                            CheckGoalCompletion();
                        };
                        break;
                    default:
                        action.action = delegate () {
                            // Collectible and golden goals are updated before the letter leaves
                            // the spawner.
                            OnLetterRemoved(letter);
                            currentLettersSpawner.RemoveLetter(letter);
                        };
                        break;
                }
            }
            if(action.action != null) {
                actions.Add(action);                
            }

            // The stagger grows 0.05 per letter even when a letter gets no action.
            accumulatedDelay += 0.05f;
        }

        if(lettersToRemove.Count > 0) {
            processedLetters.AddRange(letters);
            List<ScheduledAction> extraLettersActions = ProcessLetters(lettersToRemove, processedLetters, nextInitTimes, false);
            actions.AddRange(extraLettersActions);
        }
        return actions;
    }

    /// <summary>
    /// BOMB and CROSS use fixed delays whatever the distance. VERTICAL grows with distance; for
    /// example, 3 units away gives 3 / 10.714286 ≈ 0.28 seconds. Other types add no delay.
    /// </summary>
    float GetDelayForExtraLetter(Letter letter, Letter extraLetter) {
        float delay = 0;
        if(letter.type == LetterType.BOMB) {
            delay = 0.6666667f;
        }
        else if(letter.type == LetterType.VERTICAL) {
            float moveSpeed = 10.714286f;
            float distance = Vector3.Distance(letter.transform.position, extraLetter.transform.position);
            delay = distance / moveSpeed;           
        }
        else if(letter.type == LetterType.CROSS) {
            delay = 0.41666666f;
        }
        return delay;
    }

    /// <summary>
    /// Walks the rescue items in config order, keeping a running count of each type to give every
    /// item its position n. An item is released when its word threshold is reached and fewer than n
    /// of that type are rescued or already in play. For example, two RESCUE1 items, 1 rescued, 0 in
    /// play and thresholds met: the first is skipped because 1 &lt; 1 is false, and the second is
    /// released.
    /// </summary>
    List<LetterType> UpdateTypesToSpawnWithRescueItems(List<LetterType> typesToSpawn) {
        List<LetterType> typesUpdated = typesToSpawn;
        Dictionary<LetterType, int> totalLettersOfTypeInLevelSoFar = new Dictionary<LetterType, int>();
        Dictionary<LetterType, int> totalLettersToRescueSoFar = new Dictionary<LetterType, int>();
        totalLettersToRescueSoFar[LetterType.RESCUE1] = rescuedLetters[LetterType.RESCUE1] + lettersToRescueInGame[LetterType.RESCUE1];
        totalLettersToRescueSoFar[LetterType.RESCUE2] = rescuedLetters[LetterType.RESCUE2] + lettersToRescueInGame[LetterType.RESCUE2];
        totalLettersOfTypeInLevelSoFar.Add(LetterType.RESCUE1, 0);
        totalLettersOfTypeInLevelSoFar.Add(LetterType.RESCUE2, 0);
        foreach(RescueItem rescueItem in level.rescueConfig.rescueItems) {
            totalLettersOfTypeInLevelSoFar[rescueItem.type]++;
            if(rescueItem.NumWordsNeededForLevel(level.number) <= wordCount
                && totalLettersToRescueSoFar[rescueItem.type] < totalLettersOfTypeInLevelSoFar[rescueItem.type]) {
                totalLettersToRescueSoFar[rescueItem.type]++;
                lettersToRescueInGame[rescueItem.type]++;
                // Each release puts the rescue type in place of one DEFAULT entry in the same list
                // object, which is also what this method returns.
                typesUpdated = UpdateListOfTypesToSpawn(typesToSpawn, rescueItem.type);
            }
        }
        return typesUpdated;
    }

    /// <summary>
    /// Replaces one DEFAULT entry with type, searching in a circle from a random start. Unity's int
    /// Random.Range leaves out the upper bound, so the start lies in [initIndex, Count - 2]. When
    /// the list fills the whole grid, the start is at index 5 or later. If no DEFAULT entry exists,
    /// the list is returned unchanged.
    /// </summary>
    List<LetterType> UpdateListOfTypesToSpawn(List<LetterType> typesToSpawn, LetterType type) {
        int initIndex = 0;

        if(typesToSpawn.Count == currentLettersSpawner.maxLetters) {
            initIndex = 5;
        }

        int randomStartIndex = UnityEngine.Random.Range(initIndex, typesToSpawn.Count - 1);
        for(int i = 0, added = 0; added == 0 && i < typesToSpawn.Count; i++) {
            if(typesToSpawn[randomStartIndex] == LetterType.DEFAULT) {
                typesToSpawn[randomStartIndex] = type;
                added = 1;
            }
            else {
                randomStartIndex++;
                if(randomStartIndex >= typesToSpawn.Count) {
                    randomStartIndex = 0;
                }
            }
        }
        return typesToSpawn;
    }

    /// <summary>
    /// Works like the rescue release, with goldenLettersInGame compared against each
    /// configuration's position. Each released golden letter takes a DEFAULT slot and queues a
    /// preset character in the spawner. The character is taken from the vowel, consonant or full
    /// frequency table and is the first, in shuffled order, whose score falls within the configured
    /// range; otherwise it is "a".
    /// </summary>
    List<LetterType> UpdateTypesToSpawnWithGoldenLetters(List<LetterType> typesToSpawn) {
        List<LetterType> typesUpdated = typesToSpawn;

        int numGoldenLetter = 0;

        foreach(GoldenLetterConfig configuration in level.goldenLettersConfig.configurations) {
            
            numGoldenLetter ++;
            if(configuration.NumWordsNeededForLevel(level.number) <= wordCount
                && goldenLettersInGame < numGoldenLetter) {
                goldenLettersInGame++;
                typesUpdated = UpdateListOfTypesToSpawn(typesToSpawn, LetterType.GOLDEN);

                Dictionary<string, float> lettersFrecuencies = null;

                if(configuration.type == GoldenLetterType.VOWEL) {
                    lettersFrecuencies = DifficultyManager.Instance.VocalsFrequency();
                }
                else if(configuration.type == GoldenLetterType.CONSONANT) {
                    lettersFrecuencies = DifficultyManager.Instance.ConsonantsFrequency();
                }
                else {
                    lettersFrecuencies = DifficultyManager.Instance.LettersFrequency();
                }

                List<string> lettersList = new List<string>(lettersFrecuencies.Keys);
                ListShuffle.Shuffle<string>(lettersList);

                string letterString = "a";

                foreach(string letter in lettersList) {
                    if(Letter.letterScores != null && Letter.letterScores.ContainsKey(letter)) {
                        int letterScore = Letter.letterScores[letter];
                        if(letterScore >= configuration.minLetterScore && letterScore <= configuration.maxLetterScore) {
                            letterString = letter;
                            break;
                        }
                    }
                }

                currentLettersSpawner.presetLetters.Add(letterString);
            }
        }
        return typesUpdated;
    }

    /// <summary>
    /// Gives every orthogonal neighbour of a submitted letter an action at time zero, so neighbours
    /// react before the staggered word letters. A neighbour next to two submitted letters gets two
    /// actions, so ice beside both cracks and clears in the same word.
    /// </summary>
    List<ScheduledAction> CheckNeighbours(Letter letter) {
        List<ScheduledAction> actions = new List<ScheduledAction>();
        List<Letter> surroundingLetters = GetSurroundingLetters(letter, false);
        for(int i = 0; i < surroundingLetters.Count; i++) {
            Letter surroundingLetter = surroundingLetters[i];
            ScheduledAction action = new ScheduledAction();
            action.time = 0;
            if(surroundingLetter.coverType != LetterCoverType.NONE) {
                action.action = delegate () {
                    surroundingLetter.cover.Hit();
                    surroundingLetter.coverType = LetterCoverType.NONE;
                };
            }
            else if(surroundingLetter.type == LetterType.COCONUT || surroundingLetter.type == LetterType.DOUBLEROCK) {
                action.action = delegate () {
                    BreakLetter(surroundingLetter);
                };
            }
            else {
                // This delegate is always set, so every neighbour yields an action. It does
                // nothing unless the neighbour is ice or a life preserver when it runs.
                action.action = delegate () {
                    if(surroundingLetter.type == LetterType.ICE || surroundingLetter.type == LetterType.ICE_BROKEN) {
                        BreakIce(surroundingLetter);
                    }
                    else if(surroundingLetter.type == LetterType.LIFE_PRESERVER) {
                        RemoveLifePreserver(surroundingLetter);
                    }
                };
            }

            if(action.action != null) {
                actions.Add(action);
            }
        }
        
        return actions;
    }

    /// <summary>
    /// Removing a life preserver changes no goal.
    /// </summary>
    void RemoveLifePreserver(Letter lifePreserver) {
        currentLettersSpawner.RemoveLetter(lifePreserver);
    }

    /// <summary>
    /// Ice takes two hits: ICE cracks to ICE_BROKEN, and a second hit clears the goal, makes the
    /// letter DEFAULT and checks for completion.
    /// </summary>
    void BreakIce(Letter ice) {
        if(ice.type == LetterType.ICE) {
            ice.type = LetterType.ICE_BROKEN;
        }
        else {
            goalIndicator.RemoveGoal(LetterType.ICE, _currentLettersSpawnerIndex);
            ice.type = LetterType.DEFAULT;
            CheckGoalCompletion();
        }
        // The second argument is the type shown before the change, taken after the update: ICE_BROKEN
        // when ice has just been cleared, ICE when it has just cracked.
        Messenger.Broadcast<Letter, LetterType>("LetterChangedType", ice, ice.type == LetterType.DEFAULT ? LetterType.ICE_BROKEN : LetterType.ICE);
    }

    /// <summary>
    /// If Break() reports false, the type and goal stay as they are, so the letter remains a
    /// blocker for the next hit.
    /// </summary>
    void BreakLetter(Letter letter) {
        if(letter.breakable.Break()) {
            goalIndicator.RemoveGoal(letter.type, _currentLettersSpawnerIndex);
            letter.type = LetterType.DEFAULT;
            CheckGoalCompletion();
        }
    }

    /// <summary>
    /// Clears a blocker in one step, as power-ups do, whatever hits remain. DOUBLE_INK broadcasts
    /// two type changes, one per ink layer, before it is removed.
    /// </summary>
    void RemoveLetter(Letter letter) {
        if(letter.type == LetterType.COCONUT || letter.type == LetterType.DOUBLEROCK) {
            letter.breakable.Destroy();
            goalIndicator.RemoveGoal(letter.type, _currentLettersSpawnerIndex);
            letter.type = LetterType.DEFAULT;
            CheckGoalCompletion();
        }
        else if(letter.type == LetterType.ICE || letter.type == LetterType.ICE_BROKEN) {
            goalIndicator.RemoveGoal(LetterType.ICE, _currentLettersSpawnerIndex);
            letter.type = LetterType.DEFAULT;
            CheckGoalCompletion();
            Messenger.Broadcast<Letter, LetterType>("LetterChangedType", letter, LetterType.ICE_BROKEN);
        }
        else if(letter.type == LetterType.DOUBLE_INK || letter.type == LetterType.INK) {
            if(letter.type == LetterType.DOUBLE_INK) {
                Messenger.Broadcast<Letter, LetterType>("LetterChangedType", letter, LetterType.DOUBLE_INK);
            }
            Messenger.Broadcast<Letter, LetterType>("LetterChangedType", letter, LetterType.INK);
            currentLettersSpawner.RemoveLetter(letter);
            goalIndicator.RemoveGoal(LetterType.INK, _currentLettersSpawnerIndex);
            letter.type = LetterType.DEFAULT;
            CheckGoalCompletion();
        }
    }

    /// <summary>
    /// The letter is moved to the Ignore Raycast layer so rays cast from its centre skip it, and
    /// its layer is restored afterwards. Each ray returns the first collider in that direction,
    /// which may be farther than the next cell if that cell is empty.
    /// </summary>
    List<Letter> GetSurroundingLetters(Letter letter, bool includeDiagonals) {
        int layer = letter.gameObject.layer;
        letter.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
        List<RaycastHit2D> hits2D = new List<RaycastHit2D>();
        hits2D.Add(Physics2D.Raycast(letter.transform.position, Vector2.up));
        hits2D.Add(Physics2D.Raycast(letter.transform.position, -Vector2.up));
        hits2D.Add(Physics2D.Raycast(letter.transform.position, -Vector2.right));
        hits2D.Add(Physics2D.Raycast(letter.transform.position, Vector2.right));
        if(includeDiagonals) {
            hits2D.Add(Physics2D.Raycast(letter.transform.position, Vector2.up + Vector2.right));
            hits2D.Add(Physics2D.Raycast(letter.transform.position, Vector2.up - Vector2.right));
            hits2D.Add(Physics2D.Raycast(letter.transform.position, -Vector2.up + Vector2.right));
            hits2D.Add(Physics2D.Raycast(letter.transform.position, -Vector2.up - Vector2.right));
        }
        letter.gameObject.layer = layer;
        return GetLettersFromCollisions(hits2D);
    }

    /// <summary>
    /// Hits with no collider, or with a collider that has no Letter component, are dropped.
    /// </summary>
    List<Letter> GetLettersFromCollisions(List<RaycastHit2D> hits2D) {
        List<Letter> letters = new List<Letter>();
        foreach(RaycastHit2D hit in hits2D) {
            if(hit.collider != null) {                
                Letter letter = hit.collider.gameObject.GetComponent<Letter>();
                if(letter != null) {
                    letters.Add(letter);
                }
            }
        }
        return letters;
    }

    /// <summary>
    /// Returns true only on grid 0. It is true there when both rescue targets are met, or when
    /// every remaining item is on this grid and the ray up from each rescue letter meets no
    /// non-rescue Letter. The rescue letters are on Ignore Raycast while casting and are restored
    /// afterwards.
    /// </summary>
    bool AllItemsRescuedOrAboutToBeRescued() {
        bool canRescue = false;

        bool typeARescued = rescuedLetters[LetterType.RESCUE1] == level.rescueConfig.numItemsToRescue[LetterType.RESCUE1];
        bool typeBRescued = rescuedLetters[LetterType.RESCUE2] == level.rescueConfig.numItemsToRescue[LetterType.RESCUE2];
        if(typeARescued && typeBRescued) {
            canRescue = true;
        }
        else {
            int numItemsToRescue = level.rescueConfig.numItemsToRescue[LetterType.RESCUE1] + level.rescueConfig.numItemsToRescue[LetterType.RESCUE2];
            int numItemsRescued = rescuedLetters[LetterType.RESCUE1] + rescuedLetters[LetterType.RESCUE2];
            int numItemsToRescueInGame = numItemsToRescue - numItemsRescued;
            bool canRescueRemainingItems = numItemsToRescueInGame == currentLettersSpawner.rescueLettersInGame.Count;
            if(canRescueRemainingItems) {
                int layer = 2;
                List<RaycastHit2D> hitsUp = new List<RaycastHit2D>();
                foreach(Letter letter in currentLettersSpawner.rescueLettersInGame) {
                    layer = letter.gameObject.layer;

                    letter.gameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
                    hitsUp.Add(Physics2D.Raycast(letter.transform.position, Vector2.up));

                }

                List<Letter> collisionLettersUp = GetLettersFromCollisions(hitsUp);
                canRescue = true;
                foreach(Letter letter in collisionLettersUp) {
                    if(letter.type != LetterType.RESCUE1 && letter.type != LetterType.RESCUE2) {
                        canRescue = false;
                        break;
                    }
                }
                foreach(Letter letter in currentLettersSpawner.rescueLettersInGame) {
                    letter.gameObject.layer = layer;
                }
            }
        }
        return canRescue && _currentLettersSpawnerIndex == 0;
    }

    /// <summary>
    /// After the delay, WordsManager.RemoveAllLetters is called and the camera eases to the same
    /// offset from the target grid. Travel takes 2.5 seconds per grid crossed, so moving from 2 to
    /// 1 takes 2.5 seconds. A target equal to the current index, as in the opening pan, uses the
    /// index itself, so index 2 takes 5 seconds.
    /// </summary>
    IEnumerator CameraTravelToSpawner(int spawnerIndex, float delay) {
        yield return new WaitForSeconds(delay);
        WordsManager.Instance.RemoveAllLetters();
        Transform spawnerTransform = letterSpawners[spawnerIndex].transform;
        float targetY = spawnerTransform.position.y - _distanceOfGridToCamera;
        Vector3 origin = Camera.main.transform.position;
        Vector3 target = new Vector3(Camera.main.transform.position.x, targetY, Camera.main.transform.position.z);
        Messenger.Broadcast<Vector3>("CameraIsMoving", target);
        float t = 0;
        float spawnersToTravel = spawnerIndex == _currentLettersSpawnerIndex ? spawnerIndex : Mathf.Abs(_currentLettersSpawnerIndex - spawnerIndex);
        float duration = 2.5f * spawnersToTravel;
        AnimationCurve easeCurve = AnimationCurve.EaseInOut(0, origin.y, duration, target.y);
        // The ease curve is defined over seconds, so it is evaluated with the raw elapsed time.
        // The position is then snapped exactly to the target after the loop.
        while(t < duration) {
            float normalizedTime = Mathf.Clamp01(t / duration);
            Camera.main.transform.position = new Vector3(origin.x, easeCurve.Evaluate(t), origin.z);
            yield return null;
            t += Time.deltaTime;
        }
        Camera.main.transform.position = target;
        // The flag is cleared only when travel is done. The old spawner is held, the new one
        // becomes current and is released, and CameraMoveFinished is broadcast.
        _movingToNextGrid = false;
        if(currentLettersSpawner != null) {
            currentLettersSpawner.SetHold(true);
        }
        _currentLettersSpawnerIndex = spawnerIndex;
        currentLettersSpawner = letterSpawners[spawnerIndex];
        currentLettersSpawner.SetHold(false);
        Messenger.Broadcast("CameraMoveFinished");
    }
}
