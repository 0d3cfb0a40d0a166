// Stand-in for the Google Play Games plugin's PlayGamesPlatform: sign-in always succeeds (on the next frame) and, as the active platform, signs in Unity's Social user; recorded.
using System;
using GooglePlayGames.BasicApi;
using StandIn;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		static PlayGamesPlatform _instance;
		bool _authenticated;

		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance
		{
			get { return _instance ?? (_instance = new PlayGamesPlatform()); }
		}

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			_instance = new PlayGamesPlatform();
			Record.Add("PlayGames", "InitializeInstance");
		}

		public static PlayGamesPlatform Activate()
		{
			Record.Add("PlayGames", "Activate");
			return Instance;
		}

		// Answered on the next frame, after the sign-in screen.
		public void Authenticate(Action<bool> callback, bool silent)
		{
			Record.Add("PlayGames", "Authenticate" + (silent ? " (silent)" : "") + " -> signed in");
			Services.Later(1, () =>
			{
				_authenticated = true;
				UnityEngine.Social.SetAuthenticated(true);
				if (callback != null)
				{
					callback(true);
				}
			});
		}

		public bool IsAuthenticated()
		{
			return _authenticated;
		}

		public void SignOut()
		{
			_authenticated = false;
			UnityEngine.Social.SetAuthenticated(false);
			Record.Add("PlayGames", "SignOut");
		}

		public void ShowAchievementsUI()
		{
			Record.Add("PlayGames", "ShowAchievementsUI");
		}

		internal static void ResetState()
		{
			_instance = null;
			UnityEngine.Social.SetAuthenticated(false);
		}
	}
}
