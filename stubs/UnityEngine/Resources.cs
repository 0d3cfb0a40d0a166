// Stand-in for Unity's Resources: text assets from StandIn.Player.ResourcesFolder, prefabs registered by the host, blank textures where src asks.
using System;
using System.Collections.Generic;
using System.IO;
using StandIn;

namespace UnityEngine
{
	public static class Resources
	{
		// Resources folders whose assets are textures in the game; here blank placeholders.
		static readonly string[] textureFolders = { "TutorialLights/" };
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object { return Load(path) as T; }

		public static Object Load(string path)
		{
			GameObject prefab;
			if (Player.prefabs.TryGetValue(path, out prefab) && !Object.IsNull(prefab))
			{
				return prefab;
			}
			Object asset;
			if (loaded.TryGetValue(path, out asset) && !Object.IsNull(asset))
			{
				return asset;
			}
			string file = FindFile(path);
			if (file != null)
			{
				asset = new TextAsset(File.ReadAllBytes(file));
			}
			else if (Array.Exists(textureFolders, f => path.StartsWith(f, StringComparison.Ordinal)))
			{
				// Any path under those folders gives a new blank 64 by 64 texture even where no
				// such asset exists, whereas Unity returns null for a missing asset.
				asset = new Texture2D(64, 64);
			}
			else
			{
				return null;
			}
			asset.name = Path.GetFileName(path);
			loaded[path] = asset;
			return asset;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (KeyValuePair<string, Object> entry in new List<KeyValuePair<string, Object>>(loaded))
			{
				if (entry.Value == (object)assetToUnload)
				{
					loaded.Remove(entry.Key);
				}
			}
		}

		internal static void Forget() { loaded.Clear(); }

		static string FindFile(string path)
		{
			string full = Path.Combine(Player.ResourcesFolder, path.Replace('/', Path.DirectorySeparatorChar));
			string dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
			if (!Directory.Exists(dir))
			{
				return null;
			}
			string[] files = Directory.GetFiles(dir, name + ".*");
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string f in files)
			{
				if (Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".meta", StringComparison.Ordinal))
				{
					return f;
				}
			}
			return File.Exists(full) ? full : null;
		}
	}
}
