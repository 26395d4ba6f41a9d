/*
 * Adapts Game Center to ILoginServiceController. The credentials from the login request controller
 * are serialized to JSON and carried as the link token string along the same path as other
 * services' tokens. Auth and LinkService deserialize that JSON back into GameCenterCredentials
 * before calling the server. The service counts as available only when Unity's local user is
 * authenticated.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace BackOfficeSDK
{
  internal class GameCenterLoginServiceController : ILoginServiceController
  {
    private readonly OverlayController _overlay;
    private readonly IGameCenterLoginService _gameCenterLoginService;
    
    public GameCenterLoginServiceController(OverlayController overlay, IGameCenterLoginService gameCenterLoginService)
    {
      _overlay = overlay;
      _gameCenterLoginService = gameCenterLoginService;
    }
    
    public string GetServiceType()
    {
      return DorberoIdConstants.SERVICE_TYPE_GAME_CENTER;
    }

    IPromise<ISocialTokenResponse> ILoginServiceController.GetLinkToken()
    {
      // A separate promise is returned because the credentials response has to be converted into
      // an ISocialTokenResponse.
      Promise<ISocialTokenResponse> tokenPromise = new Promise<ISocialTokenResponse>();

      GameCenterLoginRequestController gameCenterLoginRequestController = new GameCenterLoginRequestController(_overlay.CurrentWindowManager, _gameCenterLoginService);
      
      // Maps each status to the matching response. Any status other than success, internal SDK
      // error or network error, including a cancel, becomes a social SDK error carrying
      // response.errorCode.
      gameCenterLoginRequestController.Done(response =>
      {
        if (response.status == SocialTokenResponseStatus.Success)
        {
          tokenPromise.Resolve(SocialTokenResponse.CreateSuccessfulResponse(JsonConvert.SerializeObject(response.credentials)));
        }
        else if (response.status == SocialTokenResponseStatus.InternalSdkError)
        {
          tokenPromise.Resolve(SocialTokenResponse.CreateInternalSdkErrorResponse());
        }
        else if (response.status == SocialTokenResponseStatus.NetworkError)
        {
          tokenPromise.Resolve(SocialTokenResponse.CreateNetworkErrorResponse());
        }
        else
        {
          tokenPromise.Resolve(SocialTokenResponse.CreateSocialSdkErrorResponse(response.errorCode));
        }
      });
      
      return tokenPromise;
    }

    IServerRequest<ServiceAuthResponseData> ILoginServiceController.Auth(string linkToken)
    {
      // linkToken must be the JSON produced in GetLinkToken. The pre-opening account's token is
      // sent along with the credentials.
      GameCenterCredentials credentials = JsonConvert.DeserializeObject<GameCenterCredentials>(linkToken);
      string authToken = _overlay.PreOpenningAccount.Token;
      return _overlay.elrerioIdService.Server.GameCenterAuth(credentials, authToken);
    }

    IServerRequest<UserServiceData> ILoginServiceController.LinkService(string linkToken)
    {
      GameCenterCredentials credentials = JsonConvert.DeserializeObject<GameCenterCredentials>(linkToken);
      return _overlay.elrerioIdService.Server.LinkGameCenter(credentials);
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
      // Reads Unity's Social.localUser, so this reports true only after the platform user has
      // authenticated.
      return Social.localUser.authenticated;
    }
  }
}
