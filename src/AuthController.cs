/*
 * Drives the flow of signing in through an external service from the auth view. Enable fills the
 * service buttons and subscribes to their click event, and Disable unsubscribes. A click gets a
 * link token from the matching login service controller and sends it to the server through a
 * request controller made by the overlay. The listener then gets either a signed-in account or a
 * link token for a service that is not linked yet. IsBusy stays set for the whole flow, and
 * analytics events are sent at each step.
 */
namespace BackOfficeSDK
{
  internal class AuthController
  {
    public bool IsBusy { get; private set; }

    private readonly OverlayController _overlay;
    private readonly IAuthView _view;
    private readonly IAuthControllerListener _listener;

    public AuthController(OverlayController overlay, IAuthView view, IAuthControllerListener listener)
    {
      _overlay = overlay;
      _view = view;
      _listener = listener;
    }

    public void Enable()
    {
      _view.UpdateServiceButtonVisibility(_overlay.GetSupportedLoginServices());
      _view.ConnectViaServiceButtonClickEvent += OnConnectViaServiceButtonClick;
    }

    public void Disable()
    {
      _view.ConnectViaServiceButtonClickEvent -= OnConnectViaServiceButtonClick;
    }

    public void UpdateVisibility(bool value)
    {
      _view.UpdateVisibility(value);
    }

    private void OnConnectViaServiceButtonClick(string serviceType)
    {
      // Clicks are dropped while a flow is running, because IsBusy is cleared only in
      // OnFinishServiceAuthRequest.
      if (IsBusy) return;
      
      _overlay.elrerioIdService.analyticsService.OnConnectWindowAction(serviceType);
      OnStartServiceAuthRequest(serviceType);
      ILoginServiceController loginServiceController = _overlay.GetLoginServiceControllerByType(serviceType);
      loginServiceController.GetLinkToken().Done(resp => OnServiceTokenReceieved(serviceType, resp));
    }
    
    private void OnServiceTokenReceieved(string serviceType, ISocialTokenResponse socialTokenResesponse)
    {
      if (socialTokenResesponse.GetStatus() == SocialTokenResponseStatus.Success)
      {
        ILoginServiceController loginServiceController = _overlay.GetLoginServiceControllerByType(serviceType);
        IServerRequest<ServiceAuthResponseData> serverRequest = loginServiceController.Auth(socialTokenResesponse.GetToken());
				ServerRequestController<ServiceAuthResponseData> requestController = _overlay.CreateServerRequestController(serverRequest, "auth", serviceType);

				// On a failed server request the service controller's SignOut is called. For
				// Facebook and Google Play this also tells the overlay that the service is
				// unlinked.
				requestController.ErrorPromise.Done(resp =>
				{
					loginServiceController.SignOut();
				});

        requestController.ResultPromise.Done(resp => OnAuthRequestCompleted(serviceType, resp));
      }
      else
      {
        // A token that was not obtained (canceled, network or SDK error) ends the flow here and is
        // reported as a failed sign-in.
        OnFinishServiceAuthRequest(serviceType);
        _overlay.elrerioIdService.analyticsService.OnSignInCompleted(serviceType, false);
      }
      
      socialTokenResesponse.Track(_overlay.elrerioIdService.analyticsService, "auth", serviceType);
    }

    private void OnAuthRequestCompleted(string serviceType, ServerResponse<ServiceAuthResponseData> response)
    {
      OnFinishServiceAuthRequest(serviceType);
      _overlay.elrerioIdService.analyticsService.OnSignInCompleted(serviceType, !response.isError);

      if (!response.isError)
      {
        // A server token means the account is signed in. If only a link token comes back, the
        // service account is not linked yet, and the listener gets that token paired with its
        // service type. With neither, nothing beyond the end of loading is reported.
        if (response.data.token != null)
        {
          _listener.AuthSuccess(response.data);
        }
        else if (response.data.linkToken != null)
        {
          AuthLinkToken authLinkToken = new AuthLinkToken
          {
            serviceType = serviceType,
            value = response.data.linkToken
          };
          
          _listener.ServiceNotLinked(authLinkToken);
        }
      }
    }
    
    private void OnStartServiceAuthRequest(string serviceType)
    {
      IsBusy = true;
      _view.StartServiceAuthLoading(serviceType);
      _listener.StartAuthLoading();
    }

    private void OnFinishServiceAuthRequest(string serviceType)
    {
      IsBusy = false;
      _view.FinishServiceAuthLoading(serviceType);
      _listener.FinishAuthLoading();
    }
  }
}
