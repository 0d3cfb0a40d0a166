// Stand-in for Unity's CrashReporting: records its init; no crash is reported anywhere.
namespace UnityEngine.CrashLog
{
	public static class CrashReporting
	{
		public static void Init(string appId, string appVersion, string userId)
		{
			StandIn.Record.Add("CrashReporting", "Init(" + appId + ", " + appVersion + ", " + userId + ")");
		}
	}
}
