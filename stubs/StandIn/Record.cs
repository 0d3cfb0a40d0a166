// Stand-in record: what the engine and service stand-ins were asked, kept in a list a test can
// read and printed on standard error.
using System;
using System.Collections.Generic;

namespace StandIn
{
	public static class Record
	{
		public static readonly List<string> Calls = new List<string>();

		public static void Add(string service, string call)
		{
			string line = "[" + service + "] " + call;
			lock (Calls)
			{
				Calls.Add(line);
			}
			Console.Error.WriteLine(line);
		}
	}
}
