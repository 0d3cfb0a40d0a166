// The scene files' part: one builder per scene, registered with the player stand-in (host/Scenes/<Scene>.cs).
using StandIn;

namespace Host
{
	public static partial class Scenes
	{
		public static void Register()
		{
			Player.RegisterScene("Home", Home);
			Player.RegisterScene("Map", Map);
			Player.RegisterScene("Game", Game);
			Player.RegisterScene("MapEvent", MapEvent);
			Player.RegisterScene("FacebookGifts", Empty);
			Player.RegisterScene("LevelEditor", Empty);
		}

		static void Empty()
		{
		}
	}
}
