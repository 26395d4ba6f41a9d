/*
 * Immutable outcome of linking an external login service to the user's account: either success
 * carrying the Account, or an error kind. Instances come only from the internal factory methods.
 * The generic overload turns a failed server response into an error kind the caller can branch on.
 */
namespace BackOfficeSDK
{
    /// <summary>
    /// Содержит информацию о результате добавления сервиса.
    /// </summary>
    public class LinkServiceResult
    {
        /// <summary>
        /// Тип результата.
        /// </summary>
        public readonly LinkServiceResultType type;

        /// <summary>
        /// Аккаунт пользователя.
        /// </summary>
        public readonly Account account;

        /// <summary>
        /// Only success results carry an account; error results leave it null, so read account only
        /// after IsSuccessful() returns true.
        /// </summary>
        private LinkServiceResult(Account account)
        {
            type = LinkServiceResultType.Success;
            this.account = account;
        }

        private LinkServiceResult(LinkServiceResultType errorType)
        {
            type = errorType;
        }

        internal static LinkServiceResult CreateSuccessfulResult(Account account)
        {
            return new LinkServiceResult(account);
        }

        internal static LinkServiceResult CreateErrorResult(LinkServiceResultType errorType)
        {
            return new LinkServiceResult(errorType);
        }

        /// <summary>
        /// Maps a failed response to an error kind. A client error maps by its code, and unknown
        /// codes fall back to InternalServerError. A response without a client error counts as a
        /// network error. This overload never returns Success, so pass only failed responses.
        /// </summary>
        internal static LinkServiceResult CreateErrorResult<T>(ServerResponse<T> response)
        {
            LinkServiceResultType errorType;
            if (response.internalClientError != null)
            {
                // For example, a code equal to ERROR_GOOGLE_TOKEN_IS_NOT_VALID becomes
                // GooglePlayTokenIsNotValid.
                switch (response.internalClientError.code)
                {
                    case DorberoIdConstants.ERROR_INVALID_OR_EXPIRED_TOKEN:
                        errorType = LinkServiceResultType.DorberoIdTokenExpired;
                        break;
                    case DorberoIdConstants.ERROR_SERVICE_ACCOUNT_ALREADY_LINKED_TO_ANOTHER_USER:
                        errorType = LinkServiceResultType.ServiceAlreadyLinkedToAnotherUser;
                        break;
                    case DorberoIdConstants.ERROR_FACEBOOK_TOKEN_IS_NOT_VALID:
                        errorType = LinkServiceResultType.FacebookTokenIsNotValid;
                        break;
                    case DorberoIdConstants.ERROR_GOOGLE_TOKEN_IS_NOT_VALID:
                        errorType = LinkServiceResultType.GooglePlayTokenIsNotValid;
                        break;
                    default:
                        errorType = LinkServiceResultType.InternalServerError;
                        break;
                }
            }
            else
            {
                errorType = LinkServiceResultType.NetworkError;
            }
            return new LinkServiceResult(errorType);
        }

        /// <summary>
        /// Метод возвращает признак того, что сервис успешно был добавлен.
        /// </summary>
        /// <returns>true, если сервис успешно был добавлен, иначе - false</returns>
        public bool IsSuccessful()
        {
            return type == LinkServiceResultType.Success;
        }
    }
}
