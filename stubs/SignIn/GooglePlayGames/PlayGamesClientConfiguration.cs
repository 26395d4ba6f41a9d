// Stand-in for the Google Play Games plugin (GooglePlayGames): the client configuration and its builder.
namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        private PlayGamesClientConfiguration(bool requireEmail, bool requireServerAuthCode, bool forceRefresh)
        {
            IsRequestingEmail = requireEmail;
            IsRequestingAuthCode = requireServerAuthCode;
            IsForcingRefresh = forceRefresh;
        }

        internal bool IsRequestingEmail { get; }
        internal bool IsRequestingAuthCode { get; }
        internal bool IsForcingRefresh { get; }

        public class Builder
        {
            private bool _requireEmail;
            private bool _requireServerAuthCode;
            private bool _forceRefresh;

            public Builder RequestEmail()
            {
                _requireEmail = true;
                return this;
            }

            public Builder RequestServerAuthCode(bool forceRefresh)
            {
                _requireServerAuthCode = true;
                _forceRefresh = forceRefresh;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration(_requireEmail, _requireServerAuthCode, _forceRefresh);
            }
        }
    }
}
