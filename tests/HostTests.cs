// The start: the host loads "Home" and answers typed commands from standard input.
using System;
using System.IO;
using Xunit;

/// <summary>
/// Main reads the scripted lines from standard input, writes its answers to standard output and is
/// expected to return 0.
/// </summary>
public class HostTests
{
	[Fact]
	public void HostStartsOnHomeAndAnswersCommands()
	{
		using (new HostHarness())
		{
			TextReader stdin = Console.In;
			TextWriter stdout = Console.Out;
			var output = new StringWriter();
			try
			{
				// The "scene" after quit must go unanswered: the last output line is expected to
				// be "bye".
				Console.SetIn(new StringReader("# a script\nscene\n\nlist\nwait 1\nquit\nscene\n"));
				Console.SetOut(output);
				Assert.Equal(0, Host.Program.Main(new string[0]));
			}
			finally
			{
				Console.SetIn(stdin);
				Console.SetOut(stdout);
			}
			string[] lines = output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
			Assert.Contains("Home", lines);
			// list prints the button with no quoted text and its Text child with "Play".
			Assert.Contains(lines, l => l.Contains("HomeUI/PlayButton") && !l.Contains("\""));
			Assert.Contains(lines, l => l.EndsWith("HomeUI/PlayButton/Text \"Play\""));
			Assert.Contains("ok", lines);
			Assert.Equal("bye", lines[lines.Length - 1]);
		}
	}
}
