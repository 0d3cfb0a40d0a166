// Level types on the "Game" scene: blockers and covers, collectibles, golden letters, rescue items, stacked grids; levels made by the test.
using System.Collections.Generic;
using System.Linq;
using Host;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>
/// Levels are built with Line and played on the default preset grid; special and cover entries read
/// as row-column-type with rows from the bottom, as "0-3-8" is the coconut at At(0, 0, 3). Letters
/// are tapped by the ids "list" prints, and goals are read from the HUD texts.
/// </summary>
public class LevelTypeTests
{
	// GameTests.Level with the rescue items, covers, grids, rescue looks (0-1), collectibles and golden letters given.
	static string Line(int type, string special = "0", string covers = "0", string rescue = "0", int grids = 1, string collectibles = "0", string golden = "0", int words = 10)
	{
		return GameTests.Level(type, 100, words, 0, special, rescue: rescue, covers: covers, grids: grids) + ",0-1," + collectibles + "," + golden;
	}

	static LettersSpawner Grid(int i)
	{
		return GameManager.CurrentInstance.letterSpawners[i];
	}

	// The letter in a grid's cell, rows from the bottom.
	static Letter At(int grid, int row, int column)
	{
		// A letter in row r sits at local y r + 0.5, so row 2 matches y within 0.01 of 2.5; First
		// throws when the cell holds no letter.
		return Grid(grid).lettersInGame.First(l => l.column == column && System.Math.Abs(l.transform.localPosition.y - row - 0.5f) < 0.01f);
	}

	// Taps the letters by the ids "list" shows for their grid, as a word of the list, and submits it.
	static void Submit(Session s, params Letter[] letters)
	{
		// The letters' text is added to the word list first, so any run of letters submits as a
		// valid word.
		WordsManager.Instance.words[string.Concat(letters.Select(l => l.letter)).ToLower()] = true;
		foreach (Letter letter in letters)
		{
			Transform grid = letter.transform.parent;
			// A letter's index among its grid's active children is taken as the index of its id in
			// the list output; children without a Letter are left out so both orders line up.
			List<Letter> order = Player.AllObjects.Where(o => o != null && o.activeInHierarchy && o.transform.parent == grid).Select(o => o.GetComponent<Letter>()).Where(l => l != null).ToList();
			string[] ids = s.Execute("list " + grid.name + "/Letter").Split('\n').Where(l => l.Contains("Letter \"")).Select(l => l.Split(' ')[0]).ToArray();
			Assert.Equal("ok", s.Execute("tap " + ids[order.IndexOf(letter)]));
		}
		s.Execute("click ConfirmButton");
		s.Execute("wait 1");
	}

	static void BottomRow(Session s, int grid = 0)
	{
		Submit(s, At(grid, 0, 0), At(grid, 0, 1), At(grid, 0, 2));
	}

	static bool Won()
	{
		return GameManager.CurrentInstance.gameWon;
	}

	[Fact]
	public void BlockersAndCoversSitInTheirCellsAndTheWordsNeighboursClearThemToTheWin()
	{
		using (new HostHarness())
		{
			// A coconut sits right of the bottom-row word and a cover above its T; the goal shows
			// 1.
			Session s = GameTests.Play(Line(2, "0-3-8", "1-2-1"));
			Letter coconut = At(0, 0, 3), covered = At(0, 1, 2);
			Assert.Equal(LetterType.COCONUT, coconut.type);
			Assert.Contains("Game/Grid/Letter/COCONUT", s.Execute("list COCONUT"));
			Assert.EndsWith("Game/Grid/Letter/Cover", s.Execute("list Cover"));
			Assert.Equal("1", GameTests.Shown(s, "Hud/Goal/Single/Text"));
			BottomRow(s);
			// The first word lifts the cover and cracks the coconut (sprite COCONUT1) without
			// lowering the goal; the second turns it into a plain letter, which wins.
			Assert.True(covered.cover == null);
			Assert.Equal("", s.Execute("list Cover"));
			Assert.Equal("COCONUT1", coconut.breakable.spriteRenderer.sprite.name);
			Assert.Equal("1", GameTests.Shown(s, "Hud/Goal/Single/Text"));
			Assert.False(Won());
			BottomRow(s);
			Assert.Equal(LetterType.DEFAULT, coconut.type);
			Assert.Null(GameTests.Shown(s, "Hud/Goal/Single/Text"));
			Assert.NotNull(GameTests.Shown(s, "Hud/Goal/Single/Check"));
			Assert.True(Won());
		}
	}

	// The letter at row 0, column 3 after 0 to 3 words of the bottom row's first three letters; * = covered, - = gone.
	[Theory]
	[InlineData(6, false, "ICE ICE_BROKEN DEFAULT DEFAULT")]
	[InlineData(7, true, "ICE_BROKEN* ICE_BROKEN DEFAULT DEFAULT")]
	[InlineData(8, false, "COCONUT COCONUT DEFAULT DEFAULT")]
	[InlineData(9, false, "DOUBLEROCK DOUBLEROCK DOUBLEROCK DEFAULT")]
	[InlineData(5, true, "DOUBLE_INK* DOUBLE_INK DOUBLE_INK DOUBLE_INK")]
	[InlineData(17, false, "LIFE_PRESERVER - - -")]
	[InlineData(18, true, "ANCHOR* ANCHOR ANCHOR ANCHOR")]
	[InlineData(0, true, "DEFAULT* DEFAULT DEFAULT DEFAULT")]
	public void AWordHitsItsOrthogonalNeighboursEachBlockerItsWay(int type, bool covered, string states)
	{
		using (new HostHarness())
		{
			// Each type sits at row 0, column 3, so every BottomRow hits it once: ice (6) reads
			// ICE, then ICE_BROKEN after one word, then DEFAULT.
			Session s = GameTests.Play(Line(0, "0-3-" + type, covered ? "0-3-1" : "0"));
			Letter letter = At(0, 0, 3);
			List<string> seen = new List<string>();
			for (int i = 0; i < 4; i++)
			{
				if (i > 0)
				{
					BottomRow(s);
				}
				// letter == null uses the engine's equality, so a destroyed letter reads "-", as
				// the life preserver does after one word.
				seen.Add(letter == null ? "-" : letter.type + (letter.cover != null ? "*" : ""));
			}
			Assert.Equal(states, string.Join(" ", seen));
		}
	}

	// A used ink letter steps down; a used coconut or anchor stays and the next tap puts it in a word again.
	[Fact]
	public void UsedInkStepsDownAndUsedBlockersStayForTheNextWord()
	{
		using (new HostHarness())
		{
			Session s = GameTests.Play(Line(3, "0-0-5;0-4-8"));
			// Ink at row 0, column 0 and a coconut at row 0, column 4 go in one word; after it the
			// ink is INK and one goal is left, and after a second word the ink is gone and the
			// coconut plain, which wins.
			Letter ink = At(0, 0, 0), coconut = At(0, 0, 4);
			Submit(s, ink, coconut, At(0, 2, 2));
			Assert.Equal(LetterType.INK, ink.type);
			Assert.Equal("1", GameTests.Shown(s, "Hud/Goal/Double/Text1"));
			Submit(s, ink, coconut, At(0, 2, 2));
			Assert.True(ink == null);
			Assert.Equal(LetterType.DEFAULT, coconut.type);
			Assert.True(Won());
		}
	}

	[Theory]
	[InlineData("11-1;0", "Single/Text")]
	[InlineData("11-1;1", "Double/Text2")]
	public void CollectedLettersCountWhenUsedAndBlockersWhenTheLevelSays(string collectibles, string goal)
	{
		using (new HostHarness())
		{
			// The collectibles field decides where the goal shows: with ";0" in Single/Text, with
			// ";1" in Double/Text2.
			Session s = GameTests.Play(Line(7, "0-3-8", collectibles: collectibles));
			Assert.Equal("1", GameTests.Shown(s, "Hud/Goal/" + goal));
			Letter coconut = At(0, 0, 3);
			Submit(s, At(0, 0, 0), At(0, 0, 1), At(0, 0, 2), At(0, 1, 0));
			Letter bonus = Grid(0).lettersInGame.Single(l => l.type == LetterType.DOUBLE);
			Assert.False(Won());
			Submit(s, bonus, coconut, Grid(0).lettersInGame.First(l => l != bonus && l != coconut));
			Assert.Null(GameTests.Shown(s, "Hud/Goal/" + goal));
			Assert.True(Won());
		}
	}

	[Fact]
	public void AGoldenLetterComesAfterItsWordsWithAScoreInItsRangeAndCountsWhenUsed()
	{
		using (new HostHarness())
		{
			Session s = GameTests.Play(Line(8, golden: "1-4-4-1"));
			Assert.Equal("1", GameTests.Shown(s, "Hud/Goal/Single/Text"));
			BottomRow(s);
			// After one word a single golden letter is on the grid, with score 4; using it in the
			// next word clears the goal.
			Letter golden = Grid(0).lettersInGame.Single(l => l.type == LetterType.GOLDEN);
			Assert.Equal(4, golden.score);
			Assert.Contains("Letter/GOLDEN", s.Execute("list GOLDEN"));
			Submit(s, new[] { golden }.Concat(Grid(0).lettersInGame.Where(l => l != golden).Take(2)).ToArray());
			Assert.Null(GameTests.Shown(s, "Hud/Goal/Single/Text"));
			Assert.True(Won());
		}
	}

	// Words until the first item of that type is on the grid (one word fewer than configured never happens at no failures).
	[Theory]
	[InlineData(8, "0", "2-1-10-2", LetterType.GOLDEN, 2)]
	[InlineData(5, "1-2-0", "0", LetterType.RESCUE1, 2)]
	[InlineData(5, "1-0-0;2-3-1", "0", LetterType.RESCUE2, 3)]
	public void GoldenLettersAndRescueItemsEnterAfterTheirWords(int type, string rescue, string golden, LetterType item, int words)
	{
		using (new HostHarness())
		{
			Session s = GameTests.Play(Line(type, rescue: rescue, golden: golden));
			int used = 0;
			// At most five words are played and the loop stops once the item is on grid 0, so used
			// counts the words it took.
			for (; used < 5 && !Grid(0).lettersInGame.Any(l => l.type == item); used++)
			{
				BottomRow(s);
			}
			Assert.Equal(words, used);
		}
	}

	[Theory]
	[InlineData("1-0-1;1-1-1", "1-0-0;1-0-0", "2/2", true)]
	[InlineData("1-0-1;1-1-2", "1-0-0;2-0-0", "1/1 1/1", true)]
	[InlineData("1-0-1", "1-0-0;2-9-0", "1/1 0/1", false)]
	public void RescueItemsFallAsTheLettersBelowLeaveAndEveryNeededOneWins(string special, string rescue, string counters, bool won)
	{
		using (new HostHarness())
		{
			Session s = GameTests.Play(Line(5, special, rescue: rescue));
			Assert.StartsWith("0/", GameTests.Shown(s, "Hud/RescueCounter/Rescue1"));
			BottomRow(s);
			// The counters are joined in order, skipping a hidden Rescue2: "1/1 0/1" means the
			// second item is still missing, so the level is not won.
			Assert.Equal(counters, string.Join(" ", new[] { "Rescue1", "Rescue2" }.Select(n => GameTests.Shown(s, "Hud/RescueCounter/" + n)).Where(t => t != null)));
			Assert.Empty(Grid(0).rescueLettersInGame);
			Assert.Equal(won, Won());
		}
	}

	[Fact]
	public void ABottleStartsOnTheTopGridAndMovesDownWhenItsItemsHavePassed()
	{
		using (new HostHarness())
		{
			Session s = GameTests.Play(Line(6, "6-0-1", rescue: "1-0-0", grids: 2));
			Assert.Equal(0f, Camera.main.transform.position.y);
			s.Execute("click GoalPanel");
			s.Execute("wait 3");
			// Clicking the goal panel and waiting moves the camera up to the top grid, where the
			// item waits in row 1, column 0.
			Assert.Equal(6, Camera.main.transform.position.y, 3);
			Letter item = At(1, 1, 0);
			Assert.Equal("Rescue1", item.bonusLetter.GetComponent<SpriteRenderer>().sprite.name);
			BottomRow(s, 1);
			// After the top grid's word the item is in grid 0, yet the counter stays 0/1.
			Assert.Same(Grid(0).transform, item.transform.parent);
			Assert.Equal("0/1", GameTests.Shown(s, "Hud/RescueCounter/Rescue1"));
			s.Execute("wait 3");
			Assert.Equal(0, Camera.main.transform.position.y, 3);
			// Column 0 of grid 0, rows 0 to 4, as one word takes the item out and collects it.
			Submit(s, Enumerable.Range(0, 5).Select(r => At(0, r, 0)).ToArray());
			Assert.Equal("1/1", GameTests.Shown(s, "Hud/RescueCounter/Rescue1"));
			Assert.True(Won());
		}
	}

	[Fact]
	public void AStackedGridsGoalMovesPlayDownAndTheLowestGridsGoalWins()
	{
		using (new HostHarness())
		{
			Session s = GameTests.Play(Line(4, "5-3-7;0-3-7", grids: 2));
			// Ice at column 3 of both grids makes a goal of 2; the top grid's word breaks its ice
			// and lowers the goal to 1 without a win.
			Assert.Equal("2", GameTests.Shown(s, "Hud/Goal/Single/Text"));
			s.Execute("click GoalPanel");
			s.Execute("wait 3");
			BottomRow(s, 1);
			Assert.Equal("", s.Execute("list Grid1/Letter/ICE"));
			Assert.Equal("1", GameTests.Shown(s, "Hud/Goal/Single/Text"));
			Assert.False(Won());
			s.Execute("wait 5");
			Assert.Equal(0, Camera.main.transform.position.y, 3);
			BottomRow(s);
			Assert.True(Won());
		}
	}

	[Theory]
	[InlineData(0, "0", "0", 1, 0.15f)]
	[InlineData(4, "0-3-7;4-4-7", "0", 1, 0.5f)]
	[InlineData(5, "0-0-1", "1-0-0;1-9-0", 1, 0.5f)]
	[InlineData(6, "0", "1-9-0", 2, 0.5f)]
	public void AFailedLevelTellsHowMuchOfItsGoalWasDone(int type, string special, string rescue, int grids, float done)
	{
		using (new HostHarness())
		{
			// With words: 1 the single BottomRow word is the last, so the level fails at once and
			// the listener fills failed; on the type-0 level that word's 15 of the goal 100 gives
			// 0.15.
			Session s = GameTests.Play(Line(type, special, rescue: rescue, grids: grids, words: 1));
			GameStatistics failed = null;
			Messenger.AddListener<GameStatistics>("GameFailed", statistics => failed = statistics);
			BottomRow(s, grids - 1);
			Assert.Equal(done, failed.completionPercentage, 3);
		}
	}
}
