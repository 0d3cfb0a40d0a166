// Stand-in for the Google Play Games plugin's client configuration (built with its Builder; holds nothing here) and its saved-game namespace.
namespace GooglePlayGames.BasicApi
{
	public struct PlayGamesClientConfiguration
	{
		public class Builder
		{
			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration();
			}
		}
	}
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	public interface ISavedGameClient
	{
	}
}
