// Test helper: a fresh data folder for the stand-ins, a reset player, the host's scenes and a command session.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using ElmeNex;
using Host;
using StandIn;

public sealed class HostHarness : IDisposable
{
	public readonly string Folder;

	public Session Session { get; private set; }

	public HostHarness()
	{
		Folder = Path.Combine(Path.GetTempPath(), "host-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Folder);
		Settings.PersistentDataPath = Folder;
		Settings.FacebookFile = Path.Combine(Folder, "facebook.json");
		Settings.ParseFile = Path.Combine(Folder, "parse.json");
		// No network: the scripts' hosts lead to a closed loopback port (a test's own server may take their place).
		foreach (string host in new[] { "game-config.example", "freegeoip.net", "graph.facebook.com" })
		{
			Settings.HostMap[host] = "127.0.0.1:1";
		}
		Reset();
	}

	// The engine, the services and the game's event bus are global: each test starts from none.
	static void Reset()
	{
		Player.Reset();
		Services.Reset();
		Messenger.Cleanup();
		// Player.Reset forgets objects without OnDestroy: earlier tests' gift listeners would stay on the binding's static event.
		typeof(NativeMessageAppBinding).GetField("OnGameOpenedByURL", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
	}

	public Session Start(string scene = "Home")
	{
		Session = Session.Start(scene);
		return Session;
	}

	// The phone closes the game and opens it again on the same data folder.
	public Session Restart()
	{
		Reset();
		return Start();
	}

	public string Run(string line)
	{
		return Session.Execute(line);
	}

	// The listed lines of the active objects at that path, in order.
	public static string[] Lines(Session s, string path)
	{
		return s.Execute("list " + path).Split('\n').Where(l => l.Split(' ').ElementAtOrDefault(1) == path).ToArray();
	}

	// The text shown by the nth object at that path: "" when it shows none, null when there is no such active object.
	public static string Shown(Session s, string path, int n = 0)
	{
		string line = Lines(s, path).ElementAtOrDefault(n);
		return line == null ? null : line.Contains("\"") ? line.Split('"')[1] : "";
	}

	// The id of the object whose line ends so, in what "list TEXT" shows, moved back by the lines given.
	public static string Id(Session s, string text, string end, int back = 0)
	{
		string[] lines = s.Execute("list " + text).Split('\n');
		int i = Array.FindIndex(lines, l => l.EndsWith(end));
		return i < 0 ? null : lines[i - back].Split(' ')[0];
	}

	public void Dispose()
	{
		Reset();
		try
		{
			Directory.Delete(Folder, true);
		}
		catch (IOException)
		{
		}
	}
}
