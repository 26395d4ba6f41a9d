namespace BackOfficeSDK
{
    internal class GameCenterCredentialsResponse
    {
        /// <summary>
        /// Success is set only by the credentials constructor; every other status comes from the
        /// caller of the error factory.
        /// </summary>
        public readonly SocialTokenResponseStatus status;
        public readonly GameCenterCredentials credentials;
        public readonly long errorCode;
        public readonly string error;

        /// <summary>
        /// A success leaves errorCode at 0 and error null.
        /// </summary>
        private GameCenterCredentialsResponse(GameCenterCredentials credentials)
        {
            this.credentials = credentials;
            this.status = SocialTokenResponseStatus.Success;
        }

        /// <summary>
        /// An error response leaves credentials null, so callers check status or error before
        /// reading them.
        /// </summary>
        private GameCenterCredentialsResponse(SocialTokenResponseStatus status, long errorCode, string error)
        {
            this.status = status;
            this.error = error;
            this.errorCode = errorCode;
        }

        public static GameCenterCredentialsResponse CreateErrorResponse(
            SocialTokenResponseStatus status, long errorCode, string error)
        {
            return new GameCenterCredentialsResponse(status, errorCode, error);
        }

        public static GameCenterCredentialsResponse CreateSuccessfulResponse(GameCenterCredentials credentials)
        {
            return new GameCenterCredentialsResponse(credentials);
        }
    }
}
