// Tutorials on the "Game" scene: the first level's steps and the Countdown type's, from src/Resources/tutorials.json.
using System.Linq;
using Host;
using Xunit;
using static GameTests;

public class TutorialTests
{
	// Level n of a type as a player first meets it: its tutorials not seen yet, no preset grid.
	static Session First(int number, int type = 0, int time = 0)
	{
		return Play(Level(type, time: time, number: number), null);
	}

	const string Level1 = "Tap C, A and T to make a word, then tap the tick to send it.";
	const string Countdown = "This level is against the clock: make your words before the time runs out!";

	static string Message(Session s)
	{
		return Shown(s, "Tutorial/Message");
	}

	[Fact]
	public void FirstLevelTutorialLetsOnlyItsTilesBeTappedAndMovesOnAtEachFinishEvent()
	{
		using (new HostHarness())
		{
			float duration = -1;
			string finished = null;
			Messenger.AddListener<float>("TutorialDuration", d => duration = d);
			Messenger.AddListener<string>("TutorialEvent", e => finished = e == "TutorialFinished" ? e : finished);
			Session s = First(1);
			Assert.True(TutorialManager.isActive);
			Assert.Equal(Level1, Message(s));
			Assert.Equal(1.5f, UnityEngine.GameObject.Find("Tutorial/Message").transform.localPosition.y);
			Assert.Equal("CATSE", string.Concat(Letters(s).Take(5).Select(l => l.Split('"')[1])));
			Assert.Equal("not tappable", s.Execute("tap " + Letters(s)[4].Split(' ')[0]));
			Assert.NotNull(Shown(s, "Tutorial/Arrows/Arrow(Clone)"));
			Tap(s, "cat");
			Assert.Equal("CAT", Shown(s, "Word"));
			s.Execute("click ConfirmButton");
			s.Execute("wait 1");
			Assert.Equal("Tap S, then the delete button to take the last letter back.", Message(s));
			Assert.Equal("15", Shown(s, "Hud/Score"));
			Tap(s, "s");
			s.Execute("tap DeleteButton");
			Assert.Equal("Score enough points before your words run out to win the level!", Message(s));
			Assert.Equal(-0.45f, UnityEngine.GameObject.Find("Tutorial/Message").transform.localPosition.y);
			Assert.Null(finished);
			s.Execute("tap OkButton");
			Assert.Null(Shown(s, "Tutorial"));
			Assert.False(TutorialManager.isActive);
			Assert.Equal("TutorialFinished", finished);
			Assert.InRange(duration, 1, 3);
			Assert.Equal("ok", s.Execute("tap " + Letters(s)[4].Split(' ')[0]));
		}
	}

	// Each step waits for its own event: the others, taps and time leave it in place.
	[Fact]
	public void AStepEndsOnlyOnItsFinishEvent()
	{
		using (new HostHarness())
		{
			Session s = First(1);
			string step1 = Message(s);
			s.Execute("tap OkButton");
			s.Execute("tap DeleteButton");
			s.Execute("tap DeleteAllButton");
			s.Execute("wait 5");
			Assert.Equal(step1, Message(s));
			Messenger.Broadcast("TutorialEvent", "ExtraLetterSelected");
			Assert.Equal(step1, Message(s));
			Messenger.Broadcast("TutorialEvent", "ConfirmButtonPressed");
			Assert.NotEqual(step1, Message(s));
		}
	}

	[Fact]
	public void CountdownTutorialShowsItsPrefabThenOpensItsTiles()
	{
		using (new HostHarness())
		{
			Session s = First(2, 1, 90);
			Assert.Equal(Countdown, Message(s));
			Assert.NotNull(Shown(s, "Tutorial/Clock(Clone)"));
			Assert.Equal("not tappable", s.Execute("tap " + Letters(s)[0].Split(' ')[0]));
			s.Execute("tap OkButton");
			Assert.Equal("Quick! Tap S, U and N, then the tick.", Message(s));
			Assert.Null(Shown(s, "Tutorial/Clock(Clone)"));
			Tap(s, "sun");
			s.Execute("click ConfirmButton");
			Assert.Null(Shown(s, "Tutorial"));
			Assert.Equal(1, MultiUserPlayerPrefs.GetInt("TutorialGameModeShownCountdown"));
		}
	}

	// Level 1's tutorial is in OneTimeTutorials and comes before the type's; the Countdown one shows on the first
	// Countdown level played; other types and levels have none, and their play starts at once.
	[Theory]
	[InlineData(0, 1, 0, Level1)]
	[InlineData(1, 1, 0, null)]
	[InlineData(0, 1, 1, Level1)]
	[InlineData(0, 2, 1, Countdown)]
	[InlineData(2, 7, 1, null)]
	[InlineData(0, 3, 2, null)]
	[InlineData(0, 6, 0, null)]
	public void TutorialsShowOnce(int before, int number, int type, string message)
	{
		using (new HostHarness())
		{
			if (before > 0)
			{
				First(before, type, 90);
			}
			Session s = First(number, type, 90);
			Assert.Equal(message, Message(s));
			Assert.Equal(message != null, TutorialManager.isActive);
			Assert.Equal(message != null ? "not tappable" : "ok", s.Execute("tap " + Letters(s)[4].Split(' ')[0]));
		}
	}
}
