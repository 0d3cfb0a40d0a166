// The developer tools: the level editor scene, the map's debug buttons, the word-list converter.
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

public class EditorTests
{
	const string Items = "LevelEditor/RescueItems/Items/";

	// The editor on level n, with a saved edit of it when given ("LevelEditorSavedLevel<n>").
	static HostHarness Editor(int n, string saved = null)
	{
		// PlayerPrefs.json is written before Start so the scene reads it at start-up; each entry
		// is a [type, value] pair with the value as a string. For n = 5 and no saved edit the file
		// is {"LevelEditorCurrentLevel":["int","5"]}. The saved text goes in between quotes as it
		// is, so it must hold no quote.
		HostHarness h = new HostHarness();
		File.WriteAllText(Path.Combine(h.Folder, "PlayerPrefs.json"), "{\"LevelEditorCurrentLevel\":[\"int\",\"" + n + "\"]"
			+ (saved == null ? "" : ",\"LevelEditorSavedLevel" + n + "\":[\"string\",\"" + saved + "\"]") + "}");
		// The 0.1 s wait lets the scene run its first frames before a test reads what it shows.
		h.Start("LevelEditor");
		h.Run("wait 0.1");
		return h;
	}

	static string[] Shown(HostHarness h, params string[] paths)
	{
		// Results keep the order of the paths, so a test can compare them with an expected array
		// position by position.
		return paths.Select(p => HostHarness.Shown(h.Session, "LevelEditor/" + p)).ToArray();
	}

	[Fact]
	public void EditorShowsARescueLevelAndItsButtonsCycleAddAndRemove()
	{
		using (HostHarness h = Editor(5))
		{
			Assert.Equal(new[] { "Rescue", "15", "1", "100", "200", "300", "off", "on", "off", "SPRITE1", "SPRITE2" },
				Shown(h, "TypeButton", "Moves", "Grids", "Star1Score", "Star2Score", "Star3Score", "Toggle4x4", "Toggle5x5", "Toggle6x6", "RescueSprite1", "RescueSprite2"));
			// The level's items (1-0-0;1-2-0) follow the hidden first item.
			Assert.Empty(HostHarness.Lines(h.Session, Items + "Item"));
			// The index picks the i-th of the matching clones, in the order the session lists
			// them.
			Assert.Equal(new[] { "0", "2" }, Enumerable.Range(0, 2).Select(i => HostHarness.Shown(h.Session, Items + "Item(Clone)/Moves", i)));
			Assert.Equal(new[] { "SPRITE1", "SPRITE1" }, Enumerable.Range(0, 2).Select(i => HostHarness.Shown(h.Session, Items + "Item(Clone)/Sprite", i)));

			// Each click moves its button or cell on by one value; the expected texts below show
			// the results: Rescue to Bottle, SPRITE2 to SPRITE1, a RESCUE1 cell with no cover, and
			// after EditingLetters a COVER on a DEFAULT cell.
			h.Run("click LevelEditor/TypeButton");
			h.Run("click LevelEditor/RescueSprite2");
			h.Run("click LevelEditor/Grid/Cells/Cell_2_3");
			h.Run("click LevelEditor/Grid/EditingLetters");
			h.Run("click LevelEditor/Grid/Cells/Cell_0_0");
			Assert.Equal(new[] { "Bottle", "SPRITE1", "RESCUE1", "NONE", "DEFAULT", "COVER" },
				Shown(h, "TypeButton", "RescueSprite2", "Grid/Cells/Cell_2_3", "Grid/Cells/Cell_2_3/Cover", "Grid/Cells/Cell_0_0", "Grid/Cells/Cell_0_0/Cover"));

			// The first Add shows the first item, the next adds a copy of it; a copy's buttons act on that copy.
			h.Run("click LevelEditor/RescueItems/AddButton");
			h.Run("wait 0.1");
			h.Run("click LevelEditor/RescueItems/AddButton");
			h.Run("wait 0.1");
			// Orders count the shown template as 1 and the clones after it, so the copy added at
			// index 2 reads 4.
			Assert.Equal("1", HostHarness.Shown(h.Session, Items + "Item/Order"));
			Assert.Equal("4", HostHarness.Shown(h.Session, Items + "Item(Clone)/Order", 2));
			// A listed line begins with the object's id, so clicking that id acts on the third
			// copy alone; the template's sprite stays SPRITE1.
			h.Run("click " + HostHarness.Lines(h.Session, Items + "Item(Clone)/Sprite")[2].Split(' ')[0]);
			Assert.Equal(new[] { "SPRITE1", "SPRITE2" }, new[] { HostHarness.Shown(h.Session, Items + "Item/Sprite"), HostHarness.Shown(h.Session, Items + "Item(Clone)/Sprite", 2) });
			h.Run("click " + HostHarness.Lines(h.Session, Items + "Item(Clone)/RemoveButton")[0].Split(' ')[0]);
			h.Run("click " + HostHarness.Lines(h.Session, Items + "Item/RemoveButton")[0].Split(' ')[0]);
			h.Run("wait 0.1");
			// The order is the quoted text of each line; the two clones left are renumbered 2 and
			// 3.
			Assert.Equal(new[] { "2", "3" }, HostHarness.Lines(h.Session, Items + "Item(Clone)/Order").Select(l => l.Split('"')[1]));
			Assert.Single(HostHarness.Lines(h.Session, Items + "Item"));
		}
	}

	// A saved edit comes before the level of the map; sizes other than 4 and 5 show as 6x6.
	[Theory]
	[InlineData("2,1.5,-2,1,150,250,350,0,90,0,0,0,1-0,4,1,0,1,0", "Countdown", "150", "on", "off", "off")]
	[InlineData("2,1.5,-2,4,150,250,350,0,90,0,0,0,1-0,7,2,0,1,0", "Ice", "150", "off", "off", "on")]
	[InlineData(null, "Score", "100", "off", "on", "off")]
	public void SavedEditIsShownBeforeTheMapsLevel(string saved, string type, string star1, string size4, string size5, string size6)
	{
		// With no saved edit, only the current level is written and the map's level 0 is shown.
		using (HostHarness h = Editor(0, saved))
		{
			Assert.Equal(new[] { type, star1, size4, size5, size6 }, Shown(h, "TypeButton", "Star1Score", "Toggle4x4", "Toggle5x5", "Toggle6x6"));
		}
	}

	[Fact]
	public void DebugButtonsWinTheLevelOrAllAndAddPowerUpsWithoutTheFakePurchasesToggle()
	{
		using (HostHarness h = MapTests.OpenMap(0))
		{
			LevelsManager levels = Singleton<LevelsManager>.Instance;
			PowerUpsManager powerUps = Singleton<PowerUpsManager>.Instance;
			// Winning one level moves the player to level 1 and saves it with 3 stars and a best
			// of 512.
			Assert.Equal("ok", h.Run("click Map/MapUI/WinLevelButton"));
			Assert.Equal(1, levels.currentUserLevel);
			Assert.Equal(new[] { 3, 512 }, new[] { MultiUserPlayerPrefs.GetInt("LevelStars_1"), MultiUserPlayerPrefs.GetInt("LevelMaxScore_1") });

			h.Run("click Map/MapUI/AddPowerUpsButton");
			Assert.Equal(new[] { 5, 5, 1 }, new[] { powerUps.PowerUpsAvailable(PowerUpType.PINCER), powerUps.PowerUpsAvailable(PowerUpType.SHUFFLE), powerUps.ExtraLetterAvailable("A") });

			Assert.Equal("ok", h.Run("click Map/MapUI/WinAllLevelsButton"));
			int count = levels.levels.Count;
			Assert.Equal(count, levels.currentUserLevel);
			// Levels 1 to count - 1 get 3 stars; the last level's key is never written, as the
			// next assert checks.
			Assert.All(Enumerable.Range(1, count - 1), n => Assert.Equal(3, MultiUserPlayerPrefs.GetInt("LevelStars_" + n)));
			Assert.False(MultiUserPlayerPrefs.HasKey("LevelStars_" + count));

			// A rule above the issue: nothing on the map lets a player pass the purchase check.
			Assert.Null(Object.FindObjectOfType<InAppsActivationButton>());
			Assert.False(Singleton<InAppsManager>.Instance.fakePurchasesEnabled);
		}
	}

	// Each comma-separated entry on a line of its own; a line without commas as it is.
	[Theory]
	[InlineData("apple,pear\nplum\n", "apple\npear\nplum\n")]
	[InlineData("fig\nkiwi,lime,\n", "fig\nkiwi\nlime\n\n")]
	public void ConverterWritesOneEntryALine(string list, string words)
	{
		using (HostHarness h = new HostHarness())
		{
			string origin = Path.Combine(h.Folder, "list.txt"), destination = Path.Combine(h.Folder, "words.txt");
			File.WriteAllText(origin, list);
			// The arguments are set before Start so the scene reads the origin and destination
			// paths.
			Scenes.Arguments = new[] { "DictionaryParser", origin, destination };
			h.Start("DictionaryParser");
			// Line ends are made "\n" before comparing. A trailing comma gives an empty entry, so
			// "kiwi,lime,\n" ends in a blank line.
			Assert.Equal(words, File.ReadAllText(destination).Replace("\r\n", "\n"));
		}
	}
}
