/*
 * Opens the loading screen and picks the overlay's first real screen once it has loaded. A saved
 * code request reopens code entry. Otherwise a registered account fetches its user, and an
 * unregistered one starts the unregistered flow. On exit the loading screen closes, and the exit
 * promise resolves only when the screen reports it is disabled, so the next state waits for that.
 */
namespace BackOfficeSDK
{
    internal class LoadingScreenState : OverlayState
    {
        private IWindow _loadingScreen;

        public override void OnEnterState(OverlayController overlay)
        {
            base.OnEnterState(overlay);
            _overlay.CurrentWindowManager.LoadWindow("LoadingScreen")
                .Done(window =>
                {
                    _loadingScreen = window;
                    _loadingScreen.Open();

                    MoveNextState();
                });
        }

        public override void OnExitState()
        {
            _loadingScreen.Close();
            _loadingScreen.GetDisablePromise()
                .Done(_exitPromise.Resolve);
        }

        private void MoveNextState()
        {
            // A pending code request wins over the account check, so a player who left mid email
            // login returns to code entry.
            SavedCodeRequest codeRequest = _overlay.elrerioIdService.LocalStorage.GetCodeRequest();
            if (codeRequest != null)
            {
                MoveCodeEnteringState(codeRequest);
            }
            else if (_overlay.elrerioIdService.Account.IsRegistered)
            {
                MoveNextStateRegistered();
            }
            else
            {
                MoveNextStateNotRegistered();
            }
        }

        private void MoveCodeEnteringState(SavedCodeRequest codeRequest)
        {
            AuthLinkToken linkToken = null;
            // The link is rebuilt only if both saved parts exist; with one missing, code entry
            // gets null.
            if (codeRequest.linkType != null && codeRequest.linkToken != null)
            {
                linkToken = new AuthLinkToken()
                {
                    serviceType = codeRequest.linkType,
                    value = codeRequest.linkToken
                };
            }

            _overlay.Transition(new CodeEnteringWindowState(codeRequest.email, codeRequest.requestId, linkToken));
            _overlay.elrerioIdService.analyticsService.OnOverlayOpen();
        }

        private void MoveNextStateRegistered()
        {
            string token = _overlay.elrerioIdService.Account.Token;
            bool needUpToDateProfile = _overlay.elrerioIdService.ShouldForceAccountRequest();
            IServerRequest<UserResponseData> request =
                _overlay.elrerioIdService.Server.GetMyUser(token, needUpToDateProfile);
            // The request controller is created only after the open animation completes, so the
            // loading screen is fully shown first.
            _loadingScreen.GetOpenAnimationPromise().Done(() =>
            {
                IPromise<ServerResponse<UserResponseData>> promise =
                    _overlay.CreateServerRequestController(request, "open").ResultPromise;
                promise.Done(OnMyUserRequestCompleted);
            });
        }

        private void MoveNextStateNotRegistered()
        {
            TransitionToNotRegisteredState();
            _overlay.elrerioIdService.analyticsService.OnOverlayOpen();
        }

        private void OnMyUserRequestCompleted(ServerResponse<UserResponseData> response)
        {
            if (response.IsTokenExpiredError())
            {
                ProcessExpiredTokenCase();
            }
            else if (response.isError)
            {
                // Other errors close the loading screen at once and close the overlay with a
                // network error for the listener.
                ForceQuit();
            }
            else
            {
                // A cached profile only refreshes the token; a fresh one replaces the account
                // through SwitchAccount.
                if (response.data.cached)
                {
                    _overlay.elrerioIdService.UpdateToken(response.data.token);
                }
                else
                {
                    _overlay.SwitchAccount(response.data);
                }
                
                _overlay.Transition(new MainWindowState());
                // Logged on success as in the other branches that reach a screen; the error branch
                // does not log it.
                _overlay.elrerioIdService.analyticsService.OnOverlayOpen();
            }
        }

        private void ForceQuit()
        {
            _loadingScreen.ForceClose();
            _overlay.CloseDueNetworkError();
        }
    }
}
