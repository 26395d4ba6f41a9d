// Stand-in for the Google Sign-In plugin (Google): the sign-in status codes (Google's common status code values).
namespace Google
{
    public enum GoogleSignInStatusCode
    {
        SuccessCache = -1,
        Success = 0,
        ServiceMissing = 1,
        NetworkError = 7,
        InternalError = 8,
        Error = 13,
        Canceled = 16
    }
}
