/*
 * Gives LinkServicePromise its Facebook requests. The same Facebook token is used either to link
 * it to the current registered account or, for an unregistered account, to sign in with it. The
 * account's current token goes along as the previous token.
 */
namespace BackOfficeSDK
{
    internal class LinkFacebookPromise : LinkServicePromise
    {
        private readonly string _facebookToken;

        public LinkFacebookPromise(DorberoIdService dorberoIdService, string facebookToken)
            : base(dorberoIdService)
        {
            _facebookToken = facebookToken;
        }

        protected override IServerRequest<UserServiceData> GetLinkRequest()
        {
            return _dorberoIdService.Server.LinkFacebook(_facebookToken);
        }

        protected override IServerRequest<ServiceAuthResponseData> GetAuthRequest()
        {
            string previousToken = _dorberoIdService.Account.Token;
            return _dorberoIdService.Server.FacebookAuth(_facebookToken, previousToken);
        }

        /// <summary>
        /// Labels this flow's analytics error events.
        /// </summary>
        protected override string GetServiceType()
        {
            return "facebook";
        }
    }
}
