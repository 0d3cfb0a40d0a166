/*
 * Joins each file name to the persistent data path; Read returns null when the file is absent, and
 * Write creates any missing folders in the name's path before replacing the file's whole content.
 */
using System.IO;
using UnityEngine;

namespace ElmeNex.Managers
{
	// Reads and writes the game's own files under Application.persistentDataPath.
	public static class SecureFileIO
	{
		public static string Read(string fileName)
		{
			string path = Path.Combine(Application.persistentDataPath, fileName);
			return File.Exists(path) ? File.ReadAllText(path) : null;
		}

		public static void Write(string fileName, string content)
		{
			string path = Path.Combine(Application.persistentDataPath, fileName);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, content);
		}
	}
}
