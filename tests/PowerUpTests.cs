// Power-ups and hints in a level: the bar (stock, lock, plus), extra letters, pincer, shuffle, word hints; and their rules.
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests of the in-level power-up bar and hints. Play sets up stock and gold, then opens a level
/// from GameTests, and Record turns Messenger events into strings for comparison.
/// </summary>
public class PowerUpTests
{
	// The player's state before the level: levels won (chests reached unlock), stock and gold.
	static Session Play(int won = 9, int pincers = 0, int shuffles = 0, int gold = 0, string letter = null, params string[] words)
	{
		MultiUserPlayerPrefs.Init();
		PowerUpsManager powerUps = Singleton<PowerUpsManager>.Instance;
		// Unlocks what the chests of the won levels grant. The default of 9 unlocks all three, as
		// the unlock theory shows.
		powerUps.UnlockPowerUpsIfNecessary(won);
		powerUps.AddPowerUps(PowerUpType.PINCER, pincers, "reward", "Test");
		powerUps.AddPowerUps(PowerUpType.SHUFFLE, shuffles, "reward", "Test");
		if (letter != null)
		{
			powerUps.AddExtraLetter(letter, 1, "reward", "Test");
		}
		// Sets gold directly to the given amount, whatever was there before.
		MultiUserPlayerPrefs.SetInt("gold", gold);
		return GameTests.Play(GameTests.Level(), GameTests.Grid, 1, words);
	}

	static string Grid(Session s)
	{
		// Each letter's text sits between its first pair of quotes. Joining them gives the grid as
		// one string in listing order, for example starting "CATEE".
		return string.Concat(GameTests.Letters(s).Select(l => l.Split('"')[1]));
	}

	internal static List<string> Record()
	{
		List<string> heard = new List<string>();
		// Each listener appends one formatted line to a shared list. Tests call Record after Play,
		// so stocking during setup is not recorded.
		Messenger.AddListener<PowerUpType, int, string>("PowerUpsAdded", (t, n, from) => heard.Add(t + " " + n + " " + from));
		Messenger.AddListener<int, string, string>("GoldSpent", (n, item, id) => heard.Add("GoldSpent " + n + " " + id));
		Messenger.AddListener<Letter>("OnPowerUpRemovedLetter", l => heard.Add("Removed " + l.text.text));
		Messenger.AddListener("Shuffle", () => heard.Add("Shuffle"));
		return heard;
	}

	// Level n's chest unlocks: 3 the pincer, 5 the extra letters, 7 the shuffle; the map unlocks those of the level reached.
	[Theory]
	[InlineData(1, "")]
	[InlineData(2, "PINCER")]
	[InlineData(4, "PINCER EXTRA_LETTERS")]
	[InlineData(6, "PINCER EXTRA_LETTERS SHUFFLE")]
	public void ThePowerUpsOfTheChestsReachedUnlockOnTheMap(int won, string unlocked)
	{
		using (MapTests.OpenMap(won))
		{
			PowerUpType[] types = { PowerUpType.PINCER, PowerUpType.EXTRA_LETTERS, PowerUpType.SHUFFLE };
			Assert.Equal(unlocked, string.Join(" ", types.Where(t => Singleton<PowerUpsManager>.Instance.PowerUpUnlocked(t))));
		}
	}

	[Fact]
	public void TheBarShowsEachStockALockUntilUnlockedAndAPlusWhenEmpty()
	{
		using (new HostHarness())
		{
			// Two wins unlock only the pincer. There are 2 pincers and one "b" in stock, which
			// stays hidden while extra letters are locked.
			Session s = Play(2, 2, 0, 0, "b");
			Assert.Equal("2", GameTests.Shown(s, "PowerUps/PINCER/Amount"));
			Assert.Null(GameTests.Shown(s, "PowerUps/PINCER/Plus"));
			Assert.Null(GameTests.Shown(s, "PowerUps/PINCER/Lock"));
			Assert.NotNull(GameTests.Shown(s, "PowerUps/EXTRA_LETTERS/Lock"));
			Assert.Null(GameTests.Shown(s, "PowerUps/EXTRA_LETTERS/PowerUp"));
			// A locked power-up shows an empty amount.
			Assert.Equal("", GameTests.Shown(s, "PowerUps/EXTRA_LETTERS/Amount"));
			s.Execute("tap Game/PowerUps/EXTRA_LETTERS/Lock");
			Assert.Null(GameTests.Shown(s, "ExtraLettersPopover"));
			Singleton<PowerUpsManager>.Instance.UnlockPowerUpsIfNecessary(9);
			// Removing 5 from a stock of 2 leaves 0, not a negative count.
			Singleton<PowerUpsManager>.Instance.AddPowerUps(PowerUpType.PINCER, -5, "ingame", "Level0001");
			// The "b" stocked earlier shows once the unlock happens.
			Assert.Equal("1", GameTests.Shown(s, "PowerUps/EXTRA_LETTERS/Amount"));
			Assert.Equal("", GameTests.Shown(s, "PowerUps/PINCER/Amount"));
			Assert.NotNull(GameTests.Shown(s, "PowerUps/PINCER/Plus"));
			Assert.Equal(0, Singleton<PowerUpsManager>.Instance.PowerUpsAvailable(PowerUpType.PINCER));
			Assert.Equal("ok", s.Execute("tap Game/PowerUps/PINCER/Plus"));
			// Plus takes the tap but does not select the pincer.
			Assert.Null(GameTests.Shown(s, "PowerUps/PINCER/Selected"));
		}
	}

	// "cat" then E: a letter in stock (kept lower case by a reward) goes first, else 3 gold, free in a tutorial, none without gold.
	[Theory]
	[InlineData("e", 0, false, "CATE", 0, "EXTRA_LETTERS -1 ingame-Level0001")]
	[InlineData(null, 5, false, "CATE", 2, "EXTRA_LETTERS 1 game_store-0001|GoldSpent 3 ExtraLetter")]
	[InlineData(null, 0, true, "CATE", 0, "EXTRA_LETTERS 1 game_store-0001|GoldSpent 3 ExtraLetter")]
	[InlineData(null, 2, false, "CAT", 2, "")]
	public void AnExtraLetterFromThePopoverJoinsTheWord(string stock, int gold, bool tutorial, string word, int goldLeft, string heard)
	{
		using (new HostHarness())
		{
			Session s = Play(gold: gold, letter: stock);
			TutorialManager.isActive = tutorial;
			GameTests.Tap(s, "cat");
			List<string> events = Record();
			Assert.Equal("ok", s.Execute("tap Game/PowerUps/EXTRA_LETTERS/PowerUp"));
			string[] slots = s.Execute("list ExtraLettersPopover/Letters/ExtraLetter").Split('\n').Where(l => l.Contains("/ExtraLetter \"")).ToArray();
			// One slot per letter, A to Z.
			Assert.Equal(26, slots.Length);
			string e = HostHarness.Id(s, "ExtraLettersPopover/Letters/ExtraLetter", "\"E\"");
			ExtraLetter slot = Object.FindObjectsOfType(typeof(ExtraLetter)).Cast<ExtraLetter>().First(x => x.letter == "E");
			// A slot shows its stock count, and shows nothing when there is none.
			Assert.Equal(stock == null ? "" : "1", slot.more.GetComponentInChildren<TMPro.TextMeshPro>().text);
			Assert.Equal("ok", s.Execute("click " + e));
			Assert.Equal(word, GameTests.Shown(s, "Word"));
			Assert.Equal(goldLeft, Singleton<GoldManager>.Instance.GoldAmount());
			// Whichever way E was paid for, no E is left in stock.
			Assert.Equal(0, Singleton<PowerUpsManager>.Instance.ExtraLetterAvailable("E"));
			Assert.Equal(heard, string.Join("|", events));
		}
	}

	[Fact]
	public void ThePincerLetsTheCrabBurstTheNextGridLetterTapped()
	{
		using (new HostHarness())
		{
			Session s = Play(pincers: 2);
			string c = GameTests.Letters(s)[0].Split(' ')[0];
			s.Execute("tap Game/PowerUps/PINCER/PowerUp");
			// A second tap on the power-up cancels the selection, so the next tap types C instead
			// of bursting it.
			s.Execute("tap Game/PowerUps/PINCER/PowerUp");
			s.Execute("tap " + c);
			Assert.Equal("C", GameTests.Shown(s, "Word"));
			s.Execute("tap " + c);
			List<string> events = Record();
			s.Execute("tap Game/PowerUps/PINCER/PowerUp");
			Assert.NotNull(GameTests.Shown(s, "PowerUps/PINCER/Selected"));
			// With the pincer selected, tapping C bursts it. The word empties and the selection
			// clears after one use.
			s.Execute("tap " + c);
			Assert.Equal("", GameTests.Shown(s, "Word"));
			Assert.Null(GameTests.Shown(s, "PowerUps/PINCER/Selected"));
			s.Execute("wait 2");
			Assert.Equal(new[] { "PINCER -1 ingame-Level0001", "Removed C" }, events);
			// The grid now starts with the letters that followed C.
			Assert.StartsWith("ATEED", Grid(s));
			// The grid still holds 25 letters, so the burst cell was refilled.
			Assert.Equal(25, GameTests.Letters(s).Length);
			Assert.Equal("3", GameTests.Shown(s, "Hud/Score"));
			Assert.Equal("10", GameTests.Shown(s, "Hud/Limit"));
			Assert.Equal("1", GameTests.Shown(s, "PowerUps/PINCER/Amount"));
			Assert.Equal(new Vector3(-3, -5, 0), GameObject.Find("CrabHolder").transform.position);
			GameTests.Tap(s, "a");
			// After the burst, taps type letters again.
			Assert.Equal("A", GameTests.Shown(s, "Word"));
		}
	}

	[Fact]
	public void TheShuffleMixesTheGridsLettersAndEmptiesTheWord()
	{
		using (new HostHarness())
		{
			Session s = Play(shuffles: 1);
			GameTests.Tap(s, "cat");
			string before = Grid(s);
			List<string> events = Record();
			s.Execute("tap Game/PowerUps/SHUFFLE/PowerUp");
			string after = Grid(s);
			Assert.Equal(new[] { "SHUFFLE -1 ingame-Level0001", "Shuffle" }, events);
			Assert.NotEqual(before, after);
			// Same letters in a new order.
			Assert.Equal(before.OrderBy(ch => ch), after.OrderBy(ch => ch));
			Assert.Equal("", GameTests.Shown(s, "Word"));
			// The single shuffle is used up, so Plus shows.
			Assert.NotNull(GameTests.Shown(s, "PowerUps/SHUFFLE/Plus"));
			s.Execute("tap Game/PowerUps/SHUFFLE/Plus");
			// Tapping Plus does not shuffle.
			Assert.Equal(after, Grid(s));
			Assert.Equal(0, Singleton<PowerUpsManager>.Instance.PowerUpsAvailable(PowerUpType.SHUFFLE));
		}
	}

	// On CATEE DOGRI BUNSL MPHKY FWVXZ: TRACED (6) and CORDITE (7) can be made, ABUNDANT (8) needs two As and two Ns.
	[Fact]
	public void HintsOfferTheLengthsTheGridCanMakeAndPutSuchAWordIntoTheWord()
	{
		using (new HostHarness())
		{
			Session s = Play(1, 0, 0, 0, null, "traced", "cordite", "abundant");
			Singleton<DictionaryManager>.Instance.Init();
			// The dictionary is loaded and WordsLoaded broadcast before any hint is asked for.
			Messenger.Broadcast("WordsLoaded");
			// "DO" is already typed. The hint replaces it with a whole word rather than adding to
			// it.
			GameTests.Tap(s, "do");
			Assert.Equal("ok", s.Execute("click HintButton"));
			Assert.NotNull(GameTests.Shown(s, "HintsPopover"));
			// ABUNDANT cannot be built from this grid, so the 8-letter hint cannot be tapped.
			Assert.Equal("not tappable", s.Execute("click Game/HintsPopover/Hint8/Button"));
			Assert.Equal("ok", s.Execute("click Game/HintsPopover/Hint7/Button"));
			Assert.Equal("CORDITE", GameTests.Shown(s, "Word"));
			// The hint picked one grid letter per character.
			Assert.Equal("CORDITE".Length, Singleton<WordsManager>.Instance.letters.Count);
			s.Execute("wait 1");
			// The popover closes by itself within a second of a hint.
			Assert.Null(GameTests.Shown(s, "HintsPopover"));
			s.Execute("click HintButton");
			Assert.Equal("ok", s.Execute("click Game/HintsPopover/Hint6/Button"));
			Assert.Equal("TRACED", GameTests.Shown(s, "Word"));
		}
	}
}
