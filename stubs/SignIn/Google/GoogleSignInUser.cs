// Stand-in for the Google Sign-In plugin (Google): the signed-in user.
namespace Google
{
    public class GoogleSignInUser
    {
        public string AuthCode { get; internal set; }
        public string DisplayName { get; internal set; }
    }
}
