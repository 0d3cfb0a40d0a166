// Asking friends for lives: the friends list of the no-lives popovers, the request through Facebook, the friend's notifications that send a life back.
using System;
using System.IO;
using System.Linq;
using Facebook.Unity;
using Host;
using StandIn;
using Xunit;
using Record = StandIn.Record;

public class FriendsTests
{
	// A settings file: the user and friends named, ids from 1001 in the order Ann, Bob, Dan.
	static string Account(string user, string friends)
	{
		string[] names = { "Ann", "Bob", "Dan" };
		Func<string, string> node = n => "{\"id\":\"" + (1001 + Array.IndexOf(names, n)) + "\",\"first_name\":\"" + n + "\"}";
		return "{\"user\":" + node(user) + ",\"friends\":[" + string.Join(",", friends.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(node)) + "]}";
	}

	// The map's Facebook button signs the one before out, then the player of that settings file in.
	static void SignIn(HostHarness h, string account)
	{
		if (FB.IsLoggedIn)
		{
			h.Run("click FacebookButton");
			h.Run("wait 1");
		}
		File.WriteAllText(Settings.FacebookFile, account);
		h.Run("click FacebookButton");
		h.Run("wait 0.5");
	}

	// The id of the object whose line ends so, in what "list TEXT" shows, moved back by the lines given.
	static string Id(Session s, string text, string end, int back = 0)
	{
		string[] lines = s.Execute("list " + text).Split('\n');
		int i = Array.FindIndex(lines, l => l.EndsWith(end));
		return i < 0 ? null : lines[i - back].Split(' ')[0];
	}

	static string AppRequest(int from)
	{
		return Record.Calls.Skip(from).FirstOrDefault(c => c.StartsWith("[Facebook] AppRequest"));
	}

	[Fact]
	public void AnnOutOfLivesAsksBobWhoSendsALifeBack()
	{
		using (HostHarness h = MapTests.OpenMap(0))
		{
			while (Singleton<LivesManager>.Instance.SpendLive())
			{
			}
			SignIn(h, Account("Ann", "Bob"));
			h.Run("click " + MapTests.IdOf(h, 1));
			h.Run("click Map/MapUI/LevelWindow/PlayButton");
			h.Run("click Map/MapUI/NoLivesPopover/AskFriendsButton");
			Assert.NotNull(Id(h.Session, "FacebookRequestsPopover", "/Title \"Ask for lives\""));
			Assert.NotNull(Id(h.Session, "FacebookRequestsFriend(Clone)", "/Name \"Bob\""));
			Assert.Equal("ok", h.Run("click Map/MapUI/FacebookRequestsPopover/SendButton"));
			h.Run("wait 0.5");

			SignIn(h, Account("Bob", "Ann"));
			Assert.NotNull(Id(h.Session, "NotificationsButton", "/Badge \"1\""));
			h.Run("click NotificationsButton");
			Assert.NotNull(Id(h.Session, "Notification(Clone)", "/Message \"Ann asks you for a life\""));
			h.Run("click " + Id(h.Session, "Notification(Clone)", "/Button"));
			Assert.Null(Id(h.Session, "NotificationsButton", "/Badge \"1\""));

			SignIn(h, Account("Ann", "Bob"));
			Assert.Equal(0, Singleton<LivesManager>.Instance.livesAvailable);
			h.Run("click NotificationsButton");
			Assert.NotNull(Id(h.Session, "Notification(Clone)", "/Message \"Bob sent you a life\""));
			h.Run("click " + Id(h.Session, "Notification(Clone)", "/Button"));
			Assert.Equal(1, Singleton<LivesManager>.Instance.livesAvailable);
			Assert.Contains("[GameAnalytics] resource Source live 1 gift:facebook", Record.Calls);
			Assert.Empty(Singleton<FacebookManager>.Instance.userRequests);
		}
	}

	// The game's no-lives popover (retry with none left): only ticked friends are asked; with none ticked nothing is
	// sent and the list stays; with no friends the no-friends text shows.
	[Theory]
	[InlineData("Bob,Dan", "", "1002,1003")]
	[InlineData("Bob,Dan", "Dan", "1002")]
	[InlineData("Bob,Dan", "Select all", null)]
	[InlineData("", "", null)]
	public void OnlyTickedFriendsAreAsked(string friends, string untick, string asked)
	{
		using (HostHarness h = MapTests.OpenMap(0))
		{
			SignIn(h, Account("Ann", friends));
			Session s = GameTests.Play(GameTests.Level(0, 100, 1, 2));
			GameTests.Submit(s, "cat");
			s.Execute("wait 3");
			while (Singleton<LivesManager>.Instance.SpendLive())
			{
			}
			s.Execute("click Game/LevelFailedPopover/NoThanksButton");
			s.Execute("click Game/RetryPopover/RetryButton");
			s.Execute("click Game/NoLivesPopover/AskFriendsButton");
			Assert.Equal(friends == "", GameTests.Shown(s, "FacebookRequestsPopover/NoFriends") != null);
			foreach (string name in untick.Split(',', StringSplitOptions.RemoveEmptyEntries))
			{
				s.Execute("click " + (name == "Select all" ? "SelectAllButton" : Id(s, "FacebookRequestsFriend(Clone)", "/Name \"" + name + "\"", 2)));
			}
			int calls = Record.Calls.Count;
			s.Execute("click Game/FacebookRequestsPopover/SendButton");
			s.Execute("wait 0.5");
			Assert.Equal(asked == null ? null : "[Facebook] AppRequest ASKFOR YOUR_LIFE_OBJECT_ID to " + asked + ": I am out of lives. Can you send me one?", AppRequest(calls));
			Assert.Equal(asked == null, GameTests.Shown(s, "FacebookRequestsPopover") != null);
		}
	}
}
