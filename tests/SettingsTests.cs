// Settings and services: the sound switch and music, Google Play Games, support, the rate prompt, the back key, help pages.
using System.IO;
using System.Linq;
using Host;
using StandIn;
using UnityEngine;
using Xunit;
using Record = StandIn.Record;

/// <summary>
/// Tests of settings and outside services. They read labels through "list" and check calls through
/// the running Record.Calls log, counting from a position taken just before the action.
/// </summary>
public class SettingsTests
{
	const string Settings = "Map/MapUI/SettingsPopover/";

	static string[] CallsFrom(int from, string service)
	{
		// Entries before from are skipped. The rest are kept if they start with the bracketed
		// service name.
		return Record.Calls.Skip(from).Where(c => c.StartsWith("[" + service + "]")).ToArray();
	}

	static string Label(HostHarness h, string path)
	{
		// Returns the text inside the first pair of quotes in the listing.
		return h.Run("list " + path).Split('"')[1];
	}

	static void ReopenMap(HostHarness h, int won)
	{
		MapTests.Win(won);
		// Reloading the scene runs the map's opening logic again with the new progress.
		Player.LoadScene("Map");
		h.Run("wait 0.1");
	}

	[Fact]
	public void TheSoundSwitchTurnsSoundOffAndOnAndTheChoiceIsKeptForTheNextStart()
	{
		using (HostHarness h = MapTests.OpenMap(0))
		{
			h.Run("click Map/MapUI/SettingsButton");
			Assert.Equal("Sound: on", Label(h, Settings + "SoundSwitch"));
			Assert.Equal("ok", h.Run("click " + Settings + "SoundSwitch"));
			Assert.Equal("Sound: off", Label(h, Settings + "SoundSwitch"));
			Assert.Equal(0f, AudioListener.volume);
			// The choice is saved as AudioOn = 0.
			Assert.Equal(0, MultiUserPlayerPrefs.GetInt("AudioOn"));

			// After the restart the saved choice mutes sound at once, before the map opens.
			h.Restart();
			h.Run("wait 0.1");
			Assert.Equal(0f, AudioListener.volume);
			h.Run("click HomeUI/PlayButton");
			h.Run("wait 0.3");
			h.Run("click Map/MapUI/SettingsButton");
			Assert.Equal("Sound: off", Label(h, Settings + "SoundSwitch"));
			h.Run("click " + Settings + "SoundSwitch");
			Assert.Equal(1f, AudioListener.volume);
			Assert.Equal(1, MultiUserPlayerPrefs.GetInt("AudioOn"));
		}
	}

	[Fact]
	public void TheMusicPlaysItsTracksOneAfterAnotherAndLoops()
	{
		using (HostHarness h = new HostHarness())
		{
			int from = Record.Calls.Count;
			h.Start();
			h.Run("wait 110");
			string[] plays = CallsFrom(from, "AudioSource");
			// Word 2 of each AudioSource call is the clip name and word 4 its start time.
			Assert.Equal(new[] { "Music1", "Music2", "Music1" }, plays.Select(c => c.Split(' ')[2]));
			double[] at = plays.Select(c => double.Parse(c.Split(' ')[4], System.Globalization.CultureInfo.InvariantCulture)).ToArray();
			Assert.InRange(at[0], 0.1, 0.2);
			// Music2 starts 60 seconds after Music1, and Music1 comes back 45 seconds after that.
			Assert.Equal(at[0] + 60, at[1], 2);
			Assert.Equal(at[1] + 45, at[2], 2);
		}
	}

	// A rewarded video mutes the sound while it plays; the player's own choice stays as it was.
	[Theory]
	[InlineData(true, new[] { "volume 0", "volume 1" })]
	[InlineData(false, new string[0])]
	public void ARewardedVideoPausesAndResumesTheSoundButNeverUndoesTheChoice(bool soundOn, string[] volumes)
	{
		using (HostHarness h = MapTests.OpenMap(0))
		{
			if (!soundOn)
			{
				h.Run("click Map/MapUI/SettingsButton");
				h.Run("click " + Settings + "SoundSwitch");
				h.Run("click " + Settings + "CloseButton");
			}
			MapTests.NoLives(h);
			int from = Record.Calls.Count;
			Assert.Equal("ok", h.Run("click Map/MapUI/NoLivesPopover/VideoButton"));
			h.Run("wait 0.5");
			Assert.Equal("Game", h.Run("scene"));
			// Substring(16) drops the "[AudioListener] " prefix.
			Assert.Equal(volumes, CallsFrom(from, "AudioListener").Select(c => c.Substring(16)));
			// With sound off, the video makes no volume calls and the muted choice stands.
			Assert.Equal(soundOn ? 1f : 0f, AudioListener.volume);
			Assert.Equal(soundOn, AudioManager.Instance.IsOn());
		}
	}

	[Fact]
	public void PlayGamesSignsOutAndInShowsTheAchievementsAndHearsOfTheLevelsReached()
	{
		using (HostHarness h = MapTests.OpenMap(2))
		{
			// The map opening on a higher level reports it; the same level again reports nothing.
			int from = Record.Calls.Count;
			ReopenMap(h, 4);
			ReopenMap(h, 4);
			// Only one report. The value matches 4 of 15 levels (26.7) rounded to 27, while 100 is
			// reported when level 15 is reached.
			Assert.Equal(new[] { "[Social] ReportProgress(YOUR_ACHIEVEMENT_ID_LEVEL15, 27)" }, CallsFrom(from, "Social"));

			h.Run("click Map/MapUI/SettingsButton");
			Assert.Equal("Google Play Games: sign out", Label(h, Settings + "GPGSSwitch"));
			h.Run("click " + Settings + "GPGSSwitch");
			Assert.False(Social.localUser.authenticated);
			Assert.Equal("Google Play Games: sign in", Label(h, Settings + "GPGSSwitch"));
			// Progress made while signed out: the sign-in unlocks what was reached.
			File.WriteAllText(Path.Combine(h.Folder, "achievements.txt"), "YOUR_ACHIEVEMENT_ID_LEVEL15\t40\nYOUR_ACHIEVEMENT_ID_LEVEL30\t0");
			Singleton<LevelsManager>.Instance.currentUserLevel = 15;
			from = Record.Calls.Count;
			h.Run("click " + Settings + "GPGSSwitch");
			Assert.True(Social.localUser.authenticated);
			Assert.Equal("Google Play Games: sign out", Label(h, Settings + "GPGSSwitch"));
			// With level 15 reached, sign-in reports LEVEL15 complete; LEVEL30 is not reported.
			Assert.Equal(new[] { "[Social] LoadAchievements()", "[Social] ReportProgress(YOUR_ACHIEVEMENT_ID_LEVEL15, 100)" }, CallsFrom(from, "Social"));

			h.Run("click Map/MapUI/ProfileButton");
			h.Run("click Map/MapUI/UserProfilePopover/BadgesGPGS/AchievementsButton");
			Assert.Equal("[PlayGames] ShowAchievementsUI", Record.Calls.Last());
		}
	}

	// The save holding levels 1-14 won: level 15, played and won from the map, completes the first achievement.
	[Fact]
	public void WinningLevel15CompletesTheFirstAchievement()
	{
		using (HostHarness h = MapTests.OpenMap(14))
		{
			AnalyticsTests.Play(h, 1, 15);
			h.Run("wait 5");
			h.Run("click Game/LevelFinishedPopOut/ContinueButton");
			h.Run("wait 0.5");
			// The achievement line is saved as id, a tab, then 100.
			Assert.Contains("YOUR_ACHIEVEMENT_ID_LEVEL15\t100", File.ReadAllLines(Path.Combine(h.Folder, "achievements.txt")));
		}
	}

	// The switch's taps before the restart: none (only the start's sign-in), out and in, out and in and out.
	[Theory]
	[InlineData(0, false)]
	[InlineData(2, true)]
	[InlineData(3, false)]
	public void TheNextStartSignsInSilentlyOnlyAfterASignInThroughTheSwitch(int taps, bool silent)
	{
		using (HostHarness h = MapTests.OpenMap(0))
		{
			h.Run("click Map/MapUI/SettingsButton");
			for (int i = 0; i < taps; i++)
			{
				h.Run("click " + Settings + "GPGSSwitch");
			}
			int from = Record.Calls.Count;
			h.Restart();
			h.Run("wait 0.1");
			Assert.Equal("[PlayGames] Authenticate" + (silent ? " (silent)" : "") + " -> signed in", CallsFrom(from, "PlayGames").Last());
			Assert.True(Social.localUser.authenticated);
		}
	}

	[Fact]
	public void SupportOpensWithTheLevelPayerTagAndUserAndTheButtonShowsTheUnreadCount()
	{
		using (HostHarness h = MapTests.OpenMap(3))
		{
			// Seeds an unread count of 2 for the badge.
			File.WriteAllText(Path.Combine(h.Folder, "helpshift_unread.txt"), "2");
			// A scene loaded again: the permissions are still asked once.
			Player.LoadScene("Map");
			h.Run("wait 1.1");
			Assert.Equal("2", Label(h, "Map/MapUI/SupportButton/Badge/Number"));
			// Metadata sent with every support view: level 3 and the Non-Payer tag.
			string meta = " {\"Level\":\"3\",\"hs-tags\":[\"Non-Payer\"]}";
			int from = Record.Calls.Count;
			h.Run("click Map/MapUI/SettingsButton");
			h.Run("click " + Settings + "ContactButton");
			// The first support opening asks for permissions twice.
			Assert.Equal(2, CallsFrom(from, "NoodlePermissionGranter").Count(c => c.Contains("GrantPermission")));
			Assert.Equal("[Helpshift] show conversation" + meta, Record.Calls.Last());
			h.Run("click " + Settings + "FAQButton");
			h.Run("wait 1.1");
			// Opening the FAQ clears the unread badge.
			Assert.Equal("", h.Run("list Badge"));
			h.Run("click Map/MapUI/SupportButton");
			Assert.Equal(new[] { "[Helpshift] setUserIdentifier " + SystemInfo.deviceUniqueIdentifier, "[Helpshift] show faqs" + meta }, Record.Calls.Skip(Record.Calls.Count - 2));
			Assert.Equal(new[] { "conversation", "faqs", "faqs" }, Helpshift.HelpshiftSdk.Opened);
			// Later openings ask for no more permissions.
			Assert.Equal(2, CallsFrom(from, "NoodlePermissionGranter").Count(c => c.Contains("GrantPermission")));

			Session s = GameTests.Play(GameTests.Level());
			s.Execute("click PauseButton");
			s.Execute("click Game/PausePopover/ContactButton");
			// The pause popover opens the same conversation with the same metadata.
			Assert.Equal(new[] { "[Helpshift] setUserIdentifier " + SystemInfo.deviceUniqueIdentifier, "[Helpshift] show conversation" + meta }, Record.Calls.Skip(Record.Calls.Count - 2));
		}
	}

	// Asked at the map's opening once a level of the list (11, 12) is reached, once each, never after the player rated.
	[Theory]
	[InlineData("RateButton", false)]
	[InlineData("LaterButton", true)]
	public void TheRatePromptShowsOncePerLevelReachedAndNeverAfterRating(string answer, bool askedAgain)
	{
		// A static flag outlives a single harness, so it is cleared before the map opens.
		HelpshiftButton.alertShown = false;
		using (HostHarness h = MapTests.OpenMap(10))
		{
			// Ten wins do not trigger the prompt; 11 does.
			Assert.Equal("", h.Run("list RateAppPopover"));
			ReopenMap(h, 11);
			Assert.Contains("RateAppPopover/RateButton", h.Run("list RateAppPopover"));
			int from = Record.Calls.Count;
			h.Run("click Map/MapUI/RateAppPopover/" + answer);
			// Only Rate opens the store URL.
			Assert.Equal(answer == "RateButton", CallsFrom(from, "Application").Contains("[Application] OpenURL " + GameConfigManager.storeURL));
			ReopenMap(h, 11);
			ReopenMap(h, 11);
			// The same level does not ask again.
			Assert.Equal("", h.Run("list RateAppPopover"));
			ReopenMap(h, 12);
			// Level 12 asks only when the earlier answer was Later.
			Assert.Equal(askedAgain, h.Run("list RateAppPopover").Contains("RateButton"));
		}
	}

	// The back key runs the latest action first: pause, then the exit popup, which a tutorial keeps closed.
	[Theory]
	[InlineData(false, true)]
	[InlineData(true, false)]
	public void TheBackKeyPausesThenAsksToExitButNotDuringATutorial(bool tutorial, bool exit)
	{
		using (new HostHarness())
		{
			Session s = GameTests.Play(GameTests.Level(), tutorial ? null : GameTests.Grid);
			Assert.Null(GameTests.Shown(s, "ExitPopover"));
			s.Execute("back");
			Assert.NotNull(GameTests.Shown(s, "PausePopover"));
			Assert.Null(GameTests.Shown(s, "ExitPopover"));
			s.Execute("back");
			// The second back opens the exit popup only outside a tutorial.
			Assert.Equal(exit, GameTests.Shown(s, "ExitPopover") != null);
			s.Execute("click Game/PausePopover/ContinueButton");
			s.Execute("back");
			Assert.Null(GameTests.Shown(s, "PausePopover"));
		}
	}

	[Fact]
	public void HelpPagesGoForwardAndBackAround()
	{
		using (HostHarness h = MapTests.OpenMap(0))
		{
			h.Run("click Map/MapUI/SettingsButton");
			h.Run("click " + Settings + "HelpButton");
			string[] shown = new[] { "", "NextButton", "NextButton", "NextButton", "PrevButton" }.Select(button =>
			{
				// The empty entry reads the first page without clicking.
				if (button != "")
				{
					h.Run("click Map/MapUI/HelpPopover/" + button);
				}
				string list = h.Run("list HelpPopover/");
				// Reads the shown page's name and its indicator's name from their list lines.
				return list.Split('\n').Single(l => l.Contains("/Page")).Split('/').Last().Split(' ')[0] + " " + list.Split('\n').Single(l => l.Contains("/Indicator")).Split('/').Last();
			}).ToArray();
			// Next on page 3 wraps to page 1, and Prev on page 1 wraps to page 3.
			Assert.Equal(new[] { "Page1 Indicator1", "Page2 Indicator2", "Page3 Indicator3", "Page1 Indicator1", "Page3 Indicator3" }, shown);
		}
	}
}
