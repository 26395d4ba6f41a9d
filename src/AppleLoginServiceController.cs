/*
 * Adapts the Apple sign-in service to the ILoginServiceController contract used by the overlay.
 * The link token comes straight from the sign-in service, and auth, link and unlink are forwarded
 * to the server object reached through the overlay, tagged with the appleid service type. SignOut
 * does nothing.
 */
namespace BackOfficeSDK
{
  internal class AppleLoginServiceController : ILoginServiceController
  {
    private readonly OverlayController _overlay;
    private readonly IAppleSignInService _appleSignInService;
    
    public AppleLoginServiceController(OverlayController overlay, IAppleSignInService appleSignInService)
    {
      _overlay = overlay;
      _appleSignInService = appleSignInService;
    }
    
    public string GetServiceType()
    {
      return DorberoIdConstants.SERVICE_TYPE_APPLE_ID;
    }

    IPromise<ISocialTokenResponse> ILoginServiceController.GetLinkToken()
    {
      return _appleSignInService.Login();
    }

    IServerRequest<ServiceAuthResponseData> ILoginServiceController.Auth(string linkToken)
    {
      // The token of the overlay's pre-opening account goes with the link token, so
      // PreOpenningAccount must be set before Auth is called.
      string authToken = _overlay.PreOpenningAccount.Token;
      return _overlay.elrerioIdService.Server.AppleAuth(linkToken, authToken);
    }

    IServerRequest<UserServiceData> ILoginServiceController.LinkService(string linkToken)
    {
      return _overlay.elrerioIdService.Server.LinkApple(linkToken);
    }

    IServerRequest<object> ILoginServiceController.UnlinkService(string id)
    {
      return _overlay.elrerioIdService.Server.UnlinkService(id, GetServiceType());
    }

    void ILoginServiceController.SignOut()
    {
    }

    bool ILoginServiceController.IsAvailable()
    {
      return true;
    }
  }
}
