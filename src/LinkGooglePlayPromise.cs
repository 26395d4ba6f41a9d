/*
 * Gives LinkServicePromise its Google Play requests. The one auth code serves both the link call
 * for a registered account and the sign-in call for an unregistered one. For sign-in the account's
 * current token goes along as the previous token.
 */
namespace BackOfficeSDK
{
    internal class LinkGooglePlayPromise : LinkServicePromise
    {
        private readonly string _authCode;

        public LinkGooglePlayPromise(DorberoIdService dorberoIdService, string authCode)
            : base(dorberoIdService)
        {
            _authCode = authCode;
        }

        protected override IServerRequest<UserServiceData> GetLinkRequest()
        {
            return _dorberoIdService.Server.LinkGooglePlay(_authCode);
        }

        protected override IServerRequest<ServiceAuthResponseData> GetAuthRequest()
        {
            string previousToken = _dorberoIdService.Account.Token;
            return _dorberoIdService.Server.GooglePlayAuth(_authCode, previousToken);
        }

        protected override string GetServiceType()
        {
            return "googleplay";
        }
    }
}
