// Stand-in for the Google Play Games plugin (GooglePlayGames): the client configuration and its builder.
namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// The stand-in's sign-in always hands a server auth code, so the options change nothing.
    /// </summary>
    public struct PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder RequestEmail()
            {
                return this;
            }

            public Builder RequestServerAuthCode(bool forceRefresh)
            {
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}
