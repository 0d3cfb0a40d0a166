// The end of a level on the "Game" scene: win with its bonus, saved best and stars, fail and continue, retry, pause and exit.
using System.Collections.Generic;
using System.Linq;
using Host;
using Xunit;

public class EndTests
{
	// The start-up (texts, lives' notifications) on Home, then the level on its preset grid; "cat" and "dog" are words.
	static Session Play(HostHarness h, string level)
	{
		h.Start();
		return GameTests.Play(level, GameTests.Grid, 1, "dog");
	}

	// "cat" (15) reaches the goal of 15; the banner, the bonus and the won panel follow.
	static List<Letter> Win(Session s)
	{
		GameTests.Submit(s, "cat");
		List<Letter> taken = new List<Letter>();
		Messenger.AddListener<Letter>("LetterRemoved", taken.Add);
		s.Execute("wait 8");
		return taken;
	}

	// Score: "cat" uses the only word; Countdown: the 2 s run out.
	static Session Fail(HostHarness h, LevelType type)
	{
		Session s = Play(h, GameTests.Level((int)type, 100, 1, 2));
		if (type == LevelType.Score)
		{
			GameTests.Submit(s, "cat");
		}
		s.Execute("wait 3");
		return s;
	}

	static List<string> Listen(params string[] events)
	{
		List<string> heard = new List<string>();
		foreach (string e in events)
		{
			Messenger.AddListener(e, () => heard.Add(e));
		}
		return heard;
	}

	// Words left (4 - 1) or started 5 s left (20 s less under 1) each take a plain letter for its score.
	[Theory]
	[InlineData(LevelType.Score, 4, 0, 3, "0")]
	[InlineData(LevelType.Countdown, 0, 20, 4, "0:20")]
	public void AWinTurnsWhatIsLeftIntoScoreShowsThePanelAndSavesTheLevel(LevelType type, int words, int time, int bonus, string limit)
	{
		using (HostHarness h = new HostHarness())
		{
			Session s = Play(h, GameTests.Level((int)type, 15, words, time));
			List<Letter> taken = Win(s);
			Assert.Equal(bonus, taken.Count);
			Assert.All(taken, l => Assert.Equal(LetterType.DEFAULT, l.type));
			int score = 15 + taken.Sum(l => l.score);
			Assert.Equal(limit, GameTests.Shown(s, "Hud/Limit"));
			Assert.Equal(score.ToString(), GameTests.Shown(s, "LevelFinishedPopOut/Score"));
			Assert.Equal("1", GameTests.Shown(s, "LevelFinishedPopOut/Number"));
			int stars = ScoreManager.Instance.NumStars(LevelsManager.Instance.selectedLevel, score);
			Assert.Equal(stars >= 2, GameTests.Shown(s, "LevelFinishedPopOut/Stars/Star2") != null);
			Assert.Equal("3 letters", GameTests.Shown(s, "LevelFinishedPopOut/BestWord/Length"));
			Assert.Contains("WordLetter \"T\"", s.Execute("list LevelFinishedPopOut/BestWord/Letters"));
			Assert.Equal(score, MultiUserPlayerPrefs.GetInt("LevelMaxScore_1"));
			Assert.Equal(stars, MultiUserPlayerPrefs.GetInt("LevelStars_1"));
			Assert.True(MultiUserPlayerPrefs.HasKey("AnimateMapProgression"));
			s.Execute("click Game/LevelFinishedPopOut/ContinueButton");
			s.Execute("wait 0.5");
			Assert.Equal("Map", s.Execute("scene"));
		}
	}

	[Theory]
	[InlineData(0)]
	[InlineData(1000)]
	public void TheBestScoreAndItsStarsAreKeptUnlessBeaten(int best)
	{
		using (HostHarness h = new HostHarness())
		{
			Session s = Play(h, GameTests.Level(0, 15, 4));
			LevelData level = GameManager.CurrentInstance.level;
			level.maxScore = best;
			level.stars = 3;
			Win(s);
			int score = int.Parse(GameTests.Shown(s, "LevelFinishedPopOut/Score"));
			Assert.Equal(System.Math.Max(best, score), level.maxScore);
			Assert.Equal(best > score ? 3 : 1, level.stars);
			Assert.Equal(best < score, MultiUserPlayerPrefs.HasKey("LevelMaxScore_1"));
			Assert.Equal(best <= 0, MultiUserPlayerPrefs.HasKey("AnimateMapProgression"));
		}
	}

	[Theory]
	[InlineData(5, 5)]
	[InlineData(3, 4)]
	public void AWinGivesALifeBackOnlyBelowTheMaximum(int before, int after)
	{
		using (HostHarness h = new HostHarness())
		{
			Session s = Play(h, GameTests.Level(0, 15, 1));
			for (int i = before; i < LivesManager.maxLives; i++)
			{
				LivesManager.Instance.SpendLive();
			}
			Win(s);
			Assert.Equal(after, LivesManager.Instance.livesAvailable);
		}
	}

	// The continue costs 9 gold: 5 more words (1 + 5 - 1 used) or 30 more seconds; short of gold nothing changes.
	[Theory]
	[InlineData(LevelType.Score, 9, "5")]
	[InlineData(LevelType.Countdown, 20, "0:30")]
	[InlineData(LevelType.Score, 8, "0")]
	public void AFailOffersToContinueForGold(LevelType type, int gold, string limit)
	{
		using (HostHarness h = new HostHarness())
		{
			Session s = Fail(h, type);
			Assert.Equal(type == LevelType.Score ? "You did not reach the score." : "Time is up.", GameTests.Shown(s, "LevelFailedPopover/Description"));
			GoldManager.Instance.Add(gold);
			List<string> heard = Listen("ExtraMoves", "ContinueBought");
			s.Execute("click Game/LevelFailedPopover/ContinueButton");
			bool bought = gold >= 9;
			Assert.Equal(bought ? new[] { "ContinueBought", "ExtraMoves" } : new string[0], heard);
			Assert.Equal(bought ? gold - 9 : gold, GoldManager.Instance.GoldAmount());
			Assert.Equal(bought, GameTests.Shown(s, "LevelFailedPopover") == null);
			Assert.Equal(limit, GameTests.Shown(s, "Hud/Limit"));
			if (bought && type == LevelType.Score)
			{
				GameTests.Submit(s, "dog");
				Assert.Equal("4", GameTests.Shown(s, "Hud/Limit"));
			}
		}
	}

	// A continue's words are that game's: back on the map the level reads and plays as configured (here the test's 1 word).
	[Fact]
	public void AContinuesWordsStayWithTheGameBought()
	{
		using (HostHarness h = MapTests.OpenMap(0))
		{
			MultiUserPlayerPrefs.SetInt("TutorialShown1", 1);
			AnalyticsTests.Play(h, 1000);
			GoldManager.Instance.Add(9);
			h.Run("click Game/LevelFailedPopover/ContinueButton");
			Assert.Equal("5", GameTests.Shown(h.Session, "Hud/Limit"));
			h.Run("click Game/PauseButton");
			h.Run("click Game/PausePopover/ExitButton");
			h.Run("click Game/ExitPopover/ExitButton");
			h.Run("wait 0.5");
			h.Run("click " + MapTests.IdOf(h, 1));
			Assert.Equal("Score 1000 points in 1 words", HostHarness.Shown(h.Session, "Map/MapUI/LevelWindow/Description"));
			h.Run("click Map/MapUI/LevelWindow/PlayButton");
			h.Run("wait 1");
			Assert.Equal("1", GameTests.Shown(h.Session, "Hud/Limit"));
		}
	}

	// No thanks leads to the retry popup; retry spends a life on the same level, or opens the no-lives popup.
	[Theory]
	[InlineData(5)]
	[InlineData(0)]
	public void DecliningLeadsToRetryWhichPlaysTheLevelAgainForALife(int lives)
	{
		using (HostHarness h = new HostHarness())
		{
			Session s = Fail(h, LevelType.Score);
			while (LivesManager.Instance.livesAvailable > lives)
			{
				LivesManager.Instance.SpendLive();
			}
			GameManager game = GameManager.CurrentInstance;
			s.Execute("click Game/LevelFailedPopover/NoThanksButton");
			Assert.Null(GameTests.Shown(s, "LevelFailedPopover"));
			Assert.Equal("1", GameTests.Shown(s, "RetryPopover/Number"));
			Assert.Equal("15", GameTests.Shown(s, "RetryPopover/Score"));
			s.Execute("click Game/RetryPopover/RetryButton");
			s.Execute("wait 0.5");
			Assert.Equal("Game", s.Execute("scene"));
			Assert.Equal(lives > 0, game == null);
			Assert.Equal(lives > 0, GameTests.Shown(s, "NoLivesPopover") == null);
			Assert.Equal(System.Math.Max(lives - 1, 0), LivesManager.Instance.livesAvailable);
		}
	}

	// The pause button or the back key opens pause; its exit opens the exit popup, which leaves for the map.
	[Theory]
	[InlineData("back", 5)]
	[InlineData("click Game/PauseButton", 0)]
	public void PauseAndExitLeaveForTheMap(string open, int lives)
	{
		using (HostHarness h = new HostHarness())
		{
			Session s = Play(h, GameTests.Level());
			while (LivesManager.Instance.livesAvailable > lives)
			{
				LivesManager.Instance.SpendLive();
			}
			List<string> heard = Listen("PlayerExitGame");
			Messenger.AddListener<GameStatistics>("AllLivesSpent", st => heard.Add("AllLivesSpent"));
			s.Execute(open);
			Assert.NotNull(GameTests.Shown(s, "PausePopover"));
			s.Execute("click Game/PausePopover/ContinueButton");
			Assert.Null(GameTests.Shown(s, "PausePopover"));
			s.Execute("click Game/PauseButton");
			s.Execute("click Game/PausePopover/ExitButton");
			s.Execute("click Game/ExitPopover/ExitButton");
			s.Execute("wait 0.5");
			Assert.Equal("Map", s.Execute("scene"));
			Assert.Equal(lives > 0 ? new[] { "PlayerExitGame" } : new[] { "AllLivesSpent", "PlayerExitGame" }, heard);
			Assert.Equal(lives, LivesManager.Instance.livesAvailable);
		}
	}
}
