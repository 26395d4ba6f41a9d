/*
 * Adapts Google Play Games to ILoginServiceController. GetLinkToken starts a
 * GooglePlayLoginRequestController, and server calls go through the overlay with the googleplay
 * service type. SignOut both signs out of the Google Play service and tells the overlay the
 * service was unlinked.
 */
namespace BackOfficeSDK
{
  internal class GooglePlayLoginServiceController : ILoginServiceController
  {
    private readonly OverlayController _overlay;
    private readonly IGooglePlayLoginService _googlePlayLoginService;
    
    public GooglePlayLoginServiceController(OverlayController overlay, IGooglePlayLoginService googlePlayLoginService)
    {
      _overlay = overlay;
      _googlePlayLoginService = googlePlayLoginService;
    }
    
    public string GetServiceType()
    {
      return DorberoIdConstants.SERVICE_TYPE_GOOGLE_PLAY;
    }

    IPromise<ISocialTokenResponse> ILoginServiceController.GetLinkToken()
    {
      return new GooglePlayLoginRequestController(_overlay.CurrentWindowManager, _googlePlayLoginService);
    }

    IServerRequest<ServiceAuthResponseData> ILoginServiceController.Auth(string linkToken)
    {
      // The pre-opening account must be set, since its token is sent along with the link token.
      string authToken = _overlay.PreOpenningAccount.Token;
      return _overlay.elrerioIdService.Server.GooglePlayAuth(linkToken, authToken);
    }

    IServerRequest<UserServiceData> ILoginServiceController.LinkService(string linkToken)
    {
      return _overlay.elrerioIdService.Server.LinkGooglePlay(linkToken);
    }

    IServerRequest<object> ILoginServiceController.UnlinkService(string id)
    {
      return _overlay.elrerioIdService.Server.UnlinkService(id, GetServiceType());
    }

    /// <summary>
    /// AuthController calls this when the server rejects a Google Play auth request, so the local
    /// session and the overlay state are both cleared.
    /// </summary>
    void ILoginServiceController.SignOut()
    {
      _googlePlayLoginService.SignOut();
      _overlay.OnGooglePlayGamesUnlinked();
    }

    bool ILoginServiceController.IsAvailable()
    {
      return true;
    }
  }
}
