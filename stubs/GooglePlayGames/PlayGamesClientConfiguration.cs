// Stand-in for GooglePlayGames.BasicApi.PlayGamesClientConfiguration (Google Play Games plugin for
// Unity): the client settings the game builds before activating the platform.
namespace GooglePlayGames.BasicApi
{
	public struct PlayGamesClientConfiguration
	{
		internal bool savedGames;

		public class Builder
		{
			bool _savedGames;

			public Builder EnableSavedGames()
			{
				_savedGames = true;
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration { savedGames = _savedGames };
			}
		}
	}
}
