// Stand-in for the sign-in services' accounts (the stand-in's own settings): which account each sign-in SDK stand-in signs in.
namespace SignInStandIns
{
    /// <summary>
    /// The host sets the account each sign-in stand-in signs in; null means the player cancels.
    /// The account is read when a sign-in starts. Game Center uses the engine's Social local user
    /// (UnityEngine.UnityHost.SocialUserId) instead.
    /// </summary>
    public static class SignInHost
    {
        /// <summary>Account signed in by Sign in with Apple (AppleAuth); null = cancelled.</summary>
        public static string AppleAccount { get; set; }

        /// <summary>Account signed in by Google Sign-In (Google); null = cancelled.</summary>
        public static string GoogleAccount { get; set; }

        /// <summary>Account signed in by Google Play Games (GooglePlayGames); null = cancelled.</summary>
        public static string GooglePlayAccount { get; set; }
    }
}
