// Stand-in for Unity's Time: game time advanced by StandIn.Player's frames.
using StandIn;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get { return Player.time; } }
		public static float deltaTime { get { return Player.frameCount > 0 ? Player.deltaTime : Player.Step; } }
		public static float realtimeSinceStartup { get { return Player.time; } }
	}
}
