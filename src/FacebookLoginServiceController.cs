/*
 * Adapts Facebook to ILoginServiceController. The link token comes from a token request controller
 * built by the overlay, and server calls go through the overlay's server object with the facebook
 * service type. SignOut tells the overlay that Facebook is unlinked.
 */
namespace BackOfficeSDK
{
  internal class FacebookLoginServiceController : ILoginServiceController
  {
    private readonly OverlayController _overlay;
    
    public FacebookLoginServiceController(OverlayController overlay)
    {
      _overlay = overlay;
    }
    
    public string GetServiceType()
    {
      return DorberoIdConstants.SERVICE_TYPE_FACEBOOK;
    }

    IPromise<ISocialTokenResponse> ILoginServiceController.GetLinkToken()
    {
      return _overlay.CreateFacebookTokenRequestController();
    }

    IServerRequest<ServiceAuthResponseData> ILoginServiceController.Auth(string linkToken)
    {
      // The pre-opening account must be set, since its token is sent along with the link token.
      string authToken = _overlay.PreOpenningAccount.Token;
      return _overlay.elrerioIdService.Server.FacebookAuth(linkToken, authToken);
    }

    IServerRequest<UserServiceData> ILoginServiceController.LinkService(string linkToken)
    {
      return _overlay.elrerioIdService.Server.LinkFacebook(linkToken);
    }

    IServerRequest<object> ILoginServiceController.UnlinkService(string id)
    {
      return _overlay.elrerioIdService.Server.UnlinkService(id, GetServiceType());
    }

    void ILoginServiceController.SignOut()
    {
      _overlay.OnFacebookUnlinked();
    }
    
    bool ILoginServiceController.IsAvailable()
    {
      return true;
    }
  }
}
