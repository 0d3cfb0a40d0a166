// The scene files' part: one builder per scene, registered with the player stand-in (host/Scenes/<Scene>.cs).
using StandIn;

namespace Host
{
	public static partial class Scenes
	{
		// The command line: the scene to start, then its own arguments.
		public static string[] Arguments = new string[0];

		public static void Register()
		{
			Player.RegisterScene("Home", Home);
			Player.RegisterScene("Map", Map);
			Player.RegisterScene("Game", Game);
			Player.RegisterScene("MapEvent", MapEvent);
			Player.RegisterScene("FacebookGifts", FacebookGifts);
			Player.RegisterScene("LevelEditor", LevelEditor);
			Player.RegisterScene("DictionaryParser", DictionaryParserScene);
		}
	}
}
