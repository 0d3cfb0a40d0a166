// Facebook and the game server: login and logout, progress and gold kept in step, the profile's ranking, the best word, the like reward, pictures.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ElmeNex.Managers;
using Facebook.Unity;
using Parse;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Accounts;

public class FacebookTests
{
	static readonly string Ann = Account("Ann", "Bob,Dan"), Bob = Account("Bob", "Ann");

	// A stored best word: its letters as x:y:type:letter:score, each worth 1.
	static string Word(string word)
	{
		return string.Join(",", word.Select(c => "0:0:0:" + c + ":1"));
	}

	// The text shown by Map/MapUI/PATH; null when that object is not active.
	static string Shown(HostHarness h, string path)
	{
		return HostHarness.Shown(h.Session, "Map/MapUI/" + path);
	}

	static Dictionary<int, int> Scores(ParseUser user)
	{
		return ParseObject.GetQuery("Score").WhereEqualTo("user", user).FindAsync().Result.ToDictionary(o => Convert.ToInt32(o["level"]), o => Convert.ToInt32(o["score"]));
	}

	// The ranking's rows, each the word its letter views show.
	static string[] Ranking()
	{
		return GameObject.Find("Ranking").GetComponentsInChildren<BestWordScore>().Select(r => string.Concat(r.GetComponentsInChildren<BestWordLetterView>().Select(v => v.letterText.text))).ToArray();
	}

	[Fact]
	public void LoginMovesTheAnonymousSaveToTheUserLogoutKeepsItAndTheNextPlayerHasHisOwn()
	{
		using (HostHarness h = MapTests.OpenMap(2))
		{
			Assert.Equal("Connect", Shown(h, "FacebookButton/Label"));
			h.Run("click FacebookButton");
			h.Run("wait 0.5");
			Assert.Equal("Connect", Shown(h, "FacebookButton/Label"));
			Assert.Equal("Log out", SignIn(h, Ann));
			ParseUser ann = ParseUser.CurrentUser;
			Assert.Equal("1001", ann["fbId"]);
			Assert.Contains("\"" + ann.ObjectId + "LevelMaxScore_2\"", SecureFileIO.Read("data.bw"));
			Assert.DoesNotContain("Anonymous", SecureFileIO.Read("data.bw"));
			Assert.Equal(new Dictionary<int, int> { { 1, 150 }, { 2, 150 } }, Scores(ann));

			h.Run("click FacebookButton");
			h.Run("wait 1");
			Assert.False(FB.IsLoggedIn);
			Assert.Equal("Connect", Shown(h, "FacebookButton/Label"));
			Assert.Equal(2, Singleton<LevelsManager>.Instance.currentUserLevel);

			// Bob on the same phone: his own save and server rows, Ann's left as they were.
			Assert.Equal("Log out", SignIn(h, Bob));
			Assert.Empty(Scores(ParseUser.CurrentUser));
			Player.LoadScene("Map");
			h.Run("wait 0.1");
			Assert.Equal(0, Singleton<LevelsManager>.Instance.currentUserLevel);
			Assert.Equal(2, Scores(ann).Count);
		}
	}

	// The profile not read at login (Graph answers an error: the device's account is now Bob's): logging out still signs out.
	[Fact]
	public void LogoutSignsOutAlsoWhenTheProfileWasNotRead()
	{
		using (HostHarness h = MapTests.OpenMap(0))
		{
			Messenger.AddListener("UserLoggedOnFacebook", () => File.WriteAllText(Settings.FacebookFile, Bob));
			Assert.Equal("Log out", SignIn(h, Ann));
			h.Run("click FacebookButton");
			h.Run("wait 1");
			Assert.False(FB.IsLoggedIn);
			Assert.Equal("Connect", Shown(h, "FacebookButton/Label"));
		}
	}

	// Progress decides the gold: the side further ahead wins, equal progress keeps the larger amount; scores take the best of both.
	[Theory]
	[InlineData(3, 160, 5, 1, 60, 5)]
	[InlineData(1, 140, 90, 3, 40, 40)]
	[InlineData(2, 150, 70, 2, 30, 70)]
	[InlineData(2, 150, 30, 2, 70, 70)]
	public void AtLoginScoresAndGoldAreMergedBothWays(int serverLevels, int serverScore, int serverGold, int localLevels, int localGold, int gold)
	{
		using (HostHarness h = MapTests.OpenMap(localLevels))
		{
			Server(new[] { "1001,\"gold\":" + serverGold }, Enumerable.Repeat(serverScore, serverLevels).ToArray());
			MultiUserPlayerPrefs.SetInt("gold", localGold);
			SignIn(h, Ann);
			for (int n = 1; n <= Math.Max(serverLevels, localLevels); n++)
			{
				int best = Math.Max(n <= serverLevels ? serverScore : 0, n <= localLevels ? 150 : 0);
				LevelData level = Singleton<LevelsManager>.Instance.levels[n - 1];
				Assert.Equal(best, level.maxScore);
				Assert.Equal(best, MultiUserPlayerPrefs.GetInt("LevelMaxScore_" + n));
				Assert.Equal(best > 150 ? Singleton<ScoreManager>.Instance.NumStars(level, best) : n <= localLevels ? 2 : 0, level.stars);
				Assert.Equal(best, Scores(ParseUser.CurrentUser)[n]);
			}
			Assert.Equal(gold, Singleton<GoldManager>.Instance.GoldAmount());
			Assert.Equal(gold, User("1001").Get<int>("gold"));
			Singleton<GoldManager>.Instance.Add(5);
			Assert.Equal(gold + 5, User("1001").Get<int>("gold"));
		}
	}

	// Signed in on a second device: the map shows at once the progress merged from the server (levels, the player's level).
	[Fact]
	public void AtLoginTheMapShowsTheMergedProgress()
	{
		using (HostHarness h = MapTests.OpenMap(0))
		{
			Server(new[] { "1001" }, Enumerable.Repeat(200, 10).ToArray());
			SignIn(h, Ann);
			h.Run("click " + MapTests.IdOf(h, 11));
			Assert.Equal("11", Shown(h, "LevelWindow/Number"));
			h.Run("click Map/MapUI/LevelWindow/CloseButton");
			h.Run("click ProfileButton");
			Assert.Equal("10", Shown(h, "UserProfilePopover/Level"));
		}
	}

	[Fact]
	public void TheProfileRanksFriendsAndThePlayerByBestScoreOrByLength()
	{
		using (HostHarness h = MapTests.OpenMap(10))
		{
			MultiUserPlayerPrefs.SetString("longuestWord", "dog");
			MultiUserPlayerPrefs.SetString("bestWord", Word("dog"));
			MultiUserPlayerPrefs.SetInt("bestWordScore", 50);
			Server(new[] { "1001,\"longuestWord\":\"dog\",\"bestWord\":\"" + Word("dog") + "\",\"bestWordScore\":50",
				"1002,\"longuestWord\":\"zebras\",\"bestWord\":\"" + Word("quiz") + "\",\"bestWordScore\":40",
				"1003,\"longuestWord\":\"cats\",\"bestWord\":\"" + Word("jazz") + "\",\"bestWordScore\":60",
				"1004,\"longuestWord\":\"strangers\",\"bestWord\":\"" + Word("strangers") + "\",\"bestWordScore\":90" });
			File.WriteAllText(Settings.FacebookFile, Ann);
			h.Run("click ProfileButton");
			Assert.Equal("You", Shown(h, "UserProfilePopover/UserName"));
			Assert.Equal(new[] { "dog" }, Ranking());
			Assert.NotNull(Shown(h, "UserProfilePopover/Ranking/NoFacebook/ConnectButton/Text"));

			h.Run("click ConnectButton");
			h.Run("wait 0.5");
			Assert.True(FB.IsLoggedIn);
			h.Run("click ProfileButton");
			Assert.Equal(new[] { "Ann", "Explorer", "10", "20" }, new[] { "UserName", "RankName", "Level", "Stars" }.Select(t => Shown(h, "UserProfilePopover/" + t)));
			Assert.Equal(new[] { "jazz", "dog", "quiz" }, Ranking());
			h.Run("click LongestWordsTab");
			h.Run("wait 0.1");
			Assert.Equal(new[] { "zebras", "cats", "dog" }, Ranking());
		}
	}

	[Fact]
	public void EachWordKeepsTheLongestAndBestOnTheDeviceAndTheServer()
	{
		using (HostHarness h = MapTests.OpenMap(0))
		{
			SignIn(h, Ann);
			Host.Session s = GameTests.Play(GameTests.Level(), GameTests.Grid, 1, "dogs");
			int first = int.Parse(GameTests.Submit(s, "dogs"));
			Assert.True(GameManager.CurrentInstance.recordWord);
			int second = int.Parse(GameTests.Submit(s, "cat")) - first;
			ParseUser ann = User("1001");
			Assert.Equal("dogs", ann["longuestWord"]);
			Assert.Equal("dogs", MultiUserPlayerPrefs.GetString("longuestWord"));
			Assert.Equal(Math.Max(first, second), ann.Get<int>("bestWordScore"));
			Assert.Equal(Math.Max(first, second), MultiUserPlayerPrefs.GetInt("bestWordScore"));
			Assert.Equal(first > second ? "dogs" : "cat", BestWord.Deserialize(ann["bestWord"] as string).word);
		}
	}

	// The like button shows from the config's level (10) and pays its 25 gold once, also when paid on another device.
	[Theory]
	[InlineData(9, false, null, 0)]
	[InlineData(10, false, "Like us for gold", 25)]
	[InlineData(10, true, "Like us", 0)]
	public void TheLikeButtonOpensThePageAndPaysOnce(int won, bool paidBefore, string shown, int gold)
	{
		using (HostHarness h = MapTests.OpenMap(won))
		{
			Server(new[] { "1001" + (paidBefore ? ",\"FacebookLikeRewardGiven\":1" : "") });
			SignIn(h, Ann);
			Player.LoadScene("Map");
			h.Run("wait 0.1");
			Assert.Equal(shown, Shown(h, "FacebookLikeButton/" + (paidBefore ? "Like" : "LikeForGold")));
			int calls = StandIn.Record.Calls.Count;
			h.Run("click FacebookLikeButton");
			Assert.Equal(shown != null, StandIn.Record.Calls.Skip(calls).Contains("[Application] OpenURL " + GameConfigManager.facebookLikeURL));
			Assert.Equal(gold, Singleton<GoldManager>.Instance.GoldAmount());
			Assert.Equal(won >= 10, Singleton<FacebookManager>.Instance.FacebookLikeRewardGiven());
			Assert.Equal("", h.Run("list FacebookLikeButton"));
		}
	}

	// The profile picture: the Graph picture address, then the image; not loaded, the default stays and a later opening tries again.
	[Fact]
	public void TheProfilePictureLoadsOrKeepsTheDefault()
	{
		using (HostHarness h = MapTests.OpenMap(0))
		using (Loopback server = new Loopback("graph.facebook.com"))
		{
			server.Serve("/1001/picture", "{\"data\":{\"url\":\"http://" + server.Address + "/ann.png\"}}");
			SignIn(h, Ann);
			h.Run("click ProfileButton");
			h.Run("wait 0.2");
			Image picture = GameObject.Find("Picture").GetComponent<Image>();
			Assert.Equal("DefaultPicture", picture.overrideSprite.name);
			h.Run("click Map/MapUI/UserProfilePopover/CloseButton");
			h.Run("wait 0.5");
			server.Serve("/ann.png", new byte[] { 0x89, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 50, 0, 0, 0, 40 });
			h.Run("click ProfileButton");
			h.Run("wait 0.2");
			Assert.Equal(50, picture.overrideSprite.rect.width);
		}
	}
}
