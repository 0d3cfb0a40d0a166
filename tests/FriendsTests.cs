// Friends: asking for lives and sending them back, invitations and the server's record of them, Friends Island's chests, message gifts.
using System;
using System.Linq;
using ElmeNex;
using Host;
using Parse;
using Xunit;
using static Accounts;
using static HostHarness;
using Record = StandIn.Record;

public class FriendsTests
{
	// The server's user Ann and her invitations (friend,gift given,chest).
	static void Invited(string invitations)
	{
		Server(new[] { "1001,\"friendsInvited\":\"" + invitations + "\"" });
	}

	// The chests' gifts given since that record: what and from which chest.
	static string Given(int from)
	{
		return string.Join(",", Record.Calls.Skip(from).Where(c => c.Contains("TreasureFacebook")).Select(c => c.Substring(c.IndexOf("Source ") + 7)));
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
			MapTests.NoLives(h, () => SignIn(h, Account("Ann", "Bob")));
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

	// Invite from the profile: every invitable friend listed is asked; the server's record takes what another device saved
	// meanwhile (a gift given stays given, unknown friends join) and a friend invited again is kept once.
	[Fact]
	public void InvitationsFromTheProfileMergeWithTheServer()
	{
		using (HostHarness h = MapTests.OpenMap(0))
		{
			Invited("1004,0,-1;1005,1,2");
			SignIn(h, Account("Ann", "Bob", "Cid,Gus"));
			ParseUser other = User("1001");
			other["friendsInvited"] = "1004,1,3;1005,0,-1;1006,0,-1";
			other.SaveAsync().Wait();
			h.Run("click ProfileButton");
			h.Run("click InviteButton");
			h.Run("wait 0.5");
			Assert.NotNull(Id(h.Session, "FacebookRequestsPopover", "/Title \"Invite friends\""));
			Assert.NotNull(Id(h.Session, "FacebookRequestsFriend(Clone)", "/Name \"Gus\""));
			int calls = Record.Calls.Count;
			h.Run("click SendButton");
			h.Run("wait 0.5");
			Assert.StartsWith("[Facebook] AppRequest to 100", AppRequest(calls));
			Assert.Equal("1004,1,3;1005,1,2;1006,0,-1;1007,0,-1", User("1001")["friendsInvited"]);
		}
	}

	// Friends Island from the map: the first-time chest (0) opens, then Dan's, who joined since, on the next (1); each gives
	// its fbInviteGifts entry; the strip keeps those invited but not rewarded; back there, both chests show their photos.
	[Fact]
	public void FriendsIslandOpensThePendingChestsInOrder()
	{
		using (HostHarness h = MapTests.OpenMap(0))
		{
			Invited("1003,0,-1;1004,0,-1");
			SignIn(h, Account("Ann", "Bob,Dan"));
			Func<string, int> shown = text => h.Run("list " + text).Split('\n', StringSplitOptions.RemoveEmptyEntries).Length;
			int calls = Record.Calls.Count;
			h.Run("click FriendsIslandButton");
			h.Run("wait 3.5");
			Assert.Equal("FacebookGifts", h.Run("scene"));
			Assert.Equal(2, shown("FriendInvited(Clone)/Picture"));
			Assert.NotNull(Id(h.Session, "Chest0", "/Banner \"Welcome\""));
			h.Run("click CollectButton");
			h.Run("wait 4.5");
			Assert.NotNull(Id(h.Session, "FacebookPopUpGift", "/Name \"Dan\""));
			Assert.NotNull(Id(h.Session, "Chest1", "/Gold/AmountContainer/Amount \"+25\""));
			h.Run("click CollectButton");
			h.Run("wait 1");
			Assert.Equal(1, shown("FriendInvited(Clone)/Picture"));
			Assert.Equal("gold 50 reward:TreasureFacebook0000,gold 25 reward:TreasureFacebook0001", Given(calls));
			Assert.Equal("1003,1,1;1004,0,-1", User("1001")["friendsInvited"]);
			h.Run("click BackButton");
			h.Run("wait 1");
			h.Run("click FriendsIslandButton");
			h.Run("wait 3.5");
			Assert.Equal(2, shown("ChestPhoto/Picture"));
			Assert.Equal(0, shown("FacebookPopUpGift"));
			h.Run("click BackButton");
			h.Run("wait 1");
			Assert.Equal("Map", h.Run("scene"));
		}
	}

	// Dan and Cid joined since (the first-time chest given): chests 1 then 2, each its own fbInviteGifts entry, recorded in
	// that order; with the config listing only chest 0, both open empty and are recorded all the same; then back to the map.
	[Theory]
	[InlineData(null, "gold 25 reward:TreasureFacebook0001,pincer 1 reward:TreasureFacebook0002,gold 25 reward:TreasureFacebook0002")]
	[InlineData("Welcome|0-50", "")]
	public void EachFriendWhoJoinedOpensTheNextChest(string gifts, string given)
	{
		using (HostHarness h = new HostHarness())
		using (Loopback server = new Loopback("game-config.example"))
		{
			server.Serve("/1.0.0/fbInviteGifts.txt", gifts);
			Server(new[] { "1001,\"FirstFacebookInviteChestGiven\":1,\"friendsInvited\":\"1003,0,-1;1004,0,-1\"" });
			h.Start();
			h.Run("click HomeUI/PlayButton");
			h.Run("wait 0.3");
			SignIn(h, Account("Ann", "Bob,Dan,Cid"));
			int calls = Record.Calls.Count;
			h.Run("click FriendsIslandButton");
			h.Run("wait 3.5");
			h.Run("click CollectButton");
			h.Run("wait 4.5");
			h.Run("click CollectButton");
			h.Run("wait 1");
			Assert.Equal(given, Given(calls));
			Assert.Equal("1003,1,1;1004,1,2", User("1001")["friendsInvited"]);
			h.Run("click BackButton");
			h.Run("wait 1");
			Assert.Equal("Map", h.Run("scene"));
		}
	}

	// A gift link, with 3 lives of 5: lives one at a time up to the maximum, the rest kept for the inbox; power-ups;
	// three extra letters for one; links of another kind do nothing.
	[Theory]
	[InlineData("sendgift?gift=life&amount=3&id=a", 5, "2a", "live 1,live 1")]
	[InlineData("sendgift?gift=life&id=a", 4, "", "live 1")]
	[InlineData("sendgift?gift=powerup&amount=2&type=pincer&id=a", 3, "", "pincer 2")]
	[InlineData("sendgift?gift=powerup&amount=3&type=EXTRA_LETTERS&id=a", 3, "", "extraLetters 1,extraLetters 1,extraLetters 1")]
	[InlineData("rate?gift=life&amount=1&id=a", 3, "", "")]
	public void GiftLinksGiveWhatTheySay(string link, int lives, string pending, string gifts)
	{
		using (HostHarness h = MapTests.OpenMap(0))
		{
			Singleton<LivesManager>.Instance.SpendLive();
			Singleton<LivesManager>.Instance.SpendLive();
			int calls = Record.Calls.Count;
			Assert.Equal("ok", h.Run("open words://" + link));
			Assert.Equal(lives, Singleton<LivesManager>.Instance.livesAvailable);
			Assert.Equal(pending, MultiUserPlayerPrefs.HasKey("PendingMessagesRequests") ? MultiUserPlayerPrefs.GetString("PendingMessagesRequests") : "");
			Assert.Equal(gifts, string.Join(",", Record.Calls.Skip(calls).Where(c => c.EndsWith("gift:iMessage")).Select(c => c.Split(' ')[3] + " " + c.Split(' ')[4])));
		}
	}

	// Gifts kept while lives are full are still in the inbox after a restart, and claimed there.
	[Fact]
	public void KeptGiftsOutlastARestart()
	{
		using (HostHarness h = MapTests.OpenMap(0))
		{
			h.Run("open words://sendgift?gift=life&amount=2&id=abc");
			h.Restart();
			h.Run("click HomeUI/PlayButton");
			h.Run("wait 0.3");
			Assert.NotNull(Id(h.Session, "NotificationsButton", "/Badge \"2\""));
			Singleton<LivesManager>.Instance.SpendLive();
			h.Run("click NotificationsButton");
			h.Run("click " + Id(h.Session, "Notification(Clone)", "/Button"));
			Assert.Equal(5, Singleton<LivesManager>.Instance.livesAvailable);
			Assert.Equal("1abc", MultiUserPlayerPrefs.GetString("PendingMessagesRequests"));
		}
	}

	// Gifts kept while lives are full wait in the inbox: each claimed gives a life until the maximum and leaves the list,
	// the rest stay. The share button sends its message, the screen read once drawn, through the binding, which reports it sent.
	[Fact]
	public void KeptGiftsAreClaimedUpToTheMaximum()
	{
		using (HostHarness h = MapTests.OpenMap(0))
		{
			h.Run("open words://sendgift?gift=life&amount=3&id=x");
			Assert.NotNull(Id(h.Session, "NotificationsButton", "/Badge \"3\""));
			Singleton<LivesManager>.Instance.SpendLive();
			Singleton<LivesManager>.Instance.SpendLive();
			h.Run("click NotificationsButton");
			Assert.NotNull(Id(h.Session, "Notification(Clone)", "/Message \"iMessage and friends sent you 2 lives\""));
			h.Run("click " + Id(h.Session, "Notification(Clone)", "/Button"));
			Assert.Equal("1x,2x", MultiUserPlayerPrefs.GetString("PendingMessagesRequests"));
			h.Run("click " + Id(h.Session, "Notification(Clone)", "/Button"));
			Assert.Equal(5, Singleton<LivesManager>.Instance.livesAvailable);
			Assert.Equal("2x", MultiUserPlayerPrefs.GetString("PendingMessagesRequests"));
			h.Run("click Map/MapUI/NotificationsPopover/CloseButton");
			Assert.NotNull(Id(h.Session, "NotificationsButton", "/Badge \"1\""));

			NativeMessageAppBinding.Result? result = null;
			Action<NativeMessageAppBinding.Result> done = r => result = r;
			NativeMessageAppBinding.OnDone += done;
			h.Run("click MessagesShareButton");
			NativeMessageAppBinding.OnDone -= done;
			Assert.Equal(NativeMessageAppBinding.Result.Sent, result);
			Assert.DoesNotContain("[Texture2D] ReadPixels outside a drawing frame", Record.Calls);
		}
	}
}
