// Time-limited events: the map's event button and popup, the event map, its levels and chests, the checkpoints.
using System;
using System.IO;
using System.Linq;
using Host;
using Parse;
using Prime31;
using StandIn;
using UnityEngine;
using Xunit;
using static HostHarness;

public class EventTests
{
	const string Popup = "Map/MapUI/EventPopup/";

	// The server's event "ev1" of that type, started a day ago and ending in 2 h (both +30 s, so that minutes read steadily).
	internal static void EventOnServer(int type = 1)
	{
		Func<double, string> at = add => "\"" + DateTime.Now.AddHours(add).AddSeconds(30).ToString("yyyy-MM-dd HH:mm:ss") + "\"";
		File.WriteAllText(Settings.ParseFile, "{\"EventConfigCarnival\":[{\"objectId\":\"ev1\",\"EventName\":\"EVENT_CARNIVAL\",\"Description\":\"EVENT_CARNIVAL_DESCRIPTION\","
			+ "\"ActivationDate\":" + at(-24) + ",\"Duration\":" + at(2) + ",\"EventType\":" + type + "}]}");
	}

	// The server's event of that type; the clock moved by hours; mapWon map levels won and the event's levels up to won; then the map.
	static HostHarness Open(int won, double hours = 0, int type = 1, int mapWon = 10)
	{
		HostHarness h = new HostHarness();
		EventOnServer(type);
		UnbiasedTime.Offset = TimeSpan.FromHours(hours);
		h.Start();
		MapTests.Win(mapWon);
		for (int n = 1; n <= won; n++)
		{
			MultiUserPlayerPrefs.SetInt("ev1_EventLevelMaxScore_" + n, n == 5 ? 512 : 150);
		}
		h.Run("click HomeUI/PlayButton");
		h.Run("wait 1");
		return h;
	}

	static void Enter(HostHarness h)
	{
		Assert.Equal("ok", h.Run("click Map/MapUI/EventButton"));
		Assert.Equal("ok", h.Run("click " + Popup + "PlayButton"));
		h.Run("wait 1");
		Assert.Equal("MapEvent", h.Run("scene"));
	}

	// Level n's button on the event map (its number shown one lower past 5), then Play; the level made a Score one of that
	// goal and words, on the preset grid where "cat" (15) is a word.
	static Session Play(HostHarness h, int n, int goal, int words)
	{
		LevelData level = LevelsManager.Instance.levelsEvent[n - 1];
		level.type = LevelType.Score;
		level.scoreGoal = goal;
		level.wordsLimit = words;
		WordsManager.Instance.words = new[] { "cat" }.ToDictionary(w => w, w => true);
		string id = null;
		foreach (string line in h.Run("list MapEvent/Levels/LevelButton").Split('\n').TakeWhile(l => !l.EndsWith("/Number \"" + (n > 5 ? n - 1 : n) + "\"")))
		{
			id = line.EndsWith("LevelButton(Clone)") ? line.Split(' ')[0] : id;
		}
		Assert.Equal("ok", h.Run("click " + id));
		Assert.Equal("ok", h.Run("click MapEvent/MapUI/LevelWindow/PlayButton"));
		while (UnityEngine.Object.FindObjectOfType<LettersSpawner>() == null)
		{
			Player.Frame();
		}
		UnityEngine.Object.FindObjectOfType<LettersSpawner>().presetLetters.AddRange(GameTests.Grid.Select(c => c.ToString()));
		h.Run("wait 1");
		Assert.IsType<GameManagerEvent>(GameManager.CurrentInstance);
		return h.Session;
	}

	static LevelButtonEvent Button(int n)
	{
		return Player.AllObjects.Select(o => o.GetComponent<LevelButtonEvent>()).Single(b => b != null && b.data != null && b.data.number == n);
	}

	static int Won()
	{
		return Enumerable.Range(1, 10).Count(n => MultiUserPlayerPrefs.GetInt("ev1_EventLevelMaxScore_" + n, 0) > 0);
	}

	[Fact]
	public void TheEventButtonOpensThePopupWithTheEventItsRewardsAndPlay()
	{
		using (HostHarness h = Open(0))
		{
			Assert.Equal("ok", h.Run("click Map/MapUI/EventButton"));
			Assert.Equal("Carnival", Shown(h.Session, Popup + "Name"));
			Assert.Equal("Ten levels down the river and two chests to open", Shown(h.Session, Popup + "Description"));
			// Level 5's chest (50 gold, 1 pincer), then level 10's (100 gold, 2 shuffles): the first three shown.
			Assert.Equal(new[] { "+ 50", "+ 100", "+ 1" }, Enumerable.Range(1, 3).Select(i => Shown(h.Session, Popup + "Rewards/Award" + i + "/Count")));
			Assert.Equal("Pincer", GameObject.Find("Award3").GetComponent<UnityEngine.UI.Image>().sprite.name);
			Assert.NotNull(Shown(h.Session, Popup + "PlayButton"));
		}
	}

	// Active: the time to its end on the button, Play; coming: the time to the start (under a day ticking, else days),
	// no Play, the reminder set; ended, or the player under level 10: no button.
	[Theory]
	[InlineData(10, 0, "02:00:", null)]
	[InlineData(10, -30, "06:00:", "06:00:")]
	[InlineData(10, -72, "02 DIAS", "02 days")]
	[InlineData(10, 3, null, null)]
	[InlineData(9, 0, null, null)]
	public void TheClockChoosesTheActiveOrComingEventAndItsCountdown(int mapWon, double hours, string button, string countdown)
	{
		using (HostHarness h = Open(0, hours, 1, mapWon))
		{
			string time = Shown(h.Session, "Map/MapUI/EventButton/Time");
			Assert.Equal(button == null, time == null);
			Assert.Equal(countdown != null, EtceteraAndroid.Notifications.Any(n => n.requestCode == 2));
			if (button != null)
			{
				Assert.StartsWith(button, time);
				h.Run("click Map/MapUI/EventButton");
				Assert.Equal(countdown == null, Shown(h.Session, Popup + "PlayButton") != null);
				Assert.StartsWith(countdown ?? "", Shown(h.Session, Popup + "Coming/Countdown") ?? "");
			}
		}
	}

	// Signed in (a second lookup), past the active event's end with the next one 1 h away: that one is coming (no Play,
	// its countdown); past its start it is active. Each time passed is looked up once.
	[Fact]
	public void PastItsEndTheNextEventIsComingThenActive()
	{
		using (HostHarness h = Open(0))
		{
			Func<double, string> at = add => "\"" + DateTime.Now.AddHours(add).ToString("yyyy-MM-dd HH:mm:ss") + "\"";
			File.WriteAllText(Settings.ParseFile, File.ReadAllText(Settings.ParseFile).Replace("}]}", "},{\"objectId\":\"ev2\",\"EventName\":\"EVENT_CARNIVAL\","
				+ "\"Description\":\"EVENT_CARNIVAL_DESCRIPTION\",\"ActivationDate\":" + at(4) + ",\"Duration\":" + at(30) + ",\"EventType\":1}]}"));
			File.WriteAllText(Settings.FacebookFile, Accounts.Account("Ann"));
			h.Run("click FacebookButton");
			h.Run("wait 0.5");
			foreach (int hours in new[] { 3, 5 })
			{
				UnbiasedTime.Offset = TimeSpan.FromHours(hours);
				int calls = StandIn.Record.Calls.Count;
				h.Run("wait 2");
				Assert.Single(StandIn.Record.Calls.Skip(calls), c => c.StartsWith("[Parse] find EventConfigCarnival"));
				h.Run("click Map/MapUI/EventButton");
				Assert.Equal(hours == 5, Shown(h.Session, Popup + "PlayButton") != null);
				Assert.StartsWith(hours == 5 ? "" : "00:59:", Shown(h.Session, Popup + "Coming/Countdown") ?? "");
				h.Run("click " + Popup + "CloseButton");
				h.Run("wait 1");
			}
		}
	}

	// The type's levels file and layout; the river shown up to the last won level (type 2 has none); the marker on the next.
	[Theory]
	[InlineData(1, 100)]
	[InlineData(2, 120)]
	[InlineData(3, 150)]
	public void EnteringLaysOutTheTypesLevelsTheWonRiverAndTheMarker(int type, int goal)
	{
		using (HostHarness h = Open(3, 0, type))
		{
			int lives = LivesManager.Instance.livesAvailable;
			Enter(h);
			Assert.Equal(lives, LivesManager.Instance.livesAvailable);
			Assert.Equal(goal, LevelsManager.Instance.levelsEvent[0].scoreGoal);
			Assert.Equal(3, LevelsManager.Instance.currentUserLevel);
			Assert.Equal(new[] { "MapEvent/Layout" + type }, h.Run("list Layout").Split('\n').Select(l => l.Split(' ')[1]));
			Assert.Equal(type == 2 ? 0 : 3, h.Run("list River/Zone").Split('\n').Count(l => l.Contains("Zone")));
			Assert.Equal(Button(4).transform.position, GameObject.Find("Marker").transform.position);
			Assert.Equal(new[] { 4 }, Player.AllObjects.Where(o => o.activeInHierarchy && o.GetComponent<LevelButtonEvent>() != null && o.GetComponent<Collider2D>().enabled).Select(o => o.GetComponent<LevelButtonEvent>().data.number));
		}
	}

	// A win moves the marker to the chest, which gives its treasure; then the next level, or after the last chest the
	// completion: saved once on the server, the congratulations, and the map's button over.
	[Theory]
	[InlineData(3, 4)]
	[InlineData(8, 9)]
	public void AWinOpensTheReachedChestThenTheNextLevelOrTheCompletion(int won, int play)
	{
		using (HostHarness h = Open(won))
		{
			File.WriteAllText(Settings.FacebookFile, Accounts.Account("Ann"));
			h.Run("click FacebookButton");
			h.Run("wait 0.5");
			int gold = GoldManager.Instance.GoldAmount();
			Enter(h);
			GameTests.Submit(Play(h, play, 15, 10), "cat");
			h.Run("wait 8");
			Assert.Equal("ok", h.Run("click Game/LevelFinishedPopOut/ContinueButton"));
			h.Run("wait 4.5");
			Assert.Equal(play == 4 ? "+50" : "+100", Shown(h.Session, "MapEvent/Levels/LevelButton(Clone)/GiftHolder/Gift/PlaceX2_1/Gold/AmountContainer/Amount"));
			Assert.Equal(play == 9 ? "LastChest" : "Chest", Button(play + 1).gift.spriteChangers[0].GetComponent<SpriteRenderer>().sprite.name);
			h.Run("wait 6");
			Assert.Equal(gold + (play == 4 ? 50 : 100), GoldManager.Instance.GoldAmount());
			Assert.Equal(play + 1, Won());
			Func<int> saved = () => ParseObject.GetQuery("EventCompletionCarnival").FindAsync().Result.Count();
			if (play == 4)
			{
				Assert.Equal("6", Shown(h.Session, "MapEvent/MapUI/LevelWindow/Number"));
				Assert.Equal(0, saved());
				return;
			}
			Assert.Equal("You completed the event!", Shown(h.Session, "MapEvent/MapUI/Congratulations/Text"));
			Assert.Equal(1, saved());
			Singleton<FacebookManager>.Instance.SaveEventHandle();
			h.Run("wait 0.1");
			Assert.Equal(1, saved());
			Assert.Equal("ok", h.Run("click BackButton"));
			h.Run("wait 1");
			Assert.Equal("Event over", Shown(h.Session, "Map/MapUI/EventButton/Time"));
			Assert.Equal("not interactable", h.Run("click Map/MapUI/EventButton"));
		}
	}

	// Back to the map, a failed level (then the window back to the event map) or one left from pause: the event levels
	// won past the checkpoint (level 5's chest) are lost, all of them before it.
	[Theory]
	[InlineData(3, "back", 0)]
	[InlineData(4, "back", 4)]
	[InlineData(7, "back", 5)]
	[InlineData(1, "fail", 0)]
	[InlineData(6, "fail", 5)]
	[InlineData(6, "exit", 5)]
	public void LeavingOrLosingRollsBackToTheCheckpoint(int won, string how, int kept)
	{
		using (HostHarness h = Open(won))
		{
			Enter(h);
			if (how == "back")
			{
				Assert.Equal("ok", h.Run("click BackButton"));
				h.Run("wait 1");
				Assert.Equal("Map", h.Run("scene"));
				Assert.Equal(kept, Won());
				return;
			}
			Session s = Play(h, won + 1, 100, 1);
			if (how == "fail")
			{
				GameTests.Submit(s, "cat");
				h.Run("wait 3");
				h.Run("click Game/LevelFailedPopover/NoThanksButton");
				Assert.Equal("ok", h.Run("click Game/LevelWindowEvent/MapButton"));
			}
			else
			{
				h.Run("click PauseButton");
				h.Run("click Game/PausePopover/ExitButton");
				Assert.Equal("ok", h.Run("click Game/ExitPopover/ExitButton"));
			}
			h.Run("wait 1");
			Assert.Equal("MapEvent", h.Run("scene"));
			Assert.Equal(kept, Won());
			Assert.Equal(kept, LevelsManager.Instance.currentUserLevel);
		}
	}
}
