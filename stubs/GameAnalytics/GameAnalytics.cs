// Stand-in for the GameAnalytics SDK: each event is recorded (StandIn.Record) and kept in GameAnalytics.Events.
using System.Collections.Generic;
using System.Globalization;
using StandIn;

namespace GameAnalyticsSDK
{
	public enum GAProgressionStatus
	{
		Start,
		Complete,
		Fail
	}

	public enum GAResourceFlowType
	{
		Source,
		Sink
	}

	public enum GAErrorSeverity
	{
		Error
	}

	public static class GameAnalytics
	{
		/// <summary>Stand-in only: the events sent, one line each (e.g. "design Level:Start 3").</summary>
		public static readonly List<string> Events = new List<string>();

		public static void NewDesignEvent(string eventName)
		{
			Add("design " + eventName);
		}

		public static void NewDesignEvent(string eventName, float eventValue)
		{
			Add("design " + eventName + " " + eventValue.ToString(CultureInfo.InvariantCulture));
		}

		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02)
		{
			Add("progression " + progressionStatus + " " + progression01 + ":" + progression02);
		}

		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, string progression02, int score)
		{
			Add("progression " + progressionStatus + " " + progression01 + ":" + progression02 + " " + score);
		}

		public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
		{
			Add("resource " + flowType + " " + currency + " " + amount.ToString(CultureInfo.InvariantCulture) + " " + itemType + ":" + itemId);
		}

		/// <summary>
		/// The receipt and signature are neither sent nor checked here; the line notes only whether
		/// a receipt was given.
		/// </summary>
		public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
		{
			Add("business " + currency + " " + amount + " " + itemType + ":" + itemId + " " + cartType + (string.IsNullOrEmpty(receipt) ? "" : " receipt"));
		}

		public static void NewErrorEvent(GAErrorSeverity severity, string message)
		{
			Add("error " + severity + " " + message);
		}

		public static void SetCustomDimension01(string customDimension)
		{
			Add("dimension01 " + customDimension);
		}

		public static void SetFacebookId(string facebookId)
		{
			Add("facebookId " + facebookId);
		}

		/// <summary>
		/// Events go no further than this list and the record, where the SDK would send them to its
		/// servers.
		/// </summary>
		static void Add(string line)
		{
			Events.Add(line);
			Record.Add("GameAnalytics", line);
		}
	}
}
