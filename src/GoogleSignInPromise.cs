namespace BackOfficeSDK
{
    /// <summary>
    /// Each Send method resolves the promise with the matching social token status.
    /// </summary>
    internal class GoogleSignInPromise : Promise<ISocialTokenResponse>
    {
        public void SendToken(string token)
        {
            var response = SocialTokenResponse.CreateSuccessfulResponse(token);
            Resolve(response);
        }

        public void SendNetworkError()
        {
            var response = SocialTokenResponse.CreateNetworkErrorResponse();
            Resolve(response);
        }

        public void SendCancelled()
        {
            var response = SocialTokenResponse.CreateCanceledResponse();
            Resolve(response);
        }

        public void SendError(int errorCode)
        {
            var response = SocialTokenResponse.CreateSocialSdkErrorResponse(errorCode);
            Resolve(response);
        }

    }
}
