// Stand-in settings: where the engine and service stand-ins keep their files and which loopback
// address serves a host name. Read from environment variables at start; the host and tests may set them.
using System;
using System.Collections.Generic;
using System.IO;

namespace StandIn
{
	public static class Settings
	{
		/// <summary>Application.persistentDataPath (STANDIN_DATA; default: the user's local data folder, WordGame).</summary>
		public static string PersistentDataPath = Env("STANDIN_DATA",
			Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WordGame"));

		/// <summary>Application.streamingAssetsPath (STANDIN_STREAMING_ASSETS; default: StreamingAssets beside the program).</summary>
		public static string StreamingAssetsPath = Env("STANDIN_STREAMING_ASSETS",
			Path.Combine(AppContext.BaseDirectory, "StreamingAssets"));

		/// <summary>Host names served from this machine (STANDIN_HOSTS="name=127.0.0.1:8080,other=127.0.0.1:8081").</summary>
		public static Dictionary<string, string> HostMap = ParseHosts(Env("STANDIN_HOSTS", ""));

		/// <summary>The Facebook stand-in's user and friends (STANDIN_FACEBOOK; default: facebook.json in the data folder).</summary>
		public static string FacebookFile = Env("STANDIN_FACEBOOK", null);

		/// <summary>The Parse stand-in's stored objects (STANDIN_PARSE; default: parse.json in the data folder).</summary>
		public static string ParseFile = Env("STANDIN_PARSE", null);

		public static string FacebookPath { get { return FacebookFile ?? Path.Combine(PersistentDataPath, "facebook.json"); } }

		public static string ParsePath { get { return ParseFile ?? Path.Combine(PersistentDataPath, "parse.json"); } }

		/// <summary>The URL with its host replaced by the loopback address the settings give for it, if any.</summary>
		public static string MapUrl(string url)
		{
			Uri uri;
			string target;
			if (Uri.TryCreate(url, UriKind.Absolute, out uri) && HostMap.TryGetValue(uri.Host, out target))
			{
				return uri.Scheme.StartsWith("http") ? "http://" + target + uri.PathAndQuery : url;
			}
			return url;
		}

		static string Env(string name, string fallback)
		{
			string value = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(value) ? fallback : value;
		}

		static Dictionary<string, string> ParseHosts(string text)
		{
			var map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (string pair in text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] parts = pair.Split('=');
				if (parts.Length == 2)
				{
					map[parts[0].Trim()] = parts[1].Trim();
				}
			}
			return map;
		}
	}
}
