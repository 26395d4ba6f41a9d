/*
 * Google sign-in promise; each of its four methods maps one outcome to a social token response.
 */
namespace BackOfficeSDK
{
    internal class GoogleSignInPromise : Promise<ISocialTokenResponse>
    {
        public void SendToken(string token)
        {
            Resolve(SocialTokenResponse.CreateSuccessfulResponse(token));
        }

        public void SendNetworkError()
        {
            Resolve(SocialTokenResponse.CreateNetworkErrorResponse());
        }

        public void SendCancelled()
        {
            Resolve(SocialTokenResponse.CreateCanceledResponse());
        }

        public void SendError(int errorCode)
        {
            // The error code is stored as the social SDK error code.
            Resolve(SocialTokenResponse.CreateSocialSdkErrorResponse(errorCode));
        }

    }
}
