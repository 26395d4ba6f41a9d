// Stand-in for the Google Play Games plugin (GooglePlayGames): the sign-in status enum.
namespace GooglePlayGames.BasicApi
{
    public enum SignInStatus
    {
        Success,
        UiSignInRequired,
        DeveloperError,
        NetworkError,
        InternalError,
        Canceled,
        AlreadyInProgress,
        Failed,
        NotAuthenticated
    }
}
