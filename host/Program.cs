// The Unity player's part: registers the scenes, loads the one named on the command line (else "Home"), then plays typed commands from standard input.
using System;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Scenes.Arguments = args;
			Session session = Session.Start(args.Length > 0 ? args[0] : "Home");
			bool echo = Console.IsInputRedirected;
			string line;
			while (!session.Done && (line = Console.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#"))
				{
					continue;
				}
				if (echo)
				{
					Console.WriteLine("> " + line);
				}
				string answer = session.Execute(line);
				if (answer.Length > 0)
				{
					Console.WriteLine(answer);
				}
			}
			return 0;
		}
	}
}
