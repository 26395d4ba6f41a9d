// Stand-in for the Google Sign-In plugin (Google): the sign-in configuration.
namespace Google
{
    public class GoogleSignInConfiguration
    {
        public string WebClientId;
        public bool RequestAuthCode;
        public string[] AdditionalScopes;
    }
}
