/*
 * Shared flow for linking an external service, resolved once per Send with a LinkServiceResult.
 * Without an initialized service it resolves with an init-required error and reports it. A
 * registered account sends the subclass's link request and adds the returned service to the
 * account. An unregistered account sends the sign-in request instead, and a success without a
 * token counts as "service not linked to any account". Only the link path tracks server responses
 * in analytics.
 */
namespace BackOfficeSDK
{
    internal abstract class LinkServicePromise : Promise<LinkServiceResult>
    {
        /// <summary>
        /// Action name attached to every analytics error event from this flow.
        /// </summary>
        private const string EVENT_LINK = "customLink";

        protected readonly DorberoIdService _dorberoIdService;

        /// <summary>
        /// Subclasses supply the two service-specific requests and a type string; each is called
        /// only on the path Send picks.
        /// </summary>
        protected abstract IServerRequest<UserServiceData> GetLinkRequest();
        protected abstract IServerRequest<ServiceAuthResponseData> GetAuthRequest();
        protected abstract string GetServiceType();

        public LinkServicePromise(DorberoIdService dorberoIdService)
        {
            _dorberoIdService = dorberoIdService;
        }

        /// <summary>
        /// Must be called once after construction to start the flow; the promise does not resolve
        /// until then.
        /// </summary>
        public void Send()
        {
            if (_dorberoIdService.IsInitialized)
            {
                if (_dorberoIdService.Account.IsRegistered)
                {
                    // Если учетная запись уже зарегистрирована, то отправим запрос на привязку сервиса к аккаунту
                    IServerRequest<UserServiceData> linkRequest = GetLinkRequest();
                    linkRequest.Send().Done(OnLinkServiceRequestDone);
                }
                else
                {
                    // Если учетная запись не зарегистрирована, то выполним запрос на авторизацию через сервис
                    IServerRequest<ServiceAuthResponseData> authRequest = GetAuthRequest();
                    authRequest.Send().Done(OnServiceAuthRequestDone);
                }
            }
            else
            {
                // The caller's result is resolved before the analytics error is reported.
                Resolve(LinkServiceResult.CreateErrorResult(LinkServiceResultType.DorberoIdInitRequired));

                _dorberoIdService.analyticsService.OnError(ErrorEvent.CreateErrorEvent(EVENT_LINK, ErrorEventType.InitRequired, GetServiceType()));
            }
        }

        private void OnLinkServiceRequestDone(ServerResponse<UserServiceData> response)
        {
            // Tracked before resolving, so a failed link is recorded whatever the result handler
            // does.
            response.Track(_dorberoIdService.analyticsService, EVENT_LINK, GetServiceType());

            if (response.isError)
            {
                Resolve(LinkServiceResult.CreateErrorResult(response));
            }
            else
            {
                // The account is updated before resolving, so the successful result's Account
                // already lists the new service.
                _dorberoIdService.AddServiceToAccount(response.data);
                Resolve(LinkServiceResult.CreateSuccessfulResult(_dorberoIdService.Account));
            }
        }

        /// <summary>
        /// Responses from this sign-in path are not passed to Track, so their failures produce no
        /// analytics event.
        /// </summary>
        private void OnServiceAuthRequestDone(ServerResponse<ServiceAuthResponseData> response)
        {
            if (response.isError)
            {
                Resolve(LinkServiceResult.CreateErrorResult(response));
            }
            else if (response.data.token == null)
            {
                // A successful sign-in that returns no token means the service belongs to no
                // account; it is reported as an error, not as success.
                Resolve(LinkServiceResult.CreateErrorResult(LinkServiceResultType.ServiceNotLinkedToAnyAccount));
            }
            else
            {
                // A token in the response means the service already has an account, and the local
                // account is replaced with that one.
                _dorberoIdService.UpdateRegisteredAccount(response.data);
                Resolve(LinkServiceResult.CreateSuccessfulResult(_dorberoIdService.Account));
            }
        }
    }
}
