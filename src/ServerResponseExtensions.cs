namespace BackOfficeSDK
{
    /// <summary>
    /// Helpers for reading server error responses.
    /// </summary>
    internal static class ServerResponseExtensions
    {
        private const int TOKEN_EXPIRED_ERROR_CODE = 7;

        public static bool IsTokenExpiredError<T>(this ServerResponse<T> response)
        {
            // A response with no internal client error is never treated as an expired token.
            return response.internalClientError != null
                && response.internalClientError.code == TOKEN_EXPIRED_ERROR_CODE;
        }
    }
}
