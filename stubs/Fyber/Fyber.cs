// Stand-in for the Fyber rewarded-video SDK (FyberPlugin): a rewarded video is always available; answers come on
// later frames through the FyberCallback events (Request -> AdAvailable; Ad.Start -> AdStarted, then AdFinished "CLOSE_FINISHED").
using System;
using StandIn;

namespace FyberPlugin
{
	public enum AdFormat
	{
		REWARDED_VIDEO
	}

	public class Settings
	{
	}

	public class Fyber
	{
		static bool _started;
		readonly string _appId;
		string _securityToken;

		Fyber(string appId)
		{
			_appId = appId;
		}

		public static Fyber With(string appId)
		{
			return new Fyber(appId);
		}

		public Fyber WithSecurityToken(string securityToken)
		{
			_securityToken = securityToken;
			return this;
		}

		public Settings Start()
		{
			_started = true;
			Record.Add("Fyber", "Start " + _appId + (_securityToken != null ? " (with security token)" : ""));
			return new Settings();
		}

		internal static bool Started
		{
			get { return _started; }
		}

		internal static void ResetState()
		{
			_started = false;
			FyberCallback.Clear();
		}
	}

	public static class FyberCallback
	{
		public static event Action<string> NativeError;
		public static event Action<Ad> AdAvailable;
		public static event Action<AdFormat> AdNotAvailable;
		public static event Action<RequestError> RequestFail;
		public static event Action<Ad> AdStarted;
		public static event Action<AdResult> AdFinished;

		internal static void OnAdAvailable(Ad ad) { AdAvailable?.Invoke(ad); }
		internal static void OnRequestFail(RequestError error) { RequestFail?.Invoke(error); }
		internal static void OnAdStarted(Ad ad) { AdStarted?.Invoke(ad); }
		internal static void OnAdFinished(AdResult result) { AdFinished?.Invoke(result); }
		// Tests: subscribers of forgotten objects go with them.
		internal static void Clear() { NativeError = null; AdAvailable = null; AdNotAvailable = null; RequestFail = null; AdStarted = null; AdFinished = null; }
	}

	public class Ad
	{
		bool _shown;

		internal Ad(AdFormat format)
		{
			AdFormat = format;
		}

		public AdFormat AdFormat { get; private set; }

		/// <summary>
		/// No video plays here: AdStarted comes one frame later and AdFinished with
		/// "CLOSE_FINISHED" one frame after that.
		/// </summary>
		public void Start()
		{
			Record.Add("Fyber", "Ad.Start " + AdFormat + (_shown ? " -> already shown" : ""));
			if (_shown)
			{
				return;
			}
			_shown = true;
			Services.Later(1, () => FyberCallback.OnAdStarted(this));
			Services.Later(2, () => FyberCallback.OnAdFinished(new AdResult { AdFormat = AdFormat, Message = "CLOSE_FINISHED" }));
		}
	}

	public class AdResult
	{
		public AdFormat AdFormat { get; internal set; }
		public string Message { get; internal set; }
	}

	public class RequestError
	{
		public string Description { get; internal set; }
	}

	public class RewardedVideoRequester
	{
		public static RewardedVideoRequester Create()
		{
			return new RewardedVideoRequester();
		}

		/// <summary>
		/// Once Start has been called, this stub offers an ad every time, and it never raises
		/// AdNotAvailable or NativeError.
		/// </summary>
		public void Request()
		{
			Record.Add("Fyber", "RewardedVideoRequester.Request" + (Fyber.Started ? "" : " -> SDK not started"));
			if (Fyber.Started)
			{
				Services.Later(1, () => FyberCallback.OnAdAvailable(new Ad(AdFormat.REWARDED_VIDEO)));
			}
			else
			{
				Services.Later(1, () => FyberCallback.OnRequestFail(new RequestError { Description = "Fyber SDK not started" }));
			}
		}
	}
}
