// Stand-in for Unity's SystemInfo: the device id, made once and kept in a file under the persistent data path.
using System;
using System.IO;

namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get
			{
				string path = Path.Combine(StandIn.Settings.PersistentDataPath, "device_id.txt");
				if (File.Exists(path))
				{
					return File.ReadAllText(path).Trim();
				}
				string id = Guid.NewGuid().ToString("N");
				Directory.CreateDirectory(StandIn.Settings.PersistentDataPath);
				File.WriteAllText(path, id);
				return id;
			}
		}
	}
}
