// Stand-in for the Google Sign-In plugin (Google): the sign-in status codes (Google's common status code values).
namespace Google
{
    public enum GoogleSignInStatusCode
    {
        SuccessCache = -1,
        Success = 0,
        NetworkError = 7,
        Canceled = 16
    }
}
