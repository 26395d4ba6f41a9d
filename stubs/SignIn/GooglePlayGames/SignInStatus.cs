// Stand-in for the Google Play Games plugin (GooglePlayGames): the sign-in status enum.
namespace GooglePlayGames.BasicApi
{
    public enum SignInStatus
    {
        Success,
        NetworkError,
        Canceled
    }
}
