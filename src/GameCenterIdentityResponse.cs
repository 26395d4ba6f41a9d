/*
 * Outcome of one Game Center identity request: either a signature, or an error with a code and a
 * network flag.
 */
namespace BackOfficeSDK
{
    internal class GameCenterIdentityResponse
    {
        public readonly GameCenterSignature signature;
        public readonly bool isNetworkError;
        public readonly long errorCode;
        public readonly string error;

        /// <summary>
        /// Success leaves isNetworkError false, errorCode 0 and error null; the identity request
        /// always passes a newly built signature here, so a non-null signature marks success.
        /// </summary>
        private GameCenterIdentityResponse(GameCenterSignature signature)
        {
            this.signature = signature;
        }

        private GameCenterIdentityResponse(string error, long errorCode, bool isNetworkError)
        {
            this.error = error;
            this.errorCode = errorCode;
            this.isNetworkError = isNetworkError;
        }

        /// <summary>
        /// Both error factories leave signature null.
        /// </summary>
        public static GameCenterIdentityResponse CreateNetworkErrorResponse(string error, long errorCode)
        {
            return new GameCenterIdentityResponse(error, errorCode, true);
        }

        public static GameCenterIdentityResponse CreateErrorResponse(string error, long errorCode)
        {
            return new GameCenterIdentityResponse(error, errorCode, false);
        }

        public static GameCenterIdentityResponse CreateSuccessfulResponse(GameCenterSignature signature)
        {
            return new GameCenterIdentityResponse(signature);
        }
    }
}
