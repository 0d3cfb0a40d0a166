// Stand-in for Unity's Debug: log lines on standard error.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// Fixed false; Unity gives true in the editor and development builds.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }

		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }

		static void Write(string kind, object message) { Console.Error.WriteLine(kind + (message == null ? "Null" : message.ToString())); }
	}
}
