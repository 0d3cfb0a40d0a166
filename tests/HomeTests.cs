// Home start-up: the managers kept across scenes, texts, configs, the save store, the country, Play and Reset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Prime31;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test gets a fresh harness with its own data folder; replies set with Serve before Start
/// answer the remote calls, and Restart keeps the folder, so tests can check what outlasts a
/// restart.
/// </summary>
public class HomeTests
{
	// The config server and the country lookup, served from this machine.
	static Loopback Servers()
	{
		return new Loopback("game-config.example", "freegeoip.net");
	}

	[Fact]
	public void StartUpRunsEachManagerInOrderThenLevelLoaded()
	{
		using (var h = new HostHarness())
		using (Servers())
		{
			int levelLoaded = 0;
			// Calls recorded before Start are skipped, so the order check sees only this start-up.
			int from = StandIn.Record.Calls.Count;
			Messenger.AddListener("LevelLoaded", () => levelLoaded++);
			h.Start();
			Assert.Equal(1, levelLoaded);
			List<string> calls = StandIn.Record.Calls.Skip(from).ToList();
			string[] order = { "[Fyber] Start", "[PlayGames] InitializeInstance", "[GoogleIAB] init", "[CrashReporting] Init(YOUR_CRASHLOG_APP_ID, 1.0.0,", "[Helpshift] install" };
			// A call never made gives -1, which the next assert rejects before the order is
			// compared.
			int[] at = order.Select(o => calls.FindIndex(c => c.StartsWith(o))).ToArray();
			Assert.DoesNotContain(-1, at);
			// The positions must already be ascending: {0, 2, 5, 7, 9} passes, while {0, 5, 2, 7,
			// 9} fails.
			Assert.Equal(at.OrderBy(i => i), at);
			Assert.Equal("EN", LocalizationManager.Instance.language);
			Assert.True(WordsManager.Instance.IsInitialized());
			Assert.True(WordsManager.Instance.words.Count > 9000 && WordsManager.Instance.words.ContainsKey("abandon"));
			Assert.Equal(10, Letter.letterScores["q"]);
			Assert.Equal(3, GameConfigManager.Instance.MaxDifficultyForLevel(5));
			// The wait lets the later in-app reply arrive; LevelLoaded must still have fired only
			// once after it.
			h.Run("wait 1");
			InApp pack = InAppsManager.Instance.inApps.Single(i => i.id == "com.peltara.letters.150xgold");
			Assert.Equal(8, InAppsManager.Instance.inApps.Count);
			Assert.Equal(150, pack.gold);
			Assert.Equal("€10.99", pack.formattedPrice);
			Assert.Equal(1, levelLoaded);
		}
	}

	[Theory]
	[InlineData(SystemLanguage.English, "EN", "Play", "abandon")]
	[InlineData(SystemLanguage.Spanish, "ES", "Jugar", "hola")]
	[InlineData(SystemLanguage.French, "EN", "Play", "abandon")]
	public void LanguageWithAWordListIsChosenElseEnglishAndAChosenOneIsKept(SystemLanguage device, string language, string play, string word)
	{
		// Both globals are restored in finally, so a failing assert does not leave later tests on
		// the temporary folder.
		string resources = Player.ResourcesFolder;
		SystemLanguage before = Application.systemLanguage;
		string folder = Path.Combine(Path.GetTempPath(), "home-res-" + Guid.NewGuid().ToString("N"));
		try
		{
			using (var h = new HostHarness())
			{
				Directory.CreateDirectory(folder);
				foreach (string f in Directory.GetFiles(resources))
				{
					File.Copy(f, Path.Combine(folder, Path.GetFileName(f)));
				}
				// The list has CRLF ends and a trailing blank line; the later lookup of "hola" as
				// a key expects those ends trimmed.
				File.WriteAllText(Path.Combine(folder, "rawDictionaryES.txt"), "hola\r\nadios\r\n\r\n");
				File.WriteAllText(Path.Combine(folder, "strings.csv"), "KEY,EN,ES\nPLAY_BUTTON,Play,Jugar\nSENT_LIVE_PLURAL,\"{0}, and friends, sent {1}\",\"{0} y amigos, {1}\"\n\nLATE,After the blank line,Tarde\n");
				Player.ResourcesFolder = folder;
				// French is expected to fall back to EN, while Spanish, given its word list above,
				// is taken.
				Application.systemLanguage = device;
				h.Start();
				Assert.Equal(language, LocalizationManager.Instance.language);
				Assert.Equal(play, HostHarness.Shown(h.Session, "HomeUI/PlayButton/Text"));
				// The name and the count fill the quoted cell's {0} and {1}, so the commas inside
				// the quotes must not split the cell.
				Assert.StartsWith("Ann", LocalizationManager.Instance.GetFormattedText("SENT_LIVE_PLURAL", "Ann", 3));
				Assert.EndsWith("3", LocalizationManager.Instance.GetFormattedText("SENT_LIVE_PLURAL", "Ann", 3));
				// A row after the first blank line of the table is expected to read as "".
				Assert.Equal("", LocalizationManager.Instance.GetText("LATE"));
				Assert.True(WordsManager.Instance.words.ContainsKey(word));
				Assert.Equal(language, MultiUserPlayerPrefs.GetString("AppLanguage"));
				// The player's choice of the other language outlasts a restart.
				string other = language == "EN" ? "ES" : "EN";
				Assert.True(LocalizationManager.Instance.SetLanguage(other));
				// Restart keeps the data folder, so the language read back comes from the saved
				// choice, not the device.
				h.Restart();
				Assert.Equal(other, LocalizationManager.Instance.language);
			}
		}
		finally
		{
			Player.ResourcesFolder = resources;
			Application.systemLanguage = before;
			Directory.Delete(folder, true);
		}
	}

	[Theory]
	[InlineData("{\"Default\":{\"MaxLivesWithVideosPerDay\":3}}", 3)]
	[InlineData("<Error><Code>NoSuchKey</Code></Error>", 999)]
	public void ConfigsComeFromMemoryThenStoredCopyThenBundled(string reply, int maxLives)
	{
		using (var h = new HostHarness())
		using (var server = Servers())
		{
			// A JSON reply sets the value to 3 and is stored; an error body leaves 999 and stores
			// nothing.
			server.Serve("/1.0.0/gameConfig.json", reply);
			h.Start();
			h.Run("wait 1");
			Assert.Equal(maxLives, GameConfigManager.Instance.MaxLivesWithVideosPerDay());
			Assert.Equal(maxLives == 3, MultiUserPlayerPrefs.HasKey("CachedFilegameConfig"));

			// Next start with the server silent: the stored copy, if any, is served before the bundled one.
			server.Serve("/1.0.0/gameConfig.json", (string)null);
			h.Restart();
			h.Run("wait 1");
			Assert.Equal(maxLives, GameConfigManager.Instance.MaxLivesWithVideosPerDay());
		}
	}

	[Fact]
	public void SaveStoreKeepsKeysAcrossRestartAndMovesOldPrefsOnce()
	{
		using (var h = new HostHarness())
		using (Servers())
		{
			string prefs = Path.Combine(h.Folder, "PlayerPrefs.json");
			// LevelStars_160 is expected to stay in the old prefs while the other three keys move
			// to the save store.
			File.WriteAllText(prefs, "{\"gold\":[\"int\",\"40\"],\"bestWord\":[\"string\",\"CAT\"],\"LevelStars_3\":[\"int\",\"2\"],\"LevelStars_160\":[\"int\",\"1\"]}");
			h.Start();
			Assert.Equal(40, MultiUserPlayerPrefs.GetInt("gold"));
			Assert.Equal("CAT", MultiUserPlayerPrefs.GetString("bestWord"));
			Assert.Equal(2, MultiUserPlayerPrefs.GetInt("LevelStars_3"));
			Assert.False(MultiUserPlayerPrefs.HasKey("LevelStars_160"));
			Assert.False(PlayerPrefs.HasKey("gold"));
			Assert.True(PlayerPrefs.HasKey("LevelStars_160"));
			Assert.Contains("\"Anonymousgold\":40", File.ReadAllText(Path.Combine(h.Folder, "data.bw")));

			MultiUserPlayerPrefs.SetInt("gold", 41);
			// The old prefs now hold another gold; 41 from the save store must win, so the move
			// does not run a second time.
			File.WriteAllText(prefs, "{\"gold\":[\"int\",\"99\"]}");
			h.Restart();
			Assert.Equal(41, MultiUserPlayerPrefs.GetInt("gold"));
			Assert.Equal(2, MultiUserPlayerPrefs.GetInt("LevelStars_3"));
		}
	}

	[Theory]
	[InlineData("203.0.113.5,ES,Spain,,", "ES")]
	[InlineData("no country here", "FR")]
	[InlineData(null, "FR")]
	public void CountryIsLookedUpAndTheLastOneKept(string reply, string country)
	{
		using (var h = new HostHarness())
		using (var server = Servers())
		{
			MultiUserPlayerPrefs.Init();
			// A reply with a country (ES in its second field) replaces FR; an unreadable or absent
			// reply keeps it.
			MultiUserPlayerPrefs.SetString("LastCountryDetected", "FR");
			server.Serve("/csv/", reply);
			h.Start();
			h.Run("wait 0.5");
			Assert.Equal(country, GeoIP.Instance.country);
			Assert.Equal(country, MultiUserPlayerPrefs.GetString("LastCountryDetected"));
		}
	}

	[Fact]
	public void ResetWipesTheSaveAndPlayLoadsTheMap()
	{
		using (var h = new HostHarness())
		using (Servers())
		{
			h.Start();
			bool hidden = false;
			Messenger.AddListener("LoadingHidden", () => hidden = true);
			MultiUserPlayerPrefs.SetInt("gold", 7);
			// The click must remove the gold set just before and empty the save file down to "{}".
			Assert.Equal("ok", h.Run("click HomeUI/ResetButton"));
			Assert.False(MultiUserPlayerPrefs.HasKey("gold"));
			Assert.Equal("{}", File.ReadAllText(Path.Combine(h.Folder, "data.bw")));
			Assert.Equal("ok", h.Run("click HomeUI/PlayButton"));
			h.Run("wait 0.5");
			// Both must report Map, the hide event must have fired, and the words manager object
			// must outlive Home's UI.
			Assert.Equal("Map", h.Run("scene"));
			Assert.Equal("Map", LoadingManager.Instance.loadedLevel);
			Assert.True(hidden);
			Assert.Null(GameObject.Find("HomeUI"));
			Assert.NotNull(GameObject.Find("WordsManager"));
		}
	}

	// The loading screen built with Home and kept: hidden, shown as Play leaves Home, hidden again once the map is in.
	[Fact]
	public void ASceneChangeShowsTheLoadingScreenAndHidesItOnceTheSceneIsIn()
	{
		using (var h = new HostHarness())
		{
			h.Start();
			Transform screen = UnityEngine.Object.FindObjectOfType<LoadingScreen>().transform;
			// The screen shows and hides by its scale: zero at Home, one right after the click
			// loads Map, zero again after a short wait.
			Assert.Equal(Vector3.zero, screen.localScale);
			h.Run("click HomeUI/PlayButton");
			Assert.Equal("Map", h.Run("scene"));
			Assert.Equal(Vector3.one, screen.localScale);
			h.Run("wait 0.1");
			Assert.Equal(Vector3.zero, screen.localScale);
		}
	}

	[Theory]
	[InlineData(false, 1)]
	[InlineData(true, 0)]
	public void EventToComeIsRemindedAtItsStart(bool running, int reminders)
	{
		using (var h = new HostHarness())
		using (Servers())
		{
			h.Start();
			// The reminder under code 2 is expected only when the event is not already running,
			// due between 7190 and 7200 s of the two hours to allow for time passing.
			Messenger.Broadcast<DateTime, bool>("EventComing", DateTime.Now.AddHours(2), running);
			List<EtceteraAndroid.ScheduledNotification> sent = EtceteraAndroid.Notifications.Where(n => n.requestCode == 2).ToList();
			Assert.Equal(reminders, sent.Count);
			Assert.All(sent, n => Assert.InRange(n.secondsFromNow, 7190, 7200));
			Assert.All(sent, n => Assert.Equal("A new event starts now!", n.subtitle));
		}
	}
}
