// Stand-in for Unity's Social API (achievements): progress is recorded and kept in a file under the persistent data path.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		class LocalUser : ILocalUser
		{
			public bool authenticated { get; set; }
		}

		class Achievement : IAchievement
		{
			public string id { get; set; }
			public double percentCompleted { get; set; }
			public bool completed { get { return percentCompleted >= 100.0; } }
		}

		static readonly LocalUser _localUser = new LocalUser();

		public static ILocalUser localUser
		{
			get { return _localUser; }
		}

		/// <summary>Stand-in only: the signed-in state, set by the game-services sign-in stand-in.</summary>
		public static void SetAuthenticated(bool authenticated)
		{
			_localUser.authenticated = authenticated;
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			StandIn.Record.Add("Social", "ReportProgress(" + achievementID + ", " + progress.ToString(CultureInfo.InvariantCulture) + ")");
			if (_localUser.authenticated)
			{
				Dictionary<string, double> stored = Load();
				double old;
				if (!stored.TryGetValue(achievementID, out old) || progress > old)
				{
					stored[achievementID] = progress;
					Save(stored);
				}
			}
			if (callback != null)
			{
				callback(_localUser.authenticated);
			}
		}

		public static void LoadAchievements(Action<IAchievement[]> callback)
		{
			StandIn.Record.Add("Social", "LoadAchievements()");
			var achievements = new List<IAchievement>();
			if (_localUser.authenticated)
			{
				foreach (KeyValuePair<string, double> pair in Load())
				{
					achievements.Add(new Achievement { id = pair.Key, percentCompleted = pair.Value });
				}
			}
			callback(achievements.ToArray());
		}

		static string FilePath
		{
			get { return Path.Combine(StandIn.Settings.PersistentDataPath, "achievements.txt"); }
		}

		static Dictionary<string, double> Load()
		{
			var stored = new Dictionary<string, double>();
			if (File.Exists(FilePath))
			{
				foreach (string line in File.ReadAllLines(FilePath))
				{
					string[] parts = line.Split('\t');
					if (parts.Length == 2)
					{
						stored[parts[0]] = double.Parse(parts[1], CultureInfo.InvariantCulture);
					}
				}
			}
			return stored;
		}

		static void Save(Dictionary<string, double> stored)
		{
			var lines = new List<string>();
			foreach (KeyValuePair<string, double> pair in stored)
			{
				lines.Add(pair.Key + "\t" + pair.Value.ToString(CultureInfo.InvariantCulture));
			}
			Directory.CreateDirectory(StandIn.Settings.PersistentDataPath);
			File.WriteAllLines(FilePath, lines);
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	/// <summary>
	/// Only authenticated; Unity's ILocalUser also has Authenticate, friends and underage.
	/// </summary>
	public interface ILocalUser
	{
		bool authenticated { get; }
	}

	/// <summary>
	/// Unity's IAchievement also has hidden, lastReportedDate and ReportProgress.
	/// </summary>
	public interface IAchievement
	{
		string id { get; }
		bool completed { get; }
		double percentCompleted { get; }
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public class GameCenterPlatform
	{
	}
}
