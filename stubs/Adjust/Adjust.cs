// Stand-in for the Adjust SDK: each tracked event is recorded (StandIn.Record) and kept in Adjust.Events.
using System.Collections.Generic;
using System.Linq;
using StandIn;

public static class Adjust
{
	/// <summary>Stand-in only: the events tracked, one line each ("token" or "token Key=Value,...").</summary>
	public static readonly List<string> Events = new List<string>();

	public static void trackEvent(string eventToken, Dictionary<string, string> parameters)
	{
		string line = eventToken + (parameters != null && parameters.Count > 0 ? " " + string.Join(",", parameters.Select(p => p.Key + "=" + p.Value)) : "");
		Events.Add(line);
		Record.Add("Adjust", "trackEvent " + line);
	}
}
