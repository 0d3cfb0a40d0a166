// Gold, the gold store, the special offer, the out-of-lives popover, interstitials; the conditions and clocks under them.
using System;
using System.Linq;
using Prime31;
using StandIn;
using TMPro;
using UnityEngine;
using Xunit;
using static HostHarness;
using Record = StandIn.Record;

public class StoreTests
{
	const string Error = "The purchase could not be completed.";

	// The map with no lives left, then Play on level 1: the no-lives popover.
	static HostHarness NoLives(Action before = null)
	{
		HostHarness h = MapTests.OpenMap(0);
		MapTests.NoLives(h, before);
		Assert.Contains("Map/MapUI/NoLivesPopover", h.Run("list NoLivesPopover"));
		return h;
	}

	// The row of the gold store's pack with that much gold, as a player picks it from "list".
	static string Pack(HostHarness h, int gold)
	{
		return Id(h.Session, "Packs/Pack(Clone)", "/Gold \"" + gold + "\"", 1);
	}

	static int Gold()
	{
		return Singleton<GoldManager>.Instance.GoldAmount();
	}

	[Fact]
	public void ShortOfGoldTheStoreListsThePacksAndAnUnpaidPurchaseGivesNothing()
	{
		using (HostHarness h = NoLives())
		{
			Assert.Equal("ok", h.Run("click Map/MapUI/NoLivesPopover/RefillButton"));
			Assert.Equal(0, Singleton<LivesManager>.Instance.livesAvailable);
			Assert.Equal("0", Shown(h.Session, "Map/MapUI/GoldStorePopover/Balance"));
			string packs = h.Run("list Packs/Pack(Clone)/");
			Assert.Equal(new[] { "10", "50", "100", "150", "200", "250", "500", "1000" }, packs.Split('\n').Where(l => l.Contains("/Gold \"")).Select(l => l.Split('"')[1]));
			Assert.Contains("Pack(Clone)/Price \"€7.99\"", packs);

			h.Run("click " + Pack(h, 10));
			h.Run("wait 0.5");
			Assert.Equal(Error, Shown(h.Session, "Map/MapUI/ErrorPopover/Text"));
			Assert.Contains("[GoogleIAB] purchaseProduct com.peltara.letters.10xgold consumable -> unpaid", Record.Calls);
			Assert.Equal(0, Gold());
			Assert.DoesNotContain(GameAnalyticsSDK.GameAnalytics.Events, e => e.Contains(" gold ") || e.StartsWith("business"));
			Assert.NotNull(Shown(h.Session, "Map/MapUI/GoldStorePopover"));
			Assert.Equal("Map", h.Run("scene"));
		}
	}

	// A paid pack (the test's own billing answer) gives its gold once, then the blocked buy is retried and Play goes on.
	[Theory]
	[InlineData("RefillButton", 10, 7, 4)]
	[InlineData("MoreLivesButton", 50, 26, 7)]
	public void APaidPackGivesItsGoldOnceThenTheLivesAreBought(string button, int pack, int goldLeft, int livesLeft)
	{
		using (HostHarness h = NoLives())
		{
			h.Run("click Map/MapUI/NoLivesPopover/" + button);
			GoogleIAB.SetNextPurchaseSucceeds(true);
			h.Run("click " + Pack(h, pack));
			h.Run("wait 1");
			Assert.Equal(goldLeft, Gold());
			Assert.Equal(pack, MultiUserPlayerPrefs.GetInt("GoldPurchased"));
			Assert.Contains(GameAnalyticsSDK.GameAnalytics.Events, e => e.StartsWith("business EUR ") && e.EndsWith(":com.peltara.letters." + pack + "xgold Lives receipt"));
			Assert.Contains("resource Source gold " + pack + " purchase:Lives", GameAnalyticsSDK.GameAnalytics.Events);
			Assert.Equal("Game", h.Run("scene"));
			Assert.Equal(livesLeft, Singleton<LivesManager>.Instance.livesAvailable);
			h.Run("wait 1");
			Assert.Equal(goldLeft, Gold());
		}
	}

	// A video gives a life (and Play goes on) while today's count is under MaxLivesWithVideosPerDay (999); a new day starts at 0.
	[Theory]
	[InlineData(0, 998, "ok", 999)]
	[InlineData(1, 999, "ok", 1)]
	[InlineData(0, 999, "not tappable", 999)]
	public void AVideoGivesALifeUpToTheDailyCount(int daysAgo, int watched, string answer, int count)
	{
		DateTime day = DateTime.Now.AddDays(-daysAgo);
		using (HostHarness h = NoLives(() =>
		{
			MultiUserPlayerPrefs.SetString("LastVideoWatchedDay", day.DayOfYear + "_" + day.Year);
			MultiUserPlayerPrefs.SetInt("LivesWithVideosToday", watched);
		}))
		{
			Assert.Equal(answer, h.Run("click Map/MapUI/NoLivesPopover/VideoButton"));
			h.Run("wait 0.5");
			Assert.Equal(count, MultiUserPlayerPrefs.GetInt("LivesWithVideosToday"));
			Assert.Equal(answer == "ok" ? "Game" : "Map", h.Run("scene"));
			Assert.Equal(0, Singleton<LivesManager>.Instance.livesAvailable);
		}
	}

	// A finished video the popover did not show (asked for elsewhere) gives it no life and no count.
	[Fact]
	public void AVideoThePopoverDidNotShowGivesNoLife()
	{
		using (HostHarness h = NoLives())
		{
			Messenger.Broadcast("RewardedVideoWatched");
			h.Run("wait 0.5");
			Assert.Equal("Map", h.Run("scene"));
			Assert.Equal(0, MultiUserPlayerPrefs.GetInt("LivesWithVideosToday", 0));
		}
	}

	// Not before and, and before or; parentheses; || && ! spellings; {currentLevel} from the highest level won, {payer}; malformed is false.
	[Theory]
	[InlineData("True or False and False", 0, null, true)]
	[InlineData("(True or False) and False", 0, null, false)]
	[InlineData("not True or True", 0, null, true)]
	[InlineData("!(False || True) && True", 0, null, false)]
	[InlineData("{currentLevel>=5} && !{payer}", 6, "Non-Payer", true)]
	[InlineData("{currentLevel>=5} || {payer}", 4, "Minnow", true)]
	[InlineData("{currentLevel>=5} || {payer}", 4, null, false)]
	[InlineData("{currentLevel<5} and {currentLevel!=3}", 3, null, false)]
	[InlineData("True and", 0, null, false)]
	[InlineData("(True", 0, null, false)]
	[InlineData("{currentLevel>=5", 6, null, false)]
	[InlineData("True maybe", 0, null, false)]
	[InlineData(null, 0, null, false)]
	public void ConditionsAreParsedAndEvaluated(string condition, int level, string payer, bool expected)
	{
		using (HostHarness h = new HostHarness())
		{
			h.Start();
			MultiUserPlayerPrefs.SetInt("MaxUserLevel", level);
			if (payer != null)
			{
				MultiUserPlayerPrefs.SetString("PayerType", payer);
			}
			Assert.Equal(expected, Singleton<BusinessRules>.Instance.CheckCondition(condition));
		}
	}

	[Fact]
	public void TheSpecialOfferShowsItsDealAndIsBoughtThroughTheStore()
	{
		using (HostHarness h = MapTests.OpenMap(0))
		{
			h.Run("click Map/MapUI/SpecialOfferButton");
			Assert.Null(Shown(h.Session, "Map/MapUI/SpecialOfferPopover/Offer"));
			h.Run("click Map/MapUI/SpecialOfferPopover/CloseButton");

			MultiUserPlayerPrefs.SetInt("MaxUserLevel", 6);
			h.Run("click Map/MapUI/SpecialOfferButton");
			h.Run("wait 1");
			string[] texts = { "CountDown", "Discount", "Gold", "Price", "OldPrice" };
			Assert.Equal(new[] { "23:59:59", "43%", "200", "€7.99", "€13.99" }, texts.Select(t => Shown(h.Session, "Map/MapUI/SpecialOfferPopover/Offer/" + t)));

			h.Run("click Map/MapUI/SpecialOfferPopover/Offer/BuyButton");
			h.Run("wait 1");
			Assert.Equal(Error, Shown(h.Session, "Map/MapUI/ErrorPopover/Text"));
			Assert.Equal(0, Gold());

			int pincers = Singleton<PowerUpsManager>.Instance.PowerUpsAvailable(PowerUpType.PINCER);
			GoogleIAB.SetNextPurchaseSucceeds(true);
			h.Run("click Map/MapUI/SpecialOfferPopover/Offer/BuyButton");
			h.Run("wait 1");
			Assert.Contains("[GoogleIAB] purchaseProduct com.peltara.letters.100xgold consumable -> paid (test)", Record.Calls);
			Assert.Equal(200, Gold());
			Assert.Equal(pincers + 1, Singleton<PowerUpsManager>.Instance.PowerUpsAvailable(PowerUpType.PINCER));
			Assert.Null(Shown(h.Session, "Map/MapUI/SpecialOfferPopover"));
			Assert.Equal("Thank you for your purchase!", Shown(h.Session, "Map/MapUI/ErrorPopover/Text"));
		}
	}

	// Active for CountDownHours (24) from when its condition first holds, then off until CoolDownDays (3) from that start.
	[Fact]
	public void TheOfferCountsDownThenCoolsDownThenComesBackIfItsConditionHolds()
	{
		using (HostHarness h = new HostHarness())
		{
			h.Start();
			SpecialOfferInfo offer = Singleton<GameConfigManager>.Instance.CurrentSpecialOfferInfo();
			Assert.Equal(TimeSpan.Zero, offer.RemainingTime());
			MultiUserPlayerPrefs.SetInt("MaxUserLevel", 5);
			Func<double> hours = () => offer.RemainingTime().TotalHours;
			Assert.Equal(24, hours());
			UnbiasedTime.Offset = TimeSpan.FromHours(2);
			Assert.InRange(hours(), 21.99, 22);
			UnbiasedTime.Offset = TimeSpan.FromHours(25);
			Assert.Equal(0, hours());
			UnbiasedTime.Offset = TimeSpan.FromHours(71);
			Assert.Equal(0, hours());
			UnbiasedTime.Offset = TimeSpan.FromHours(73);
			Assert.Equal(24, hours());
			MultiUserPlayerPrefs.SetInt("MaxUserLevel", 0);
			UnbiasedTime.Offset = TimeSpan.FromDays(7);
			Assert.Equal(0, hours());
			Assert.False(MultiUserPlayerPrefs.HasKey("SpecialOfferActivationDate" + offer.offerBundleID));
		}
	}

	// gameConfig "Ads"/"LevelEnd": tier 1 (no country or US...) adds 0.5 a check from level 10, else 0.25; tier 2 (ES...) 0.25 from level 10.
	[Theory]
	[InlineData(null, 0, "4")]
	[InlineData("US", 12, "2,4")]
	[InlineData("ES", 12, "4")]
	[InlineData("ES", 0, "")]
	public void AnInterstitialShowsWhenItsChancesAddUpToOne(string country, int level, string shownAt)
	{
		using (HostHarness h = new HostHarness())
		{
			h.Start();
			MultiUserPlayerPrefs.SetInt("MaxUserLevel", level);
			Singleton<GeoIP>.Instance.country = country;
			int shown = 0;
			Messenger.AddListener("InterstitialDisplayed", () => shown++);
			var at = new System.Collections.Generic.List<int>();
			for (int check = 1; check <= 4; check++)
			{
				Singleton<AdsManager>.Instance.OpenInterstitialWindow("LevelEnd");
				h.Run("wait 0.2");
				if (shown > at.Count)
				{
					at.Add(check);
				}
			}
			Assert.Equal(shownAt, string.Join(",", at));
			Assert.True(Singleton<AdsManager>.Instance.CloseInterstitialWindow());
		}
	}

	// Each level left for the map asks for "LevelEnd" (0.25 a time below level 10, from 0.5 counted before): the lost level's
	// exit brings 0.75, the won level's continue 1.0, and the interstitial shows, named after the level.
	[Fact]
	public void ALevelLeftForTheMapLostOrWonAsksForTheLevelEndInterstitial()
	{
		using (HostHarness h = MapTests.OpenMap(0))
		{
			MultiUserPlayerPrefs.SetInt("TutorialShown1", 1);
			MultiUserPlayerPrefs.SetFloat("LevelEndAccum", 0.5f);
			AnalyticsTests.Play(h, 1000);
			h.Run("click Game/LevelFailedPopover/NoThanksButton");
			h.Run("click Game/RetryPopover/ExitButton");
			h.Run("wait 0.5");
			Assert.Equal(0.75f, MultiUserPlayerPrefs.GetFloat("LevelEndAccum"));
			AnalyticsTests.Play(h, 1);
			h.Run("wait 5");
			h.Run("click Game/LevelFinishedPopOut/ContinueButton");
			h.Run("wait 0.5");
			Assert.Equal("Map", h.Run("scene"));
			Assert.Single(GameAnalyticsSDK.GameAnalytics.Events, "design Interstitials:Show:Level0001");
		}
	}

	// The debug toggle flips fake purchases: the special offer then gives its gold without the store; the gold store still asks it.
	[Fact]
	public void TheInAppsDebugToggleMakesOnlyTheSpecialOfferFree()
	{
		using (HostHarness h = MapTests.OpenMap(0))
		{
			GameObject toggle = new GameObject("InAppsButton");
			toggle.AddComponent<DefaultButton>();
			TextMeshPro text = toggle.AddComponent<TextMeshPro>();
			toggle.AddComponent<InAppsActivationButton>();
			h.Run("wait 0.1");
			h.Run("click InAppsButton");
			Assert.Equal("InApps: OFF", text.text);
			Assert.True(Singleton<InAppsManager>.Instance.fakePurchasesEnabled);

			MultiUserPlayerPrefs.SetInt("MaxUserLevel", 6);
			h.Run("click Map/MapUI/SpecialOfferButton");
			h.Run("click Map/MapUI/SpecialOfferPopover/Offer/BuyButton");
			Assert.Equal(200, Gold());

			int calls = Record.Calls.Count;
			Player.AllObjects.Select(o => o.GetComponent<GoldStorePopover>()).First(s => s != null).Show("Test", null);
			h.Run("click " + Pack(h, 10));
			h.Run("wait 0.5");
			Assert.Contains("[GoogleIAB] purchaseProduct com.peltara.letters.10xgold consumable -> unpaid", Record.Calls.Skip(calls));
			Assert.Equal(200, Gold());
			h.Run("click InAppsButton");
			Assert.False(Singleton<InAppsManager>.Instance.fakePurchasesEnabled);
		}
	}
}
