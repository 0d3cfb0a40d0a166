// Stand-in plumbing shared by the SDK stand-ins: their JSON files, answers delivered on a later frame (as a
// device SDK answers after its own UI), and a reset of what they hold in memory, for tests.
using System;
using System.Collections.Generic;
using System.IO;
using Facebook.MiniJSON;
using UnityEngine;

namespace StandIn
{
	public static class Services
	{
		static Dispatcher _dispatcher;

		/// <summary>Tests: forgets the SDK stand-ins' in-memory state (sign-ins, owned purchases, notifications, permissions,
		/// cached ads, recorded analytics, clock offset, answers not yet delivered). Files stay.</summary>
		public static void Reset()
		{
			Facebook.Unity.FB.ResetState();
			Parse.ParseUser.ResetState();
			Prime31.GoogleIAB.ResetState();
			Prime31.EtceteraAndroid.ResetState();
			GooglePlayGames.PlayGamesPlatform.ResetState();
			GameAnalyticsSDK.GameAnalytics.Events.Clear();
			Adjust.Events.Clear();
			FyberPlugin.Fyber.ResetState();
			GAdsLibManager.ResetState();
			Helpshift.HelpshiftSdk.Opened.Clear();
			NoodlePermissionGranter.ResetState();
			UnbiasedTime.Offset = TimeSpan.Zero;
			if (_dispatcher != null)
			{
				_dispatcher.Clear();
			}
		}

		/// <summary>Runs the action in the Update of the given number of frames from now (1 = next frame).</summary>
		internal static void Later(int frames, Action action)
		{
			if (_dispatcher == null)
			{
				GameObject go = new GameObject("StandIn.Services");
				UnityEngine.Object.DontDestroyOnLoad(go);
				_dispatcher = go.AddComponent<Dispatcher>();
			}
			_dispatcher.Add(frames, action);
		}

		/// <summary>The JSON value of a file, null when it is missing or blank; InvalidDataException when it is not JSON.</summary>
		internal static object ReadJson(string path)
		{
			if (!File.Exists(path))
			{
				return null;
			}
			string text = File.ReadAllText(path);
			if (text.Trim().Length == 0)
			{
				return null;
			}
			object value = Json.Deserialize(text);
			if (value == null)
			{
				throw new InvalidDataException(path + " is not valid JSON");
			}
			return value;
		}

		internal static void WriteJson(string path, object value)
		{
			string folder = Path.GetDirectoryName(Path.GetFullPath(path));
			Directory.CreateDirectory(folder);
			string temp = path + "." + Guid.NewGuid().ToString("N") + ".tmp";
			File.WriteAllText(temp, Json.Serialize(value, true));
			File.Move(temp, path, true);
		}
	}

	class Dispatcher : MonoBehaviour
	{
		readonly List<KeyValuePair<int, Action>> _pending = new List<KeyValuePair<int, Action>>();

		public void Add(int frames, Action action)
		{
			_pending.Add(new KeyValuePair<int, Action>(Math.Max(1, frames), action));
		}

		public void Clear()
		{
			_pending.Clear();
		}

		void Update()
		{
			var due = new List<Action>();
			for (int i = 0; i < _pending.Count; i++)
			{
				if (_pending[i].Key <= 1)
				{
					due.Add(_pending[i].Value);
					_pending.RemoveAt(i--);
				}
				else
				{
					_pending[i] = new KeyValuePair<int, Action>(_pending[i].Key - 1, _pending[i].Value);
				}
			}
			foreach (Action action in due)
			{
				try
				{
					action();
				}
				catch (Exception e)
				{
					Debug.LogError(e.ToString());
				}
			}
		}
	}
}
