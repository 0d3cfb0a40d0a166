// The map: levels with the player's progress, the level window, lives, Play, progress after a win, reset; and the rules under them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Parse;
using Prime31;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests of the map scene. They drive HostHarness with text commands ("click", "wait", "list",
/// "scene", "drag") and write player data directly through MultiUserPlayerPrefs. OpenMap, Win, IdOf
/// and NoLives are also used by PowerUpTests and SettingsTests.
/// </summary>
public class MapTests
{
	/// <summary>
	/// Scene path shared by every cloned level button. In "list" output each button's line ends
	/// with this path, and IdOf filters on that.
	/// </summary>
	const string Button = "Map/Scroll/Levels/LevelButton(Clone)";

	// Home, the saved progress GameManager leaves after wins (and the animation mark), then Play to the map.
	internal static HostHarness OpenMap(int won, bool animate = false)
	{
		HostHarness h = new HostHarness();
		h.Start();
		// Progress is written after Start but before Play loads the map, so the map scene reads it
		// when it opens.
		Win(won);
		if (animate)
		{
			MultiUserPlayerPrefs.SetInt("AnimateMapProgression", 1);
		}
		// "click" answers "ok" when the tap landed; other tests expect "not tappable" for a
		// disabled target.
		Assert.Equal("ok", h.Run("click HomeUI/PlayButton"));
		// The wait lets the scene switch finish before "scene" is asked.
		h.Run("wait 0.3");
		Assert.Equal("Map", h.Run("scene"));
		return h;
	}

	internal static void Win(int won)
	{
		// Levels 1 to won each get 2 stars and a best score of 150, and won = 0 writes nothing.
		// For example, Win(3) fills keys for levels 1 to 3, which EachPlayerSeesTheirOwnProgress
		// reads back as current level 3 and 6 stars.
		for (int n = 1; n <= won; n++)
		{
			MultiUserPlayerPrefs.SetInt("LevelStars_" + n, 2);
			MultiUserPlayerPrefs.SetInt("LevelMaxScore_" + n, 150);
		}
	}

	static List<LevelButtonEvent> Buttons()
	{
		// Objects without a LevelButtonEvent are dropped. Tests index the result as level n at n -
		// 1, so they rely on this order following the level order.
		return Player.AllObjects.Select(o => o.GetComponent<LevelButtonEvent>()).Where(b => b != null).ToList();
	}

	// Level n's button id, as a player reads it from "list".
	internal static string IdOf(HostHarness h, int n)
	{
		// The line must end in a space plus the path, so the token before it is the button's id.
		// The n-th such line is level n, and its first space-separated token is what "click"
		// accepts. ElementAt throws if fewer than n buttons are listed.
		return h.Run("list " + Button).Split('\n').Where(l => l.EndsWith(" " + Button)).ElementAt(n - 1).Split(' ')[0];
	}

	// Every life spent, then (after the test's part) level 1 opened and Play pressed.
	internal static void NoLives(HostHarness h, Action before = null)
	{
		// SpendLive returns true while it could take a life, so the empty loop ends at 0 lives.
		while (Singleton<LivesManager>.Instance.SpendLive())
		{
		}
		if (before != null)
		{
			// Runs with the lives already gone but before the level window opens, so callers can
			// seed the values the no-lives popover reads.
			before();
		}
		h.Run("click " + IdOf(h, 1));
		// With no lives, Play opens NoLivesPopover instead of loading the Game scene.
		h.Run("click Map/MapUI/LevelWindow/PlayButton");
	}

	static void SignIn(string facebookId)
	{
		// Wait blocks until the login task finishes. UpdateData then switches MultiUserPlayerPrefs
		// to that user's data.
		ParseFacebookUtils.LogInAsync(facebookId, "token", DateTime.Now.AddDays(1)).Wait();
		MultiUserPlayerPrefs.UpdateData();
	}

	[Fact]
	public void MapShowsEveryLevelWithTheProgressAndScrolls()
	{
		using (HostHarness h = OpenMap(1))
		{
			List<LevelButtonEvent> buttons = Buttons();
			// One button per configured level.
			Assert.Equal(Singleton<LevelsManager>.Instance.levels.Count, buttons.Count);
			Assert.Equal(1, Singleton<LevelsManager>.Instance.currentUserLevel);
			// 11 to 15 lie past the next rank's first level (10).
			Assert.Equal(Enumerable.Range(1, 10).Select(n => n.ToString()), buttons.Where(b => b.gameObject.activeSelf).Select(b => b.levelNumber.text));
			// Indexes 0, 1, 2 and 8 are levels 1, 2, 3 and 9.
			Assert.Equal(new[] { "ScoreWonIcon", "CountdownIcon", "BreakerIcon", "GoldenLettersHardIcon" }, new[] { 0, 1, 2, 8 }.Select(i => buttons[i].iconRenderer.sprite.name));
			// Level 1 was won with 2 stars, so two of its three star objects show.
			Assert.Equal(new[] { true, true, false }, buttons[0].stars.stars.Select(s => s.activeSelf));
			Assert.False(buttons[1].stars.stars[0].activeSelf);
			Assert.Equal(new[] { false, false, true, false }, buttons.Take(4).Select(b => b.chest.activeSelf));
			Assert.Contains(Button + "/Chest/Banner \"Gift\"", h.Run("list Banner"));
			// Only the won level and the next one take taps; later levels have their colliders
			// off.
			Assert.Equal(new[] { true, true, false, false }, buttons.Take(4).Select(b => b.GetComponent<Collider2D>().enabled));
			// With one level won, the marker stands on level 2.
			Assert.Equal(buttons[1].transform.position, GameObject.Find("Marker").transform.position);

			Transform levels = GameObject.Find("Levels").transform;
			Transform cloud = GameObject.Find("Cloud1").transform;
			float cloudY = cloud.localPosition.y;
			// A 960-unit drag moves the level strip to y = -5, and Cloud1 moves with it.
			h.Run("drag Map/Scroll -960");
			Assert.Equal(-5f, levels.localPosition.y, 3);
			Assert.True(cloud.localPosition.y < cloudY);
			// A far longer drag stops at -20, so the scroll is bounded.
			h.Run("drag Map/Scroll -9600");
			Assert.Equal(-20f, levels.localPosition.y, 3);
		}
	}

	[Fact]
	public void TappingALevelOpensItsWindowAndCloseHidesIt()
	{
		using (HostHarness h = OpenMap(1))
		{
			h.Run("click " + IdOf(h, 1));
			// Tapping a button selects that LevelData instance itself, not a copy of its number.
			Assert.Same(Singleton<LevelsManager>.Instance.levels[0], Singleton<LevelsManager>.Instance.selectedLevel);
			string window = h.Run("list LevelWindow");
			Assert.Contains("LevelWindow/Number \"1\"", window);
			Assert.Contains("LevelWindow/Description \"Score 100 points in 10 words\"", window);
			Assert.Contains("LevelWindow/Stars/Star2", window);
			// The window shows the earned stars, here two, and not a third.
			Assert.DoesNotContain("Star3", window);
			h.Run("click Map/MapUI/LevelWindow/CloseButton");
			// An empty listing means the window is gone from the scene.
			Assert.Equal("", h.Run("list LevelWindow"));
		}
	}

	[Fact]
	public void PlaySpendsALifeAndLoadsTheLevelOrAsksForLives()
	{
		using (HostHarness h = OpenMap(0))
		{
			LivesManager lives = Singleton<LivesManager>.Instance;
			// Popover count taken before Play; it is unchanged afterwards because Play with lives
			// opens no popover.
			int popovers = Popover.popoversVisibleNow;
			h.Run("click " + IdOf(h, 1));
			h.Run("click Map/MapUI/LevelWindow/PlayButton");
			h.Run("wait 0.5");
			Assert.Equal("Game", h.Run("scene"));
			// Starting from the full 5, Play spends one life.
			Assert.Equal(4, lives.livesAvailable);
			Assert.Equal(popovers, Popover.popoversVisibleNow);
			Assert.Equal(1, Singleton<LevelsManager>.Instance.selectedLevel.number);

			Player.LoadScene("Map");
			h.Run("wait 0.1");
			NoLives(h);
			Assert.Equal("Map", h.Run("scene"));
			Assert.Contains("Map/MapUI/NoLivesPopover", h.Run("list Popover"));
			Assert.Equal("", h.Run("list LevelWindow"));
			// A life won in the popover (here a watched video) runs Play's callback.
			h.Run("click Map/MapUI/NoLivesPopover/VideoButton");
			h.Run("wait 0.5");
			Assert.Equal("Game", h.Run("scene"));
			// The video gives one life and Play spends it at once, leaving 0.
			Assert.Equal(0, lives.livesAvailable);
		}
	}

	[Theory]
	[InlineData(0, 0)]
	[InlineData(29, 0)]
	[InlineData(30, 1)]
	[InlineData(95, 3)]
	[InlineData(600, 5)]
	public void LivesComeBackOneEveryHalfHourOfTheGameClockUpToTheMaximum(int minutes, int expected)
	{
		using (HostHarness h = new HostHarness())
		{
			h.Start();
			int added = 0;
			Messenger.AddListener<int>("LivesAdded", n => added += n);
			LivesManager lives = Singleton<LivesManager>.Instance;
			Assert.Equal(LivesManager.maxLives, lives.livesAvailable);
			while (lives.SpendLive())
			{
			}
			Assert.False(lives.SpendLive());
			Assert.Equal(0, lives.livesAvailable);
			// Spending the last life schedules notification request 1 for a full refill of 5 ×
			// 1800 seconds; up to 5 seconds may already have passed.
			Assert.InRange(EtceteraAndroid.Notifications.Single(n => n.requestCode == 1).secondsFromNow, 5 * 1800 - 5, 5 * 1800);

			// Moving UnbiasedTime forward is what lets lives return.
			UnbiasedTime.Offset = TimeSpan.FromMinutes(minutes);
			h.Run("wait 0.1");
			Assert.Equal(expected, lives.livesAvailable);
			Assert.Equal(expected, added);
			// The refill notification stays scheduled only while lives are below the maximum.
			Assert.Equal(expected < 5, EtceteraAndroid.Notifications.Any(n => n.requestCode == 1));
			MultiUserPlayerPrefs.Init();
			Assert.Equal(expected, MultiUserPlayerPrefs.GetInt("Lives"));
		}
	}

	[Fact]
	public void AfterAFirstWinTheMarkerMovesToTheNextLevelAndItsChestGivesTheTreasure()
	{
		using (HostHarness h = OpenMap(2, true))
		{
			List<LevelButtonEvent> buttons = Buttons();
			Transform marker = GameObject.Find("Marker").transform;
			Assert.Equal(buttons[1].transform.position, marker.position);
			h.Run("wait 4");
			Assert.Equal(buttons[2].transform.position, marker.position);
			// The animation consumes the one-off mark, so a later map opening does not replay it.
			Assert.False(MultiUserPlayerPrefs.HasKey("AnimateMapProgression"));
			Assert.True(buttons[2].gift.gameObject.activeSelf);
			// Level 3's chest pays 50 gold and one pincer.
			Assert.Equal(50, Singleton<GoldManager>.Instance.GoldAmount());
			Assert.Equal(1, Singleton<PowerUpsManager>.Instance.PowerUpsAvailable(PowerUpType.PINCER));
			h.Run("wait 2.5");
			Assert.False(buttons[2].gift.gameObject.activeSelf);
			// When the gift hides, level 3's window opens on its own.
			Assert.Contains("LevelWindow/Number \"3\"", h.Run("list LevelWindow"));
		}
	}

	[Fact]
	public void ARankUpChestUnlocksTheLevelsOfTheNextRank()
	{
		using (HostHarness h = OpenMap(9, true))
		{
			List<LevelButtonEvent> buttons = Buttons();
			// buttons[10] is level 11, the first of the next rank, hidden before the rank-up
			// chest.
			Assert.False(buttons[10].gameObject.activeSelf);
			h.Run("wait 6");
			Assert.Equal(100, Singleton<GoldManager>.Instance.GoldAmount());
			Assert.True(buttons[10].gameObject.activeSelf && buttons[11].gameObject.activeSelf);
			Assert.Equal("RANK_2", UserProfileRanks.Instance.Current().rankName);
			// Unlike an ordinary chest, the rank-up opens no level window.
			Assert.Equal("", h.Run("list LevelWindow"));
		}
	}

	[Fact]
	public void SettingsShowAndHideAndResetClearsTheProgress()
	{
		using (HostHarness h = OpenMap(1))
		{
			h.Run("click Map/MapUI/SettingsButton");
			Assert.Contains("SettingsPopover/ResetButton", h.Run("list SettingsPopover"));
			h.Run("click Map/MapUI/SettingsPopover/CloseButton");
			Assert.Equal("", h.Run("list SettingsPopover"));
			h.Run("click Map/MapUI/SettingsButton");
			h.Run("click Map/MapUI/SettingsPopover/ResetButton");
			Assert.Equal("Map", h.Run("scene"));
			Assert.False(MultiUserPlayerPrefs.HasKey("LevelMaxScore_1"));
			// Reset leaves the map open with no level won.
			Assert.Equal(0, Singleton<LevelsManager>.Instance.currentUserLevel);
			Assert.False(Buttons()[0].stars.stars[0].activeSelf);
		}
	}

	[Fact]
	public void EveryConfigLevelParsesAndWritesBackTheSameLine()
	{
		var bugs = new List<string>();
		Messenger.AddListener<string>("BugDetected", bugs.Add);
		try
		{
			// Blank lines are skipped so that every line left is a level.
			string[] lines = File.ReadAllLines(Path.Combine(Player.ResourcesFolder, "levelsConfig.txt")).Where(l => l.Length > 0).ToArray();
			List<LevelData> levels = lines.Select(LevelData.Deserialize).ToList();
			// Serialize adds ",0,0" to each config line, and otherwise returns the line exactly as
			// read.
			Assert.Equal(lines.Select(l => l + ",0,0"), levels.Select(LevelData.Serialize));
			Assert.Empty(bugs);
			// Every LevelType value is used by at least one configured level.
			Assert.Equal(Enum.GetValues(typeof(LevelType)).Cast<LevelType>(), levels.Select(l => l.type).Distinct().OrderBy(t => t));
			Assert.Contains(levels, l => l.numGrids == 2);
			Assert.Contains(levels, l => l.treasure != null && l.treasure.ContainsRankUp());
			// A malformed line does not throw; it broadcasts exactly one BugDetected.
			LevelData.Deserialize("13,0,0,0,100");
			Assert.Single(bugs);
		}
		finally
		{
			// Removes the BugDetected listener even when an assertion fails, so later tests do not
			// feed this list.
			Messenger.Cleanup();
		}
	}

	[Fact]
	public void EachPlayerSeesTheirOwnProgress()
	{
		using (HostHarness h = new HostHarness())
		{
			h.Start();
			SignIn("1001");
			Win(3);
			h.Run("click HomeUI/PlayButton");
			h.Run("wait 1");
			Assert.Equal(3, Singleton<LevelsManager>.Instance.currentUserLevel);
			SignIn("1002");
			Player.LoadScene("Map");
			h.Run("wait 0.1");
			Assert.Equal(0, Singleton<LevelsManager>.Instance.currentUserLevel);
			// The second id starts with no progress even though it shares the harness.
			Assert.Equal(0, Singleton<LevelsManager>.Instance.GetNumStars());
			SignIn("1001");
			Player.LoadScene("Map");
			h.Run("wait 0.1");
			Assert.Equal(3, Singleton<LevelsManager>.Instance.currentUserLevel);
			// Three wins at 2 stars each give 6 stars.
			Assert.Equal(6, Singleton<LevelsManager>.Instance.GetNumStars());
		}
	}

	[Theory]
	[InlineData("e", "E")]
	[InlineData("E", "e")]
	[InlineData("ñ", "Ñ")]
	public void ExtraLettersAreKeptWithoutCase(string given, string asked)
	{
		using (HostHarness h = new HostHarness())
		{
			h.Start();
			List<string> added = PowerUpTests.Record();
			PowerUpsManager powerUps = Singleton<PowerUpsManager>.Instance;
			// Stock is counted without regard to case, so 2 added in one case plus 1 in the other
			// gives 3 under either spelling, including ñ and Ñ.
			powerUps.AddExtraLetter(given, 2, "reward", "Treasure0003");
			powerUps.AddExtraLetter(asked, 1, "gift", "iMessage");
			Assert.Equal(3, powerUps.ExtraLetterAvailable(asked));
			Assert.Equal(3, powerUps.ExtraLetterAvailable(given));
			Assert.Equal(new[] { "EXTRA_LETTERS 2 reward-Treasure0003", "EXTRA_LETTERS 1 gift-iMessage" }, added);
		}
	}
}
