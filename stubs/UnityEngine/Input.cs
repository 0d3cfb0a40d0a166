// Stand-in for Unity's Input and KeyCode: the back key pressed by StandIn.Player.PressKey; no touches or mouse.
using StandIn;

namespace UnityEngine
{
	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32 }

	public static class Input
	{
		public static bool GetKeyUp(KeyCode key) { return Player.keysNow.Contains(key); }
	}
}
