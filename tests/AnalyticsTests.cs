// Analytics: what the game's moments send to the analytics stand-ins; progression ids, payer tiers and the difficulty that follows failures.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Host;
using Xunit;

public class AnalyticsTests
{
	static List<string> All { get { return GameAnalyticsSDK.GameAnalytics.Events; } }

	// Level 1's start from the map, as sent.
	const string Start = "Timing:Map|LevelCompletion:#:Start|LevelCompletion:Start:#|progression Start Map:#|";

	// The events sent since that count, joined by "|": design events without "design ", all without a value at the end,
	// level 1's id written #.
	static string Sent(int from)
	{
		return string.Join("|", All.Skip(from).Select(e => Regex.Replace(e, @"^design | [0-9.E-]+$", "").Replace("Level0001", "#")));
	}

	// The player's commands in turn; "lives 0" spends every life first (the test's part).
	static void Run(HostHarness h, params string[] commands)
	{
		foreach (string command in commands)
		{
			while (command == "lives 0" && LivesManager.Instance.SpendLive())
			{
			}
			h.Run(command);
		}
	}

	// Level n (1 unless given) from the map, that goal and one word: its drawn grid's first three letters (made a word) sent.
	internal static void Play(HostHarness h, int goal, int n = 1)
	{
		LevelsManager.Instance.levels[n - 1].scoreGoal = goal;
		LevelsManager.Instance.levels[n - 1].wordsLimit = 1;
		Run(h, "click " + MapTests.IdOf(h, n), "click Map/MapUI/LevelWindow/PlayButton", "wait 1");
		string word = string.Concat(GameTests.Letters(h.Session).Take(3).Select(l => l.Split('"')[1])).ToLower();
		WordsManager.Instance.words[word] = true;
		GameTests.Submit(h.Session, word);
		h.Run("wait 3");
	}

	// A fail, a continue for gold, an exit out of lives; a life back with the clock, then a win.
	[Fact]
	public void AFailAContinueAnExitAndAWinReachGameAnalytics()
	{
		using (HostHarness h = MapTests.OpenMap(0))
		{
			MultiUserPlayerPrefs.SetInt("TutorialShown1", 1);
			int from = All.Count;
			Play(h, 1000);
			GoldManager.Instance.Add(9);
			Run(h, "click Game/LevelFailedPopover/ContinueButton", "lives 0", "click Game/PauseButton", "click Game/PausePopover/ExitButton",
				"click Game/ExitPopover/ExitButton", "wait 0.5");
			UnbiasedTime.Offset = TimeSpan.FromMinutes(30);
			Play(h, 1);
			Assert.Equal(Start + "LevelDesign:Difficulty:EN:#:WordLength|progression Fail Map:#|LevelDesign:Lose:#|"
				+ "LevelDesign:#:Lose:Score|LevelDesign:Lose:CompletionPercentage:#|resource Sink gold 9 continue:#|"
				+ "VirtualCurrency:ContinueBought:#|LevelDesign:Continue:#|LevelDesign:LivesSpent:#|LevelDesign:LivesSpent:Gold:#|"
				+ "LevelDesign:LivesSpent:Pincers:#|LevelDesign:LivesSpent:ExtraMoves:#|resource Sink live 1 ingame:#|"
				+ "Timing:Game:#|resource Source live 1 time:|" + Start + "LevelDesign:Difficulty:EN:#:WordLength|"
				+ "progression Complete Map:#|LevelDesign:Win:#|LevelDesign:#:Win:WordsCount|LevelDesign:#:Win:RemainingWords|"
				+ "LevelDesign:#:Win:Score|LevelDesign:#:Win:Continues|LevelDesign:#:Win:TimesPlayed", Sent(from));
			Assert.Equal(new[] { "design LevelDesign:Level0001:Win:Continues 0", "design LevelDesign:Level0001:Win:TimesPlayed 1" }, All.Skip(All.Count - 2));
			Assert.Single(Adjust.Events, "ADJUST_TOKEN_START_1 Level=0001");
		}
	}

	// Out of lives, the refill short of gold opens the store; a paid pack (the test's own billing answer) buys it; in the
	// level an extra letter is bought for gold.
	[Fact]
	public void GoldLivesPowerUpsAndAPurchaseReachGameAnalyticsWithThePayerTier()
	{
		using (HostHarness h = MapTests.OpenMap(0))
		{
			MultiUserPlayerPrefs.SetInt("TutorialShown1", 1);
			PowerUpsManager.Instance.UnlockPowerUpsIfNecessary(9);
			MapTests.NoLives(h);
			h.Run("click Map/MapUI/NoLivesPopover/RefillButton");
			int from = All.Count;
			Prime31.GoogleIAB.SetNextPurchaseSucceeds(true);
			Run(h, "click " + h.Run("list Packs/Pack(Clone)").Split(' ')[0], "wait 1", "tap Game/PowerUps/EXTRA_LETTERS/PowerUp");
			h.Run("click " + HostHarness.Id(h.Session, "ExtraLettersPopover/Letters/ExtraLetter", "\"E\""));
			Assert.Equal("business EUR 99 Gold Pack:com.peltara.letters.10xgold Lives receipt|Purchases:#:10|Purchases:10:#|dimension01 Minnow|"
				+ "resource Source gold 10 purchase:Lives|resource Source live 5 map_store:LevelWindow|VirtualCurrency:LivesBought:Level0000|"
				+ "resource Sink gold 3 refill:LevelWindow|" + Start + "resource Source extraLetters 1 game_store:0001|resource Sink gold 3 powerup:ExtraLetter|"
				+ "VirtualCurrency:PowerUpsBought:EXTRA_LETTERS:#|VirtualCurrency:PowerUpsBought:EXTRA_LETTERS:1", Sent(from));
			Assert.Equal("ADJUST_TOKEN_GOLD_10 Level=0001", Adjust.Events[0]);
			Assert.Equal(4, GoldManager.Instance.GoldAmount());
		}
	}

	// Ten levels won, an event on the server, a Facebook account: the event, login, profile; out of lives a video gives
	// a life for level 1, whose tutorial is played, then the hints.
	[Fact]
	public void EventSocialVideoTutorialAndHintMomentsReachGameAnalytics()
	{
		using (HostHarness h = new HostHarness())
		{
			EventTests.EventOnServer();
			System.IO.File.WriteAllText(StandIn.Settings.FacebookFile, Accounts.Account("Ann"));
			h.Start();
			MapTests.Win(10);
			Run(h, "click HomeUI/PlayButton", "wait 1");
			int from = All.Count;
			Run(h, "click Map/MapUI/EventButton", "click Map/MapUI/EventPopup/PlayButton", "wait 1", "click BackButton", "wait 1", "click FacebookButton",
				"wait 0.5", "click ProfileButton", "click Map/MapUI/UserProfilePopover/CloseButton");
			MapTests.NoLives(h);
			Run(h, "click Map/MapUI/NoLivesPopover/VideoButton", "wait 1");
			GameTests.Tap(h.Session, "cat");
			Run(h, "click ConfirmButton", "wait 1");
			GameTests.Tap(h.Session, "s");
			Run(h, "tap DeleteButton", "tap OkButton", "click HintButton");
			Assert.Equal("Event:PopUpShown|Event:EventOpened|Timing:Map|Timing:MapEvent|facebookId|Social:LogIn|Social:LogIn:UserStatus:LivesAvailable|"
				+ "Social:LogIn:Origin:Map|Social:UserProfileOpened|Hints:VideoShown:#|Hints:VideoWatched:OneLive|" + Start
				+ "LevelDesign:Difficulty:EN:#:WordLength|Timing:Tutorial:#|Hints:HintsOpened:#", Sent(from));
			Assert.Equal("ADJUST_TOKEN_TUTORIAL_COMPLETED Level=0001", Adjust.Events.Last());
		}
	}

	// A minute away from the app (another app in front, then back) on the map is left out of the map's time.
	[Fact]
	public void TimeAwayFromTheAppIsLeftOutOfTheScenesTime()
	{
		using (HostHarness h = MapTests.OpenMap(0))
		{
			h.Run("wait 2");
			StandIn.Player.Focus(false);
			h.Run("wait 60");
			StandIn.Player.Focus(true);
			Run(h, "wait 1", "click " + MapTests.IdOf(h, 1), "click Map/MapUI/LevelWindow/PlayButton", "wait 1");
			string timing = All.Last(e => e.StartsWith("design Timing:Map "));
			Assert.InRange(float.Parse(timing.Split(' ').Last(), System.Globalization.CultureInfo.InvariantCulture), 3f, 4f);
		}
	}

	// A stored game config cut short: each read of it reports the bug.
	[Fact]
	public void AConfigThatFailsToParseIsReportedAsABug()
	{
		using (HostHarness h = new HostHarness())
		{
			MultiUserPlayerPrefs.Init();
			MultiUserPlayerPrefs.SetString("CachedFilegameConfig", "{\"Default\": {");
			h.Start();
			Run(h, "click HomeUI/PlayButton", "wait 0.5");
			Assert.Contains(All, e => e.StartsWith("error Error [GameConfigManager] Stacktrace: System.NullReferenceException"));
		}
	}

	// Level 1 of difficulty 3 (fails ranged 1..3) played and failed: its cells draw at 3, 3, 2, then 1, whose odds have no J.
	[Fact]
	public void FailuresPastTheRangeStartMakeTheLevelsLettersEasier()
	{
		using (HostHarness h = new HostHarness())
		{
			h.Start();
			string line = GameTests.Level(0, 100, 1, difficulty: 3);
			List<int> cells = new List<int>();
			for (int fails = 0; fails < 4; fails++)
			{
				Session s = GameTests.Play(line, GameTests.Grid, 1, "dog");
				cells.Add(LevelsManager.Instance.selectedLevel.GetDifficultyForCell(0, 0));
				Assert.Equal(fails < 3, DifficultyManager.Instance.LettersFrequency(0, 0)["j"] > 0);
				GameTests.Submit(s, "cat");
				s.Execute("wait 3");
			}
			Assert.Equal(new[] { 3, 3, 2, 1 }, cells);
		}
	}

	[Theory]
	[InlineData(7, false, "Map:Level0007", "")]
	[InlineData(12, true, "Event:Level0012", "Event:")]
	public void ProgressionIdsNameTheMapOrTheEventAndThePaddedLevel(int number, bool isEvent, string id, string prefix)
	{
		using (HostHarness h = new HostHarness())
		{
			h.Start();
			h.Run("wait 0.1");
			LevelsManager.Instance.selectedLevel = new LevelData { number = number, isEvent = isEvent };
			LoadingManager.Instance.loadedLevel = "Game";
			Messenger.Broadcast("LevelLoaded");
			Messenger.Broadcast("GameFailed", new GameStatistics { score = 5 });
			Messenger.Broadcast("GameWon", new GameStatistics { score = 9 });
			Assert.Equal(new[] { "progression Start " + id, "progression Fail " + id + " 5", "progression Complete " + id + " 9" }, All.Where(e => e.StartsWith("progression")));
			Assert.Contains("design " + prefix + "LevelDesign:Win:Level" + number.ToString("D4"), All);
		}
	}

	// Purchased gold adds up: to 50 Minnow, to 100 Dolphin, to 500 Whale, above Killer Whale; gold won is not counted.
	[Theory]
	[InlineData("50", "Minnow")]
	[InlineData("50 1", "Dolphin")]
	[InlineData("100", "Dolphin")]
	[InlineData("100 1", "Whale")]
	[InlineData("500", "Whale")]
	[InlineData("500 1", "Killer Whale")]
	[InlineData("r600", "Non-Payer")]
	public void ThePayerTierFollowsThePurchasedGold(string earned, string tier)
	{
		using (HostHarness h = new HostHarness())
		{
			h.Start();
			h.Run("wait 0.1");
			foreach (string gold in earned.Split(' '))
			{
				Messenger.Broadcast<int, string, string>("GoldEarned", int.Parse(gold.TrimStart('r')), gold[0] == 'r' ? "reward" : "purchase", "Test");
			}
			Assert.Equal("dimension01 " + tier, All.Last(e => e.StartsWith("dimension01")));
			Assert.Equal(tier, MultiUserPlayerPrefs.GetString("PayerType"));
			Assert.Equal(tier != "Non-Payer", AnalyticsManager.Instance.IsPayer());
		}
	}

	// Fails clamped to the level's range and scaled over it; with no range (level 1001: 1..1) always 0.
	[Theory]
	[InlineData(1, 0, 0f, 3)]
	[InlineData(1, 1, 0f, 3)]
	[InlineData(1, 2, 0.5f, 2)]
	[InlineData(1, 3, 1f, 1)]
	[InlineData(1, 9, 1f, 1)]
	[InlineData(1001, 0, 0f, 3)]
	[InlineData(1001, 5, 0f, 3)]
	public void TheDifficultyFactorScalesTheFailuresOverTheLevelsRange(int level, int failed, float factor, int cell)
	{
		using (HostHarness h = new HostHarness())
		{
			h.Start();
			MultiUserPlayerPrefs.SetInt("Analytics_LevelFailed_" + level.ToString("D4"), failed);
			Assert.Equal(factor, DifficultyManager.Instance.GetDifficultyFactor(level));
			Assert.Equal(cell, LevelData.Deserialize(GameTests.Level(number: level, difficulty: 3)).GetDifficultyForCell(0, 0));
		}
	}
}
