using UnityEngine;
using System.Collections.Generic;
using Facebook.MiniJSON;
using System;

/***************************************************************
* CLASS: GameConfigManager
*
* DESCRIPTION: Handles the loading of the game config and
* 			   gets applicable configs for the user and session.
* 
* 
**************************************************************/
public class GameConfigManager : Singleton<GameConfigManager>
{
	/// <summary>
	/// Private, so code outside this class cannot create instances with new.
	/// </summary>
	private GameConfigManager()
	{

	}

#region Static Fields
	public static string storeURL = "https://play.google.com/store/apps/details?id=com.example.wordgame";
	public static string facebookPageURL = "https://www.facebook.com/ExampleWordGame/photos/";
	public static string facebookLikeURL = "https://www.facebook.com/ExampleWordGame/";
#endregion


#region Public Methods

	/// <summary>
	/// Resolves the segment that picks which block of the game config applies. A value from
	/// FacebookManager wins; otherwise the stored "UserSegment" pref is used. Only when both are
	/// empty is a new segment rolled and written to both stores, so later calls return the same
	/// segment for this user.
	/// </summary>
	public string GetUserSegment()
	{
		string segment = Singleton<FacebookManager>.Instance.GetUserSegment();

		if (string.IsNullOrEmpty(segment))
		{
			if (MultiUserPlayerPrefs.HasKey("UserSegment"))
			{
				segment = MultiUserPlayerPrefs.GetString("UserSegment");
			}

			if (string.IsNullOrEmpty(segment))
			{
				// Rolled once; later calls find it in prefs or through FacebookManager.
				segment = GenerateSegment();

				MultiUserPlayerPrefs.SetString("UserSegment", segment);

				Singleton<FacebookManager>.Instance.SaveUserSegment(segment);
			}
		}
		return segment;
	}

	public int MaxDifficultyForLevel(int levelNumber)
	{		
		return DifficultyParameterForLevel(levelNumber, "Max");
	}

	public int MinDifficultyForLevel(int levelNumber)
	{
		return DifficultyParameterForLevel(levelNumber, "Min");
	}

	/// <summary>
	/// Walks every "DifficultyRanges" entry, whose keys are inclusive "min-max" level spans. For
	/// level 7 with keys "1-5" and "6-10", only "6-10" matches, and its Min or Max value is
	/// returned. If spans overlap, the last match in enumeration order wins. No match, a missing
	/// block, or any parse or cast failure leaves the default of 1.
	/// </summary>
	private int DifficultyParameterForLevel(int levelNumber, string parameter)
	{
		int value = 1;

		try
		{
			Dictionary<string, object> data = GetConfigData();

			if (data.ContainsKey("DifficultyRanges"))
			{
				Dictionary<string, object> ranges = (Dictionary<string, object>)data["DifficultyRanges"];

				foreach (KeyValuePair<string, object> range in ranges)
				{
					string[] bounds = range.Key.Split("-".ToCharArray());
					int minLevel = Convert.ToInt32(bounds[0]);
					int maxLevel = Convert.ToInt32(bounds[1]);

					if (levelNumber >= minLevel && levelNumber <= maxLevel)
					{
						Dictionary<string, object> rangeData = (Dictionary<string, object>)range.Value;
						value = Convert.ToInt32(rangeData[parameter]);
					}
				}
			}
		}
		catch (Exception)
		{
		}

		return value;
	}

	/// <summary>
	/// This getter and the simple getters after it each read one top-level key from the merged
	/// segment config and return a hard-coded default when the key is absent.
	/// </summary>
	public int MinLevelToShowFacebookLike()
	{
		int levelNum = 10;

		Dictionary<string, object> data = GetConfigData();

		if (data.ContainsKey("MinLevelToShowFacebookLike"))
		{
			levelNum = Convert.ToInt32(data["MinLevelToShowFacebookLike"]);
		}

		return levelNum;
	}

	public int NumLevelsToShowFacebookLikeAgain()
	{
		int numLevels = 15;

		Dictionary<string, object> data = GetConfigData();

		if (data.ContainsKey("NumLevelsToShowFacebookLikeAgain"))
		{
			numLevels = Convert.ToInt32(data["NumLevelsToShowFacebookLikeAgain"]);
		}

		return numLevels;
	}

	public int GoldToIncentiviseFacebookLogin()
	{
		int goldAmount = 0;

		Dictionary<string, object> data = GetConfigData();

		if (data.ContainsKey("GoldToIncentiviseFacebookLogin"))
		{
			goldAmount = Convert.ToInt32(data["GoldToIncentiviseFacebookLogin"]);
		}

		return goldAmount;
	}

	public WordSuggestionType SelectedWordSuggestionType()
	{
		WordSuggestionType type = WordSuggestionType.FACEBOOK_PAGE;

		Dictionary<string, object> data = GetConfigData();
		if (data.ContainsKey("WordSuggestionType"))
		{
			// The config stores the enum as its integer value.
			type = (WordSuggestionType)Convert.ToInt32(data["WordSuggestionType"]);
		}

		return type;
	}

	public bool ShouldShowSuggestionShareDialog()
	{
		bool shouldShow = false;

		Dictionary<string, object> data = GetConfigData();
		if (data.ContainsKey("ShowSuggestionShareDialog"))
		{
			shouldShow = (bool)data["ShowSuggestionShareDialog"];
		}	

		return shouldShow;
	}

	public string GetFacebookSuggestURL()
	{
		// Null when the key is absent, in which case the fixed page link is returned instead.
		string url = GetLocalizedKey("FacebookSuggestURL");
		return url != null ? url : facebookPageURL;
	}

	public int MaxLivesWithVideosPerDay()
	{
		// 999 acts as the limit when the config sets none.
		int max = 999;

		Dictionary<string, object> data = GetConfigData();

		if (data.ContainsKey("MaxLivesWithVideosPerDay"))
		{
			max = Convert.ToInt32(data["MaxLivesWithVideosPerDay"]);
		}

		return max;
	}

	/// <summary>
	/// The "SpecialOffer" block of the user's segment, or null when there is none.
	/// </summary>
	public SpecialOfferInfo CurrentSpecialOfferInfo()
	{
		SpecialOfferInfo info = null;

		Dictionary<string, object> data = GetConfigData();

		if (data.ContainsKey("SpecialOffer"))
		{
			Dictionary<string, object> offer = data["SpecialOffer"] as Dictionary<string, object>;
			if (offer != null)
			{
				info = new SpecialOfferInfo(offer);
			}
		}

		return info;
	}

	/// <summary>
	/// Decides whether ad adID may show now. The tier is 1 unless the player's country appears in a
	/// comma-separated string in the "Ads"/"Tiers" list. The matching entry's index plus one picks
	/// the tier, so a match in the second entry reads "ConfigTier2". Within that tier, only the
	/// first key whose business-rule condition passes adds its value to a per-ad accumulator kept
	/// in prefs.
	/// </summary>
	public bool ShouldShowAd(string adID)
	{
		bool allow = false;

		try
		{
			Dictionary<string, object> data = GetConfigData();

			if (data.ContainsKey("Ads"))
			{
				Dictionary<string, object> ads = (Dictionary<string, object>)data["Ads"];

				// We have our ad ID
				if (ads.ContainsKey(adID))
				{
					// Default to Tier1, unless we're supposedly in a new tier
					int tier = 1;
					if (!String.IsNullOrEmpty(Singleton<GeoIP>.Instance.country) && ads.ContainsKey("Tiers"))
					{
						List<object> countries = (List<object>)ads["Tiers"];

						for (int i = 0; i < countries.Count; i++)
						{
							string countryString = (countries[i] is string) ? countries[i] as string : string.Empty;
							if (countryString.Contains(","))
							{
								List <string>countryList = new List<string>(countryString.Split(",".ToCharArray()));
								if (countryList.Contains(Singleton<GeoIP>.Instance.country))
								{
									tier = i + 1;
									break;
								}
							}
						}
					}

					Dictionary<string, object> adConfig = (Dictionary<string, object>)ads[adID];

					string tierKey = "ConfigTier" + tier;

					if (adConfig.ContainsKey(tierKey))
					{
						Dictionary<string, object> tierData = (Dictionary<string, object>)adConfig[tierKey];

						foreach (KeyValuePair<string, object> pair in tierData)
						{
							if (Singleton<BusinessRules>.Instance.CheckCondition(pair.Key, null))
							{
								// Example: with 0.4 added per call, the stored value goes 0.4,
								// 0.8, 1.2. The third call allows the ad and stores 0.2, so the
								// fraction carries into the next calls and ads show at the
								// configured rate on average.
								float currentChance = MultiUserPlayerPrefs.GetFloat(adID + "Accum", 0.0f);

								currentChance += Convert.ToSingle(pair.Value);

								// If the chance has carried over 1, then do an ad
								if (currentChance > 0.99f)
								{
									allow = true;

									// Ensure that we don't fall below 0
									currentChance = Mathf.Max(0, currentChance - 1.0f);

								}

								MultiUserPlayerPrefs.SetFloat(adID + "Accum", currentChance);

								break;
							}

						}
					}
				}

			}
		}
		catch (Exception e)
		{
			// Any malformed ad config is reported through the "BugDetected" message, and allow
			// stays false.
			string message = "[GameConfigManager] ShouldShowAd: " + adID + ", Stacktrace: " + e.ToString();
			Messenger.Broadcast<string>("BugDetected", message);
		}

		return allow;
	}

#endregion

	/// <summary>
	/// Parses the "gameConfig" text on every call and returns the block for the user's segment,
	/// with keys it lacks filled in from "Default". If the segment has no block, the "Default"
	/// block is returned unchanged. Empty text or a parse failure yields an empty dictionary, so
	/// the callers' ContainsKey checks fall back to their defaults.
	/// </summary>
	private Dictionary<string, object> GetConfigData()
	{
		Dictionary<string, object> data = new Dictionary<string, object>();

		try
		{
			string gameConfigText = Singleton<ConfigFilesManager>.Instance.GetConfig("gameConfig");

			if (!String.IsNullOrEmpty(gameConfigText))
			{
				Dictionary<string, object> config = (Dictionary<string, object>)Json.Deserialize(gameConfigText);

				Dictionary<string, object> defaultData = config["Default"] as Dictionary<string, object>;
				// Each config read goes through segment resolution, so a segment is settled before
				// the first config value is used.
				string segment = GetUserSegment();

				if (config.ContainsKey(segment))
				{
					data = config[segment] as Dictionary<string, object>;

					// Merge missing keys from default
					MergeConfigs(defaultData, data);
				}
				else
				{
					data = defaultData;
				}
			}
		}
		catch (Exception e)
		{
			string message = "[GameConfigManager] Stacktrace: " + e.ToString();
			Messenger.Broadcast<string>("BugDetected", message);
		}

		return data;
	}

	/// <summary>
	/// Looks up a per-language dictionary under key. It returns the entry for the current
	/// LocalizationManager language, or the "EN" entry when that language is missing, and null when
	/// key itself is absent.
	/// </summary>
	private string GetLocalizedKey (string key)
	{
		string value = null;
		
		Dictionary<string, object> data = GetConfigData();

		if (data.ContainsKey(key))
		{
			Dictionary<string, object> keys = (Dictionary<string, object>)data[key];

			if (keys != null)
			{
				if (keys.ContainsKey(Singleton<LocalizationManager>.Instance.language))
				{
					value = keys[Singleton<LocalizationManager>.Instance.language] as string;
				}
				else
				{
					value = keys["EN"] as string; // Always default to english
				}

			}

		}

		return value;
	}

	private string GenerateSegment()
	{
		List<string> segments = new List<string>() { "A", "B", "C", "D" };

		// The integer overload of Range excludes its upper bound, so each of the four segments has
		// a one-in-four chance.
		return segments[UnityEngine.Random.Range(0, 4)];
	}

	/// <summary>
	/// Adds to newData only the keys it lacks, so segment values override defaults. It changes
	/// newData in place, and that dictionary comes from a fresh parse on each GetConfigData call.
	/// </summary>
	private void MergeConfigs(Dictionary<string, object> defaultData, Dictionary<string, object> newData)
	{
		foreach (KeyValuePair<string, object> keyvalue in defaultData)
		{
			if (!newData.ContainsKey(keyvalue.Key))
			{
				newData.Add(keyvalue.Key, keyvalue.Value);
			}
		}
	}
}
