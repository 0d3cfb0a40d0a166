// Level play on the "Game" scene: a level line and a preset grid set by the test, played with the host's commands.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Host;
using StandIn;
using Xunit;

public class GameTests
{
	// Rows from the bottom: CATEE / DOGRI / BUNSL / MPHKY / FWVXZ.
	internal const string Grid = "cateedogribunslmphkyfwvxz";

	// A level of a type with its star scores at goal, goal+50, goal+100, its rescue items, covers, grids, difficulty and hard
	// mark; all 19 letter types on but those given.
	internal static string Level(int type = 0, int goal = 100, int words = 10, int time = 0, string special = "0", int number = 1, string rescue = "0",
		string covers = "0", int grids = 1, int difficulty = 1, bool hard = false, params int[] off)
	{
		string types = string.Join("-", Enumerable.Range(0, 19).Select(i => off.Contains(i) ? "0" : "1"));
		return string.Join(",", number, 0, 0, type, goal, goal + 50, goal + 100, words, time, rescue, special, covers, types, 5, grids, 0, difficulty, hard ? 1 : 0);
	}

	// The test's part until the map and the start-up lead here: the selected level, the language, the words; the level's
	// tutorials already seen, unless the grid is null (the level as first met: its tutorials and their letters).
	internal static Session Play(string level, string grid = Grid, float wait = 1, params string[] words)
	{
		MultiUserPlayerPrefs.Init();
		LocalizationManager.Instance.SetLanguage("EN");
		WordsManager.Instance.words = words.Concat(new[] { "cat" }).ToDictionary(w => w, w => true);
		LevelData data = LevelsManager.Instance.selectedLevel = LevelData.Deserialize(level);
		if (grid != null)
		{
			MultiUserPlayerPrefs.SetInt("TutorialShown" + data.number, 1);
			MultiUserPlayerPrefs.SetInt("TutorialGameModeShown" + data.type, 1);
		}
		Scenes.Register();
		Player.LoadScene("Game");
		UnityEngine.Object.FindObjectOfType<LettersSpawner>().presetLetters.AddRange((grid ?? "").Select(c => c.ToString()));
		Player.Frame();
		Session session = new Session();
		session.Execute("wait " + wait);
		return session;
	}

	internal static string[] Letters(Session s)
	{
		return s.Execute("list Grid/Letter").Split('\n').Where(l => l.Contains("Letter \"")).ToArray();
	}

	internal static void Tap(Session s, string word)
	{
		List<string> letters = Letters(s).ToList();
		foreach (char c in word)
		{
			string line = letters.First(l => l.EndsWith("\"" + char.ToUpper(c) + "\""));
			letters.Remove(line);
			Assert.Equal("ok", s.Execute("tap " + line.Split(' ')[0]));
		}
	}

	// The text shown by Game/PATH; null when that object is not active.
	internal static string Shown(Session s, string path)
	{
		return HostHarness.Shown(s, "Game/" + path);
	}

	internal static string Submit(Session s, string word)
	{
		Tap(s, word);
		s.Execute("click ConfirmButton");
		s.Execute("wait 1");
		return Shown(s, "Hud/Score");
	}

	[Fact]
	public void StartFillsTheGridPresetLettersFirstAndShowsTheLevel()
	{
		using (new HostHarness())
		{
			Session s = Play(Level(), "cat", 0);
			s.Execute("tap " + Letters(s)[0].Split(' ')[0]);
			Assert.Equal("", Shown(s, "Word"));
			s.Execute("wait 1");
			string[] letters = Letters(s);
			Assert.Equal(25, letters.Length);
			Assert.Equal("CAT", string.Concat(letters.Take(3).Select(l => l.Split('"')[1])));
			Assert.Equal("0", Shown(s, "Hud/Score"));
			Assert.Equal("10", Shown(s, "Hud/Limit"));
			Assert.Equal("100", Shown(s, "Hud/Goal/Single/Text"));
			Assert.NotNull(Shown(s, "GoalPanel/Score"));
		}
	}

	[Theory]
	[InlineData("bcdfghjklmnpqrstvwxz", "AEIOU")]
	[InlineData("aeiouaeiouaeiouaeiou", "BCDFGHJKLMNPQRSTVWXYZ")]
	public void TheLastCellsKeepTheGridsMinimumVowelsAndConsonants(string preset, string drawnFrom)
	{
		using (new HostHarness())
		{
			Assert.All(Letters(Play(Level(), preset)).Skip(20), l => Assert.Contains(l.Split('"')[1], drawnFrom));
		}
	}

	[Fact]
	public void TappedLettersBuildTheWordAndATapAgainTakesOneOut()
	{
		using (new HostHarness())
		{
			Session s = Play(Level());
			Tap(s, "cat");
			Assert.Equal("CAT", Shown(s, "Word"));
			s.Execute("wait 1");
			Assert.Equal("+15", Shown(s, "Hud/WordScore/WordScoreText"));
			s.Execute("tap " + Letters(s)[1].Split(' ')[0]);
			Assert.Equal("CT", Shown(s, "Word"));
			Assert.Null(Shown(s, "Hud/WordScore/WordScoreText"));
		}
	}

	[Fact]
	public void DeleteTakesTheLastLetterAndDeleteAllTheRest()
	{
		using (new HostHarness())
		{
			Session s = Play(Level());
			Tap(s, "cate");
			s.Execute("tap DeleteButton");
			Assert.Equal("CAT", Shown(s, "Word"));
			s.Execute("tap DeleteAllButton");
			Assert.Equal("", Shown(s, "Word"));
			Tap(s, "cat");
			Assert.Equal("CAT", Shown(s, "Word"));
		}
	}

	[Fact]
	public void ASubmittedWordScoresLeavesTheGridAndLeavesItsBonusLetter()
	{
		using (new HostHarness())
		{
			Session s = Play(Level(), Grid, 1, "cate");
			Assert.Equal("24", Submit(s, "cate"));
			Assert.Equal("9", Shown(s, "Hud/Limit"));
			Assert.Equal("", Shown(s, "Word"));
			string[] letters = Letters(s);
			Assert.Equal(25, letters.Length);
			Assert.Equal("EDOGR", string.Concat(letters.Take(5).Select(l => l.Split('"')[1])));
			Assert.Single(s.Execute("list Grid/Letter/DOUBLE").Split('\n'), l => l.EndsWith("Letter/DOUBLE"));
		}
	}

	// "cat" (3+1+1) x 3 = 15 with a bonus letter on the C; VERTICAL takes D B M F (12), BOMB D O (3),
	// CROSS E E and D B M F (14).
	[Theory]
	[InlineData(LetterType.DEFAULT, "15")]
	[InlineData(LetterType.DOUBLE, "24")]
	[InlineData(LetterType.TRIPLE, "33")]
	[InlineData(LetterType.DOUBLEWORD, "30")]
	[InlineData(LetterType.VERTICAL, "27")]
	[InlineData(LetterType.BOMB, "18")]
	[InlineData(LetterType.CROSS, "29")]
	public void BonusLettersMultiplyOrTakeMoreLetters(LetterType bonus, string score)
	{
		using (new HostHarness())
		{
			Session s = Play(Level(special: "0-0-" + (int)bonus));
			Assert.Equal(score, Submit(s, "cat"));
			Assert.Equal(25, Letters(s).Length);
		}
	}

	[Theory]
	[InlineData("cate", "DOUBLE")]
	[InlineData("cate", null, 11)]
	[InlineData("cated", "TRIPLE")]
	[InlineData("cated", "DOUBLE", 12)]
	[InlineData("catedo", "VERTICAL")]
	[InlineData("catedog", "VERTICAL", 15, 16)]
	[InlineData("catedogr", "CROSS")]
	[InlineData("catedogri", "DOUBLEWORD")]
	public void TheWordsLengthChoosesTheBonusLetterOrAWeakerOneThatIsOn(string word, string bonus, params int[] off)
	{
		using (new HostHarness())
		{
			Session s = Play(Level(off: off), Grid, 1, word);
			Submit(s, word);
			string[] bonuses = s.Execute("list Grid/Letter/").Split('\n').Where(l => !l.Contains("\"") && l.Length > 0).ToArray();
			Assert.Equal(bonus == null ? new string[0] : new[] { "Game/Grid/Letter/" + bonus }, bonuses.Select(l => l.Split(' ')[1]));
		}
	}

	// The best word's letters are kept for the longest word played, not for a shorter one after it; their positions are
	// written with a '.' also where the device's language writes a decimal comma (the kept best word reads back).
	[Theory]
	[InlineData("en-US")]
	[InlineData("de-DE")]
	public void TheLongestWordIsKeptWithItsLetters(string language)
	{
		CultureInfo before = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo(language);
		try
		{
			using (new HostHarness())
			{
				Session s = Play(Level(), Grid, 1, "cate", "dog");
				Submit(s, "cate");
				Submit(s, "dog");
				Assert.Equal("cate", BestWord.Deserialize(GameManager.CurrentInstance.BestWS).word);
				Assert.Equal("cate", BestWord.Deserialize(MultiUserPlayerPrefs.GetString("bestWord")).word);
			}
		}
		finally
		{
			CultureInfo.CurrentCulture = before;
		}
	}

	[Fact]
	public void AnInvalidWordIsRejectedAndStays()
	{
		using (new HostHarness())
		{
			Session s = Play(Level());
			Assert.Equal("0", Submit(s, "cta"));
			Assert.Equal("10", Shown(s, "Hud/Limit"));
			Assert.Equal("CTA", Shown(s, "Word"));
			Assert.NotNull(Shown(s, "SuggestWordPopover"));
		}
	}

	// A word scores 15; Countdown levels run 2 s from the first spawn.
	[Theory]
	[InlineData(LevelType.Score, 100, 1, "GameFailed")]
	[InlineData(LevelType.Score, 15, 1, "GameWon")]
	[InlineData(LevelType.Countdown, 100, 0, "GameFailed")]
	[InlineData(LevelType.Countdown, 10, 1, "GameWon")]
	public void TheGoalReachedFirstWinsAndTheLimitReachedFirstFails(LevelType type, int goal, int words, string end)
	{
		using (new HostHarness())
		{
			Session s = Play(Level((int)type, goal, 1, 2));
			List<string> ends = new List<string>();
			Messenger.AddListener<GameStatistics>("GameWon", st => ends.Add("GameWon"));
			Messenger.AddListener<GameStatistics>("GameFailed", st => ends.Add("GameFailed"));
			if (words > 0)
			{
				Submit(s, "cat");
			}
			s.Execute("wait 3");
			Assert.Equal(new[] { end }, ends);
			Assert.Equal(end == "GameFailed", Shown(s, "LevelFailedPopover") != null);
		}
	}

	[Theory]
	[InlineData(99, 0)]
	[InlineData(100, 1)]
	[InlineData(149, 1)]
	[InlineData(150, 2)]
	[InlineData(200, 3)]
	public void StarsComeAtTheLevelsStarScores(int score, int stars)
	{
		using (new HostHarness())
		{
			Assert.Equal(stars, ScoreManager.Instance.NumStars(LevelData.Deserialize(Level()), score));
		}
	}
}
