// Stand-in for Unity's Application: an Android player whose folders come from StandIn.Settings.
using System.Globalization;
using System.IO;
using StandIn;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		public static int targetFrameRate = -1;

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		/// <summary>The device language: English unless the culture of the process says otherwise; tests may set it.</summary>
		public static SystemLanguage systemLanguage = LanguageOf(CultureInfo.CurrentUICulture);

		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(Settings.PersistentDataPath);
				return Settings.PersistentDataPath;
			}
		}

		public static string streamingAssetsPath { get { return Settings.StreamingAssetsPath; } }

		public static void LoadLevel(string name) { Player.LoadScene(name); }

		public static void OpenURL(string url) { Record.Add("Application", "OpenURL " + url); }

		static SystemLanguage LanguageOf(CultureInfo culture)
		{
			while (!culture.IsNeutralCulture && culture.Parent != culture && !culture.Equals(CultureInfo.InvariantCulture))
			{
				culture = culture.Parent;
			}
			SystemLanguage language;
			return System.Enum.TryParse(culture.EnglishName, out language) ? language : SystemLanguage.English;
		}
	}
}
