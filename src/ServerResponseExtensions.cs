/*
 * Helpers that read server and social-login responses. One helper checks for the token-expired
 * error code. The others turn failures into analytics error events tagged with an action and a
 * service type. Successful responses and unlisted social statuses report nothing.
 */
namespace BackOfficeSDK
{
    internal static class ServerResponseExtensions
    {
        /// <summary>
        /// Server error code that marks an expired token.
        /// </summary>
        private const int TOKEN_EXPIRED_ERROR_CODE = 7;

        public static bool IsTokenExpiredError<T>(this ServerResponse<T> response)
        {
            // The client error is checked for null first, so a failure without a server error
            // object, such as a network failure, is never taken as expiry.
            return response.internalClientError != null
                && response.internalClientError.code == TOKEN_EXPIRED_ERROR_CODE;
        }

        /// <summary>
        /// A failed response becomes an error event: a server error with its code, else a network
        /// error. A success tracks nothing.
        /// </summary>
        public static void Track<T>(this ServerResponse<T> response, IDorberoIdAnalytics analytics, string action,
            string serviceType)
        {
            // Checked before isError, so any response carrying a server error object is reported
            // as a server error with its code, never as a network error.
            if (response.internalClientError != null)
            {
                analytics.OnError(ErrorEvent.CreateErrorEvent(action, ErrorEventType.ServerError, serviceType,
                    response.internalClientError.code));
            }
            else if (response.isError)
            {
                analytics.OnError(ErrorEvent.CreateErrorEvent(action, ErrorEventType.NetworkError, serviceType));
            }
        }

        public static void Track(this ISocialTokenResponse response, IDorberoIdAnalytics analytics, string action,
            string serviceType)
        {
            // Maps each failure status to the matching event type; any other status, including
            // success, falls through and records nothing.
            switch (response.GetStatus())
            {
                case SocialTokenResponseStatus.Canceled:
                    analytics.OnError(ErrorEvent.CreateErrorEvent(action, ErrorEventType.Canceled, serviceType));
                    break;
                case SocialTokenResponseStatus.SocialSdkError:
                    // The server error code is given as 0 because this failure comes from the
                    // social SDK; its own code goes in the extra argument.
                    analytics.OnError(ErrorEvent.CreateErrorEvent(action, ErrorEventType.SocialSdkError, serviceType,
                        0, response.GetErrorCode()));
                    break;
                case SocialTokenResponseStatus.NetworkError:
                    analytics.OnError(ErrorEvent.CreateErrorEvent(action, ErrorEventType.NetworkError, serviceType));
                    break;
                case SocialTokenResponseStatus.InternalSdkError:
                    analytics.OnError(ErrorEvent.CreateErrorEvent(action, ErrorEventType.InternalSdkError, serviceType));
                    break;
            }
        }
    }
}
