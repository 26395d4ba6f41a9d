/*
 * Adapts Google sign-in to ILoginServiceController. The link token comes from a
 * GoogleSignInRequestController, which handles retry and cancel. Server auth, link and unlink go
 * through the overlay's server object with the google service type. SignOut does nothing, and the
 * service is always reported as available.
 */
namespace BackOfficeSDK
{
  internal class GoogleLoginServiceController : ILoginServiceController
  {
    private readonly OverlayController _overlay;
    private readonly IGoogleSignInService _googleSignInService;
    
    public GoogleLoginServiceController(OverlayController overlay, IGoogleSignInService googleSignInService)
    {
      _overlay = overlay;
      _googleSignInService = googleSignInService;
    }
    
    public string GetServiceType()
    {
      return DorberoIdConstants.SERVICE_TYPE_GOOGLE;
    }

    IPromise<ISocialTokenResponse> ILoginServiceController.GetLinkToken()
    {
      // Each call starts a new sign-in right away, because the controller sends its request in its
      // constructor.
      return new GoogleSignInRequestController(_overlay.CurrentWindowManager, _googleSignInService);
    }

    IServerRequest<ServiceAuthResponseData> ILoginServiceController.Auth(string linkToken)
    {
      // The pre-opening account must be set, since its token is sent along with the link token.
      string authToken = _overlay.PreOpenningAccount.Token;
      return _overlay.elrerioIdService.Server.GoogleAuth(linkToken, authToken);
    }

    IServerRequest<UserServiceData> ILoginServiceController.LinkService(string linkToken)
    {
      return _overlay.elrerioIdService.Server.LinkGoogle(linkToken);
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
