/*
 * Turns game-wide Messenger broadcasts into analytics calls, mostly to GameAnalytics, with some
 * also sent to Facebook app events and Adjust. Start subscribes the handlers and OnDestroy removes
 * the same set, so they only run while this singleton exists. Most handlers read the current level
 * from LevelsManager and build colon-separated event names with four-digit level numbers, adding
 * an "Event:" prefix when the selected level is an event level. OnLevelLoaded and
 * OnApplicationFocus share the previous scene and its start time for scene timing, and the
 * continue count is reset on each game load and read on win or loss. Once-only flags, failure
 * counts, gold purchased, payer tier and the highest level won are stored in MultiUserPlayerPrefs,
 * so they persist between sessions.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using GameAnalyticsSDK;
using Facebook;
using Facebook.Unity;

/// <summary>
/// Other code reaches the one instance through the Singleton base to ask about payer status, the
/// highest level won and failure counts per level.
/// </summary>
public class AnalyticsManager : Singleton<AnalyticsManager>
{
	/// <summary>
	/// Maps store product ids to Adjust event tokens; a product that is not listed sends no Adjust
	/// purchase event.
	/// </summary>
	Dictionary<string, string> adjustTokensForInAppIds;
	/// <summary>
	/// Maps the persistent flag key for a level start to its Adjust token. The key ends in the
	/// level number, so only levels 1, 5, 10, 15, 20, 24, 30, 35 and 40 can ever send a start
	/// event.
	/// </summary>
	Dictionary<string, string> adjustTokensForStartGames;
	/// <summary>
	/// Continues used in the current game: reset to zero when a Game scene loads with a level
	/// selected, raised by OnContinueGame and reported on win or loss.
	/// </summary>
	private int _numTimesThePlayerContinued = 0;
	/// <summary>
	/// Name of the scene loaded last. It is null until the first LevelLoaded, which is why the
	/// first load reports no timing.
	/// </summary>
	private string _previousLoadedLevel = null;
	/// <summary>
	/// Level number of the last Game scene, kept so its timing event can still name that level
	/// after selectedLevel has changed.
	/// </summary>
	private int _previousLoadedLevelNumber = 0;
	/// <summary>
	/// realtimeSinceStartup when the previous scene loaded, moved forward by OnApplicationFocus so
	/// unfocused time is left out of the timing.
	/// </summary>
	private float _previousLoadedLevelTimestamp = 0;
	private float _pauseTimestamp = 0;
	public string payerType;

	/// <summary>
	/// Protected, so no other class can create an instance with new; the instance comes from the
	/// Singleton base.
	/// </summary>
	protected AnalyticsManager() {}

	public void Init() {}
	
	/// <summary>
	/// Unity runs Start before the object's first frame update, so any broadcast sent before then
	/// reaches none of these handlers.
	/// </summary>
	private void Start()
	{
		// The type arguments on each line must stay identical to the matching RemoveListener line
		// in OnDestroy, so that the same registration is removed.
		Messenger.AddListener<List<Letter>, List<UnityEngine.Object>, bool>("WordSubmitted", OnWordSubmitted);
		Messenger.AddListener<GameStatistics>("GameWon", OnGameWon);
		Messenger.AddListener<GameStatistics>("GameFailed", OnGameFailed);
		Messenger.AddListener("LevelLoaded", OnLevelLoaded);
		Messenger.AddListener<float>("ContinueGame", OnContinueGame);
		Messenger.AddListener<GameStatistics>("AllLivesSpent", OnAllLivesSpent);
		Messenger.AddListener<PowerUpType, int, string>("PowerUpsAdded", OnPowerUpsAdded);
		Messenger.AddListener<string>("TutorialEvent", OnTutorialEvent);
		Messenger.AddListener<Purchase>("InAppPurchased", OnInAppPurchased);
		Messenger.AddListener<PowerUpType, int>("PowerUpBought", OnPowerUpBought);
		Messenger.AddListener<string>("LivesBought", OnLivesBought);
		Messenger.AddListener("ContinueBought", OnContinueBought);
		Messenger.AddListener<float>("TutorialDuration", OnTutorialDuration);
		Messenger.AddListener("UserLoggedOnFacebook", OnUserLoggedOnFacebook);
		Messenger.AddListener<int, string>("SocialLivesAdded", OnSocialLivesAdded);
		Messenger.AddListener<int>("LivesAdded", OnLivesAdded);
		Messenger.AddListener("PlayerExitGame", OnPlayerExitGame);
		Messenger.AddListener<int, string, string>("GoldSpent", OnGoldSpent);
		Messenger.AddListener<int, string, string>("GoldEarned", OnGoldEarned);
		Messenger.AddListener("UserProfileOpened", OnUserProfileOpened);
		Messenger.AddListener("HintsOpened", OnHintsOpened);
		Messenger.AddListener("VideoShown", OnVideoShown);
		Messenger.AddListener<string>("VideoWatched", OnVideoWatched);
		Messenger.AddListener("EventShown", OnEventShown);
		Messenger.AddListener("EventOpened", OnEventOpened);
		Messenger.AddListener<LevelData>("EventCheckpoint", OnEventCheckpoint);
		Messenger.AddListener<LevelData>("EventLoseCheckpoint", OnEventLoseCheckpoint);
		Messenger.AddListener<string>("BugDetected", OnBugDetected);
		Messenger.AddListener("InterstitialDisplayed", OnInterstitialDisplayed);

		adjustTokensForInAppIds = new Dictionary<string, string>() {
			{ "com.peltara.letters.10xgold", "ADJUST_TOKEN_GOLD_10" },
			{ "com.peltara.letters.50xgold", "ADJUST_TOKEN_GOLD_50" },
			{ "com.peltara.letters.100xgold", "ADJUST_TOKEN_GOLD_100" },
			{ "com.peltara.letters.150xgold", "ADJUST_TOKEN_GOLD_150" },
			{ "com.peltara.letters.200xgold", "ADJUST_TOKEN_GOLD_200" },
			{ "com.peltara.letters.250xgold", "ADJUST_TOKEN_GOLD_250" },
			{ "com.peltara.letters.500xgold", "ADJUST_TOKEN_GOLD_500" },
			{ "com.peltara.letters.1000xgold", "ADJUST_TOKEN_GOLD_1000" }
		};
		adjustTokensForStartGames = new Dictionary<string, string>() {
			{ "AdjustStartGameEventSent1", "ADJUST_TOKEN_START_1" },
			{ "AdjustStartGameEventSent5", "ADJUST_TOKEN_START_5" },
			{ "AdjustStartGameEventSent10", "ADJUST_TOKEN_START_10" },
			{ "AdjustStartGameEventSent15", "ADJUST_TOKEN_START_15" },
			{ "AdjustStartGameEventSent20", "ADJUST_TOKEN_START_20" },
			{ "AdjustStartGameEventSent24", "ADJUST_TOKEN_START_24" },
			{ "AdjustStartGameEventSent30", "ADJUST_TOKEN_START_30" },
			{ "AdjustStartGameEventSent35", "ADJUST_TOKEN_START_35" },
			{ "AdjustStartGameEventSent40", "ADJUST_TOKEN_START_40" }
		};

		// Only a profile that has never bought gold is tagged Non-Payer here. Once OnGoldEarned
		// has stored GoldPurchased, this branch is skipped and the stored tier is left as it is.
		if (!MultiUserPlayerPrefs.HasKey("GoldPurchased")) {
			GameAnalytics.SetCustomDimension01("Non-Payer");
			MultiUserPlayerPrefs.SetString("PayerType", "Non-Payer");
		}
	}
	
	/// <summary>
	/// Removes every listener that Start added, then runs the Singleton base teardown.
	/// </summary>
	public override void OnDestroy()
	{
		Messenger.RemoveListener<List<Letter>, List<UnityEngine.Object>, bool>("WordSubmitted", OnWordSubmitted);
		Messenger.RemoveListener<GameStatistics>("GameWon", OnGameWon);
		Messenger.RemoveListener<GameStatistics>("GameFailed", OnGameFailed);
		Messenger.RemoveListener("LevelLoaded", OnLevelLoaded);
		Messenger.RemoveListener<float>("ContinueGame", OnContinueGame);
		Messenger.RemoveListener<GameStatistics>("AllLivesSpent", OnAllLivesSpent);
		Messenger.RemoveListener<PowerUpType, int, string>("PowerUpsAdded", OnPowerUpsAdded);
		Messenger.RemoveListener<string>("TutorialEvent", OnTutorialEvent);
		Messenger.RemoveListener<Purchase>("InAppPurchased", OnInAppPurchased);
		Messenger.RemoveListener<PowerUpType, int>("PowerUpBought", OnPowerUpBought);
		Messenger.RemoveListener<string>("LivesBought", OnLivesBought);
		Messenger.RemoveListener("ContinueBought", OnContinueBought);
		Messenger.RemoveListener<float>("TutorialDuration", OnTutorialDuration);
		Messenger.RemoveListener("UserLoggedOnFacebook", OnUserLoggedOnFacebook);
		Messenger.RemoveListener<int, string>("SocialLivesAdded", OnSocialLivesAdded);
		Messenger.RemoveListener<int>("LivesAdded", OnLivesAdded);
		Messenger.RemoveListener("PlayerExitGame", OnPlayerExitGame);
		Messenger.RemoveListener<int, string, string>("GoldSpent", OnGoldSpent);
		Messenger.RemoveListener<int, string, string>("GoldEarned", OnGoldEarned);
		Messenger.RemoveListener("UserProfileOpened", OnUserProfileOpened);
		Messenger.RemoveListener("HintsOpened", OnHintsOpened);
		Messenger.RemoveListener("VideoShown", OnVideoShown);
		Messenger.RemoveListener<string>("VideoWatched", OnVideoWatched);
		Messenger.RemoveListener("EventShown", OnEventShown);
		Messenger.RemoveListener("EventOpened", OnEventOpened);
		Messenger.RemoveListener<LevelData>("EventCheckpoint", OnEventCheckpoint);
		Messenger.RemoveListener<LevelData>("EventLoseCheckpoint", OnEventLoseCheckpoint);
		Messenger.RemoveListener<string>("BugDetected", OnBugDetected);
		Messenger.RemoveListener("InterstitialDisplayed", OnInterstitialDisplayed);
		base.OnDestroy();
	}

	/// <summary>
	/// Each reported bug message becomes a GameAnalytics error event with Error severity.
	/// </summary>
	void OnBugDetected(string message)
	{
		GameAnalytics.NewErrorEvent(GAErrorSeverity.Error, message);
	}

	/// <summary>
	/// Unity calls this with false when the app loses focus and with true when it regains it.
	/// </summary>
	void OnApplicationFocus(bool focusStatus) {
		if (!focusStatus) {
			// Losing focus only records the moment. The correction is applied when focus is
			// regained, so the start timestamp and the pause timestamp have to stay in this order of
			// updates.
			_pauseTimestamp = Time.realtimeSinceStartup;
		} else {
			// When focus is regained, the level start timestamp is shifted so that only the time
			// before the loss counts toward the scene timing. Example: start at 10, focus lost at
			// 40, focus regained at 100 gives a new start of 100 - (40 - 10) = 70.
			_previousLoadedLevelTimestamp = Time.realtimeSinceStartup - (_pauseTimestamp - _previousLoadedLevelTimestamp);
		}
	}

	/// <summary>
	/// Records the length of each submitted word as the value of an event named after the system
	/// language and the selected level's default difficulty. For example, an English device on
	/// difficulty 3 gives "LevelDesign:Difficulty:EN:Level0003:WordLength".
	/// </summary>
	void OnWordSubmitted(List<Letter> letters, List<UnityEngine.Object> orderedLetters, bool countAsWord)
	{
		string locale = "EN";

		// Only Spanish maps to ES; every other system language is reported as EN.
		if (Application.systemLanguage == SystemLanguage.Spanish)
			locale = "ES";

		GameAnalytics.NewDesignEvent("LevelDesign:Difficulty:" + locale + ":Level" + Singleton<LevelsManager>.Instance.selectedLevel.defaultDifficulty.ToString("D4") + ":WordLength", letters.Count);
	}

	/// <summary>
	/// Closes the timing of the scene that just ended, then starts tracking the new one. For
	/// example, a previous "Game" scene for level 12 loaded at 50 and a new load at 170 send
	/// "Timing:Game:Level0012" with the value 120.
	/// </summary>
	void OnLevelLoaded()
	{
		// On the first load there is no previous scene, so no timing is sent.
		if (_previousLoadedLevel != null) {
			float timeInScene = Time.realtimeSinceStartup - _previousLoadedLevelTimestamp;
			string eventName = "Timing:" + _previousLoadedLevel;

			// Only Game scenes get a level suffix. It uses the stored number because selectedLevel
			// may already point at another level.
			if (_previousLoadedLevel == "Game") {
				eventName += ":Level" + _previousLoadedLevelNumber.ToString("D4");
			}

			GameAnalytics.NewDesignEvent(eventName, timeInScene);
		}

		// Store level information for next scene
		_previousLoadedLevel = LoadingManager.Instance.loadedLevel;
		// The new start time must be written after the elapsed time above has been computed from
		// the old one.
		_previousLoadedLevelTimestamp = Time.realtimeSinceStartup;
		
		// A Game load with no selected level sends no start events and leaves the continue count
		// and the stored level number unchanged.
		if (LoadingManager.Instance.loadedLevel == "Game" && Singleton<LevelsManager>.Instance.selectedLevel != null) {
			_numTimesThePlayerContinued = 0;
			_previousLoadedLevelNumber = Singleton<LevelsManager>.Instance.selectedLevel.number;
			string eventPrefix = Singleton<LevelsManager>.Instance.selectedLevel != null && Singleton<LevelsManager>.Instance.selectedLevel.isEvent ? "Event:" : string.Empty;
			
			// The same start is sent with two name orders, level first and status first.
			GameAnalytics.NewDesignEvent(eventPrefix + "LevelCompletion:Level" + Singleton<LevelsManager>.Instance.selectedLevel.number.ToString("D4") + ":Start");
			GameAnalytics.NewDesignEvent(eventPrefix + "LevelCompletion:Start:Level" + Singleton<LevelsManager>.Instance.selectedLevel.number.ToString("D4"));
			// The progression's second tier is "Event" for event levels and "Map" otherwise.
			GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start,
				Singleton<LevelsManager>.Instance.selectedLevel != null && Singleton<LevelsManager>.Instance.selectedLevel.isEvent ? "Event" : "Map",
				"Level" + Singleton<LevelsManager>.Instance.selectedLevel.number.ToString("D4"));

			// Adjust start game event (this is done before the actual game starts)
			Dictionary<string, string> eventParameters = new Dictionary<string, string>();
			eventParameters.Add("Level", Singleton<LevelsManager>.Instance.selectedLevel.number.ToString("D4"));
			// The key has no zero padding, so level 5 gives "AdjustStartGameEventSent5" and
			// matches the table. Level 7 has no entry, so nothing is sent for it.
			string startGameEvent = "AdjustStartGameEventSent" + Singleton<LevelsManager>.Instance.selectedLevel.number;

			// The stored flag makes each milestone send at most once per stored profile, so
			// replaying level 5 sends nothing.
			if (adjustTokensForStartGames.ContainsKey(startGameEvent) && !MultiUserPlayerPrefs.HasKey(startGameEvent)) {
				Adjust.trackEvent(adjustTokensForStartGames[startGameEvent], eventParameters);
				MultiUserPlayerPrefs.SetInt(startGameEvent, 1);
			}
		}
	}

	/// <summary>
	/// Reports a win to GameAnalytics and Facebook and raises the stored highest level.
	/// </summary>
	void OnGameWon(GameStatistics statistics)
	{
		string eventPrefix = Singleton<LevelsManager>.Instance.selectedLevel != null && Singleton<LevelsManager>.Instance.selectedLevel.isEvent ? "Event:" : string.Empty;
		GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete,
			Singleton<LevelsManager>.Instance.selectedLevel != null && Singleton<LevelsManager>.Instance.selectedLevel.isEvent ? "Event" : "Map",
			"Level" + Singleton<LevelsManager>.Instance.selectedLevel.number.ToString("D4"), statistics.score);
		GameAnalytics.NewDesignEvent(eventPrefix + "LevelDesign:Win:Level" + Singleton<LevelsManager>.Instance.selectedLevel.number.ToString("D4"));
		GameAnalytics.NewDesignEvent(eventPrefix + "LevelDesign:Level" + Singleton<LevelsManager>.Instance.selectedLevel.number.ToString("D4") + ":Win:WordsCount", statistics.wordsUsed);
		GameAnalytics.NewDesignEvent(eventPrefix + "LevelDesign:Level" + Singleton<LevelsManager>.Instance.selectedLevel.number.ToString("D4") + ":Win:RemainingWords", statistics.remainingWords);
		GameAnalytics.NewDesignEvent(eventPrefix + "LevelDesign:Level" + Singleton<LevelsManager>.Instance.selectedLevel.number.ToString("D4") + ":Win:Score", statistics.score);
		GameAnalytics.NewDesignEvent(eventPrefix + "LevelDesign:Level" + Singleton<LevelsManager>.Instance.selectedLevel.number.ToString("D4") + ":Win:Continues", _numTimesThePlayerContinued);
		// The value is the failure count for this level, read before anything changes it, and
		// LogOnce means only the first win of the level is recorded. For example, two losses and
		// then a win send 2, and later wins send nothing.
		LogOnce(eventPrefix + "LevelDesign:Level" + Singleton<LevelsManager>.Instance.selectedLevel.number.ToString("D4") + ":Win:TimesPlayed", TimesFailedLevel(Singleton<LevelsManager>.Instance.selectedLevel.number));

		// The continue event is only sent when at least one continue was used in this game.
		if (_numTimesThePlayerContinued > 0) {
			GameAnalytics.NewDesignEvent(eventPrefix + "LevelDesign:Continue:Win:Level" + Singleton<LevelsManager>.Instance.selectedLevel.number.ToString("D4"), _numTimesThePlayerContinued);
		}

		var parameters = new Dictionary<string, object>();
		parameters[AppEventParameterName.Level] = Singleton<LevelsManager>.Instance.selectedLevel.number;
		// Facebook receives an achieved-level event with value 1 and the level number as a
		// parameter.
		FB.LogAppEvent(AppEventName.AchievedLevel, 1, parameters);

		// Save maximum level reached
		MultiUserPlayerPrefs.SetInt("MaxUserLevel", Mathf.Max(Singleton<LevelsManager>.Instance.selectedLevel.number, MultiUserPlayerPrefs.GetInt("MaxUserLevel", 0)));
	}

	/// <summary>
	/// Reports a loss, then increments the stored failure count that a later win reports.
	/// </summary>
	void OnGameFailed(GameStatistics statistics)
	{
		string eventPrefix = Singleton<LevelsManager>.Instance.selectedLevel != null && Singleton<LevelsManager>.Instance.selectedLevel.isEvent ? "Event:" : string.Empty;
		GameAnalytics.NewProgressionEvent(GAProgressionStatus.Fail,
			Singleton<LevelsManager>.Instance.selectedLevel != null && Singleton<LevelsManager>.Instance.selectedLevel.isEvent ? "Event" : "Map",
			"Level" + Singleton<LevelsManager>.Instance.selectedLevel.number.ToString("D4"), statistics.score);
		GameAnalytics.NewDesignEvent(eventPrefix + "LevelDesign:Lose:Level" + Singleton<LevelsManager>.Instance.selectedLevel.number.ToString("D4"));
		GameAnalytics.NewDesignEvent(eventPrefix + "LevelDesign:Level" + Singleton<LevelsManager>.Instance.selectedLevel.number.ToString("D4") + ":Lose:Score", statistics.score);
		GameAnalytics.NewDesignEvent(eventPrefix + "LevelDesign:Lose:CompletionPercentage:Level" + Singleton<LevelsManager>.Instance.selectedLevel.number.ToString("D4"), statistics.completionPercentage);

		if (_numTimesThePlayerContinued > 0) {
			GameAnalytics.NewDesignEvent(eventPrefix + "LevelDesign:Continue:Lose:Level" + Singleton<LevelsManager>.Instance.selectedLevel.number.ToString("D4"), _numTimesThePlayerContinued);
		}

		// Failures are only counted here, so the TimesPlayed value sent on a win counts losses,
		// not attempts.
		CountFailedLevels(Singleton<LevelsManager>.Instance.selectedLevel.number);
	}
	
	/// <summary>
	/// Sends the completion reached before the continue, then raises the count that win and loss
	/// events report.
	/// </summary>
	void OnContinueGame(float completionPercentage)
	{
		string eventPrefix = Singleton<LevelsManager>.Instance.selectedLevel != null && Singleton<LevelsManager>.Instance.selectedLevel.isEvent ? "Event:" : string.Empty;
		GameAnalytics.NewDesignEvent(eventPrefix + "LevelDesign:Continue:Level" + Singleton<LevelsManager>.Instance.selectedLevel.number.ToString("D4"), completionPercentage);
		_numTimesThePlayerContinued++;
	}
	
	/// <summary>
	/// Records the resources the player held when lives ran out: gold, pincers, and the SHUFFLE
	/// count, which is sent under the ExtraMoves name.
	/// </summary>
	void OnAllLivesSpent(GameStatistics statistics)
	{
		string eventPrefix = Singleton<LevelsManager>.Instance.selectedLevel != null && Singleton<LevelsManager>.Instance.selectedLevel.isEvent ? "Event:" : string.Empty;
		GameAnalytics.NewDesignEvent(eventPrefix + "LevelDesign:LivesSpent:Level" + Singleton<LevelsManager>.Instance.selectedLevel.number.ToString("D4"));
		GameAnalytics.NewDesignEvent(eventPrefix + "LevelDesign:LivesSpent:Gold:Level" + Singleton<LevelsManager>.Instance.selectedLevel.number.ToString("D4"), Singleton<GoldManager>.Instance.GoldAmount());
		GameAnalytics.NewDesignEvent(eventPrefix + "LevelDesign:LivesSpent:Pincers:Level" + Singleton<LevelsManager>.Instance.selectedLevel.number.ToString("D4"), Singleton<PowerUpsManager>.Instance.PowerUpsAvailable(PowerUpType.PINCER));
		GameAnalytics.NewDesignEvent(eventPrefix + "LevelDesign:LivesSpent:ExtraMoves:Level" + Singleton<LevelsManager>.Instance.selectedLevel.number.ToString("D4"), Singleton<PowerUpsManager>.Instance.PowerUpsAvailable(PowerUpType.SHUFFLE));
	}

	/// <summary>
	/// A negative amount means power-ups were spent and a positive one means they were gained. For
	/// example, -2 with sourceAndId "ingame-hint" gives a sink of 2 with source "ingame" and id
	/// "hint".
	/// </summary>
	void OnPowerUpsAdded(PowerUpType type, int amount, string sourceAndId)
	{
		string eventPrefix = Singleton<LevelsManager>.Instance.selectedLevel != null && Singleton<LevelsManager>.Instance.selectedLevel.isEvent ? "Event:" : string.Empty;
		// sourceAndId must contain a "-". Without one, parts[1] throws. With more than one,
		// only the first two pieces are used.
		string[] parts = sourceAndId.Split("-".ToCharArray());
		string source = parts[0];
		string id = parts[1];
		// Any type other than PINCER and EXTRA_LETTERS is reported as "shuffle".
		string powerup = type == PowerUpType.PINCER ? "pincer" : type == PowerUpType.EXTRA_LETTERS ? "extraLetters" : "shuffle";

		// An amount of zero goes to the Source branch and is sent with a value of 0.
		if (amount < 0) {
			// The design event name uses the enum name, while the resource event uses the
			// lowercase currency name chosen above.
			GameAnalytics.NewDesignEvent(eventPrefix + "LevelDesign:PowerUpsSpent:" + type + ":Level" + Singleton<LevelsManager>.Instance.selectedLevel.number.ToString("D4"));
			GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, powerup, Mathf.Abs(amount), source, id);
		} else {
			GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, powerup, amount, source, id);
		}
	}

	/// <summary>
	/// Sends two events: one per level with the amount as its value, and one with the amount in the
	/// event name.
	/// </summary>
	void OnPowerUpBought(PowerUpType type, int amount)
	{
		GameAnalytics.NewDesignEvent("VirtualCurrency:PowerUpsBought:" + type + ":Level" + Singleton<LevelsManager>.Instance.selectedLevel.number.ToString("D4"), amount);
		GameAnalytics.NewDesignEvent("VirtualCurrency:PowerUpsBought:" + type + ":" + amount);
	}

	void OnTutorialEvent(string eventName)
	{
		// Only TutorialFinished triggers reporting; every other tutorial event name is ignored.
		if ("TutorialFinished" == eventName) {
			// Adjust tutorial completed
			Dictionary<string, string> eventParameters = new Dictionary<string, string>();
			eventParameters.Add("Level", Singleton<LevelsManager>.Instance.selectedLevel.number.ToString("D4"));
			Adjust.trackEvent("ADJUST_TOKEN_TUTORIAL_COMPLETED", eventParameters);

			// Facebook tutorial completed
			var parameters = new Dictionary<string, object>();
			parameters[AppEventParameterName.Level] = Singleton<LevelsManager>.Instance.selectedLevel.number;
			FB.LogAppEvent(AppEventName.CompletedTutorial, 1, parameters);
		}
	}

	void OnTutorialDuration(float duration)
	{
		// The tutorial duration is sent as the value, under the selected level's number.
		GameAnalytics.NewDesignEvent("Timing:Tutorial:Level" + Singleton<LevelsManager>.Instance.selectedLevel.number.ToString("D4"), duration);
	}

	/// <summary>
	/// Reports a store purchase to Adjust, Facebook and GameAnalytics, and derives the gold pack
	/// size from the product id.
	/// </summary>
	void OnInAppPurchased(Purchase purchase)
	{
		// Adjust purchase event
		string adjustPurchaseToken;
		// TryGetValue leaves adjustPurchaseToken null for ids missing from the table, so unknown
		// products skip the attribution event but still reach Facebook and GameAnalytics below.
		adjustTokensForInAppIds.TryGetValue(purchase.inAppId, out adjustPurchaseToken);

		if (adjustPurchaseToken != null) {
			// The Level parameter is only attached when a level is selected; from the map, Adjust
			// gets null parameters.
			if (Singleton<LevelsManager>.Instance.selectedLevel != null) {
				var adjustParameters = new Dictionary<string, string>();
				adjustParameters.Add("Level", Singleton<LevelsManager>.Instance.selectedLevel.number.ToString("D4"));
				Adjust.trackEvent(adjustPurchaseToken, adjustParameters);
			} else {
				Adjust.trackEvent(adjustPurchaseToken, null);
			}
		}

		// Facebook purchase event
		FB.LogPurchase(purchase.amount, purchase.currencyIsoCode);

		// Analytics purchase event
		string[] idParts = purchase.inAppId.Split(".".ToCharArray());
		// The gold amount is taken from the last dot-separated part of the in-app id, cut at the
		// first "x". For example "com.peltara.letters.150xgold" gives "150xgold", then "150",
		// then 150. Any id without a leading number in that part makes int.Parse throw.
		string[] tokens = idParts [idParts.Length - 1].Split("x".ToCharArray());
		int goldBought = int.Parse(tokens[0]);

		string json = null;
		string signature = null;

		// With an empty receipt, json and signature stay null and are passed on as null.
		if (!string.IsNullOrEmpty(purchase.receipt)) {
			// The receipt is parsed as a JSON object, and each of the json and signature keys is
			// read only if it is present.
			var dict = Facebook.MiniJSON.Json.Deserialize(purchase.receipt) as Dictionary<string, object>;
			if (dict.ContainsKey("json")) {
				json = dict["json"] as string;
			}
			if (dict.ContainsKey("signature")) {
				signature = dict["signature"] as string;
			}
		}

		// The price is sent in minor units, so 1.99 becomes 199. Convert.ToInt32 rounds rather
		// than truncates, so a float product such as 198.99997 still gives 199.
		GameAnalytics.NewBusinessEventGooglePlay(purchase.currencyIsoCode, Convert.ToInt32(purchase.amount * 100), "Gold Pack", purchase.inAppId, purchase.cartType, json, signature);

		// Inside a level, the events name the selected level. From the map, they use
		// currentUserLevel and a fixed "Map" segment instead of the event prefix.
		if (Singleton<LevelsManager>.Instance.selectedLevel != null) {
			string eventPrefix = Singleton<LevelsManager>.Instance.selectedLevel != null && Singleton<LevelsManager>.Instance.selectedLevel.isEvent ? "Event:" : string.Empty;
			GameAnalytics.NewDesignEvent(eventPrefix + "Purchases:Level" + Singleton<LevelsManager>.Instance.selectedLevel.number.ToString("D4") + ":" + goldBought);
			GameAnalytics.NewDesignEvent(eventPrefix + "Purchases:" + goldBought + ":Level" + Singleton<LevelsManager>.Instance.selectedLevel.number.ToString("D4"));
		} else {
			GameAnalytics.NewDesignEvent("Purchases:Map:Level" + Singleton<LevelsManager>.Instance.currentUserLevel.ToString("D4") + ":" + goldBought);
			GameAnalytics.NewDesignEvent("Purchases:Map:" + goldBought + ":Level" + Singleton<LevelsManager>.Instance.currentUserLevel.ToString("D4"));
		}
	}

	/// <summary>
	/// A purchase of lives is reported as a source of LivesManager.maxLives lives from the map
	/// store. The design event uses currentUserLevel, even though the prefix comes from
	/// selectedLevel.
	/// </summary>
	void OnLivesBought(string origin)
	{
		string eventPrefix = Singleton<LevelsManager>.Instance.selectedLevel != null && Singleton<LevelsManager>.Instance.selectedLevel.isEvent ? "Event:" : string.Empty;
		GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "live", LivesManager.maxLives, "map_store", origin);
		GameAnalytics.NewDesignEvent(eventPrefix + "VirtualCurrency:LivesBought:Level" + Singleton<LevelsManager>.Instance.currentUserLevel.ToString("D4"));
	}

	void OnSocialLivesAdded(int amount, string source)
	{
		// Lives received as gifts are reported as a source, with the giver passed as the item id.
		GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "live", amount, "gift", source);
	}

	void OnLivesAdded(int amount)
	{
		// Lives restored over time are reported as a source with no item id.
		GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "live", amount, "time", null);
	}

	void OnContinueBought()
	{
		string eventPrefix = Singleton<LevelsManager>.Instance.selectedLevel != null && Singleton<LevelsManager>.Instance.selectedLevel.isEvent ? "Event:" : string.Empty;
		// Records the purchase of a continue for the selected level.
		GameAnalytics.NewDesignEvent(eventPrefix + "VirtualCurrency:ContinueBought:Level" + Singleton<LevelsManager>.Instance.selectedLevel.number.ToString("D4"));
	}

	void OnPlayerExitGame()
	{
		// Leaving a level is recorded as spending one life, with the level as the item id.
		GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "live", 1, "ingame", "Level" + Singleton<LevelsManager>.Instance.selectedLevel.number.ToString("D4"));
	}

	void OnGoldSpent(int amount, string itemType, string id)
	{
		// The item type and id the caller gives are passed through unchanged as the sink's type
		// and id.
		GameAnalytics.NewResourceEvent(GAResourceFlowType.Sink, "gold", amount, itemType, id);
	}

	/// <summary>
	/// Every gold gain becomes a source event. A purchase also updates the stored total of gold
	/// bought and the payer tier.
	/// </summary>
	void OnGoldEarned(int amount, string itemType, string id)
	{
		if (itemType == "purchase") {
			// Update gold purchased amount
			int goldPurchased = 0;

			if (MultiUserPlayerPrefs.HasKey("GoldPurchased")) {
				goldPurchased = MultiUserPlayerPrefs.GetInt("GoldPurchased");
			}

			goldPurchased += amount;

			MultiUserPlayerPrefs.SetInt("GoldPurchased", goldPurchased);

			// Set payer type and report it to Analytics
			string payerType = string.Empty;

			// The tier depends on the cumulative total: up to 50 is Minnow, 51 to 100 Dolphin, 101
			// to 500 Whale, and above that Killer Whale. For example, a stored 50 plus a 100 pack
			// gives 150, which is Whale.
			if (goldPurchased <= 50) {
				payerType = "Minnow";
			} else if (goldPurchased <= 100) {
				payerType = "Dolphin";
			} else if (goldPurchased <= 500) {
				payerType = "Whale";
			} else {
				payerType = "Killer Whale";
			}

			// The tier is set as GameAnalytics custom dimension 01 and stored under PayerType,
			// which IsPayer reads.
			GameAnalytics.SetCustomDimension01(payerType);
			MultiUserPlayerPrefs.SetString("PayerType", payerType);
		}

		GameAnalytics.NewResourceEvent(GAResourceFlowType.Source, "gold", amount, itemType, id);
	}

	/// <summary>
	/// The same broadcast covers login and logout, and FB.IsLoggedIn decides which one is reported.
	/// </summary>
	void OnUserLoggedOnFacebook()
	{
		if (FB.IsLoggedIn) {
			GameAnalytics.SetFacebookId(AccessToken.CurrentAccessToken.UserId);
			// Facebook fans count
			LogOnce("Social:LogIn");
			// Through LogOnce, the lives available are only recorded on the first login for this
			// stored profile.
			LogOnce("Social:LogIn:UserStatus:LivesAvailable", Singleton<LivesManager>.Instance.livesAvailable);
		} else {
			// Logouts are not limited to once and are sent on every call.
			GameAnalytics.NewDesignEvent("Social:LogOut");
		}
	}

	void OnUserProfileOpened()
	{
		GameAnalytics.NewDesignEvent("Social:UserProfileOpened");
	}

	/// <summary>
	/// Records each opening of hints, named by the selected level.
	/// </summary>
	void OnHintsOpened()
	{
		string eventPrefix = Singleton<LevelsManager>.Instance.selectedLevel != null && Singleton<LevelsManager>.Instance.selectedLevel.isEvent ? "Event:" : string.Empty;
		GameAnalytics.NewDesignEvent(eventPrefix + "Hints:HintsOpened:Level" + Singleton<LevelsManager>.Instance.selectedLevel.number.ToString("D4"));
	}

	void OnVideoShown()
	{
		// Any exception raised while building the name or sending the event is caught and ignored,
		// so the handler never throws.
		try
		{
			string eventPrefix = Singleton<LevelsManager>.Instance.selectedLevel != null && Singleton<LevelsManager>.Instance.selectedLevel.isEvent ? "Event:" : string.Empty;
			GameAnalytics.NewDesignEvent(eventPrefix + "Hints:VideoShown:Level" + Singleton<LevelsManager>.Instance.selectedLevel.number.ToString("D4"));
		}
		catch (Exception)
		{
		}
	}

	void OnVideoWatched(string origin)
	{
		// The prefix is computed inside the try, so an exception there is swallowed too. The event
		// is named by origin, not by level.
		try
		{
			string eventPrefix = Singleton<LevelsManager>.Instance.selectedLevel != null && Singleton<LevelsManager>.Instance.selectedLevel.isEvent ? "Event:" : string.Empty;
			GameAnalytics.NewDesignEvent(eventPrefix + "Hints:VideoWatched:" + origin);
		}
		catch (Exception)
		{
		}
	}

	void OnInterstitialDisplayed()
	{
		// With no selected level, the event ends in "Launch"; otherwise it ends in the four-digit
		// level.
		string eventSuffix = "Launch";

		if (Singleton<LevelsManager>.Instance.selectedLevel != null) {
			eventSuffix = "Level" + Singleton<LevelsManager>.Instance.selectedLevel.number.ToString("D4");
		}

		GameAnalytics.NewDesignEvent("Interstitials:Show:" + eventSuffix);
	}

	void OnEventShown()
	{
		// Sent each time the event pop-up is shown, with a fixed name.
		GameAnalytics.NewDesignEvent("Event:PopUpShown");
	}

	void OnEventOpened()
	{
		GameAnalytics.NewDesignEvent("Event:EventOpened");
	}

	void OnEventCheckpoint(LevelData level)
	{
		// Checkpoint events name the level passed in rather than selectedLevel.
		GameAnalytics.NewDesignEvent("Event:CheckpointCompleted:Level" + level.number.ToString("D4"));
	}

	void OnEventLoseCheckpoint(LevelData level)
	{
		GameAnalytics.NewDesignEvent("Event:CheckpointFailed:Level" + level.number.ToString("D4"));
	}

	/// <summary>
	/// Stores an "Analytics_" flag per event name, so each name is sent at most once per stored
	/// profile. The flag is written before sending, and the value only matters on that first call.
	/// </summary>
	void LogOnce(string eventName, string value)
	{
		if (!MultiUserPlayerPrefs.HasKey("Analytics_" + eventName)) {
			MultiUserPlayerPrefs.SetInt("Analytics_" + eventName, 1);

			// A null value sends the event with no value; any other value must parse as a float.
			if (value == null) {
				GameAnalytics.NewDesignEvent(eventName);
			} else {
				GameAnalytics.NewDesignEvent(eventName, float.Parse(value));
			}
		}
	}

	/// <summary>
	/// Sends a once-only event with no value.
	/// </summary>
	void LogOnce(string eventName)
	{
		LogOnce(eventName, null);
	}

	/// <summary>
	/// The float is turned into a string and parsed back by the string overload. Int arguments also
	/// end up here through implicit conversion.
	/// </summary>
	void LogOnce(string eventName, float value)
	{
		LogOnce(eventName, value.ToString());
	}

	void CountFailedLevels(int level)
	{
		// The key holds a four-digit level number, so level 7 uses "Analytics_LevelFailed_0007";
		// TimesFailedLevel builds the same key.
		string key = "Analytics_LevelFailed_" + level.ToString("D4");
		int timesFailed = MultiUserPlayerPrefs.HasKey(key) ? MultiUserPlayerPrefs.GetInt(key) : 0;
		MultiUserPlayerPrefs.SetInt(key, timesFailed + 1);
	}

	/// <summary>
	/// Returns 0 for a level that has never been failed.
	/// </summary>
	public int TimesFailedLevel(int level)
	{
		string key = "Analytics_LevelFailed_" + level.ToString("D4");
		return MultiUserPlayerPrefs.HasKey(key) ? MultiUserPlayerPrefs.GetInt(key) : 0;
	}

	public void ConnectWithFacebookPressed(string origin)
	{
		// The origin is part of the event name, so each origin is logged once on its own.
		LogOnce("Social:LogIn:Origin:" + origin);
	}

	/// <summary>
	/// Returns false when no PayerType is stored or when it is Non-Payer, and true once
	/// OnGoldEarned has stored a tier.
	/// </summary>
	public bool IsPayer()
	{
		bool isPayer = false;
		if (MultiUserPlayerPrefs.HasKey("PayerType")) {
			isPayer = MultiUserPlayerPrefs.GetString("PayerType") != "Non-Payer";
		}
		return isPayer;
	}

	/// <summary>
	/// Returns the highest level number won, as stored by OnGameWon, or 0 if no level has been won.
	/// </summary>
	public int MaxUserLevel()
	{
		return MultiUserPlayerPrefs.GetInt("MaxUserLevel", 0);
	}
}
