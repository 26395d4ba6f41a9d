/*
 * Runs the email login screen, optionally prefilled with an email and carrying a link token from a
 * social login with no linked account. A submitted email is lowercased and sent to start auth with
 * the pre-opening account's token and that link token. The returned request id is saved as a code
 * request, and the state moves to code entry. In the non-split layout the window also hosts social
 * buttons through an AuthController, whose callbacks return via IAuthControllerListener. Back
 * signs out of a pending social service, then returns to the choice screen or account selection.
 */
using System;

namespace BackOfficeSDK
{
    internal class LoginWithEmailWindowState : BaseWindowState, IAuthControllerListener
    {
        private readonly string _initialEmail;
        /// <summary>
        /// Not readonly: ServiceNotLinked replaces it when a social login here finds no linked
        /// account.
        /// </summary>
        private AuthLinkToken _linkToken;

        private ILoginWithEmailWindow _window;
        private AuthController _authController;

        public LoginWithEmailWindowState(string email, AuthLinkToken linkToken)
        {
            _initialEmail = email;
            _linkToken = linkToken;
        }

        public override void OnEnterState(OverlayController overlay)
        {
            base.OnEnterState(overlay);
            _overlay.CurrentWindowManager.LoadWindow<ILoginWithEmailWindow>("LoginWithEmail")
                .Done(window =>
                {
                    _window = window;
                    _window.Open();

                    _window.CancelButtonClickEvent += OnBackButtonClick;
                    _window.SubmitEmailButtonClickEvent += OnSubmitEmailButtonClick;

                    // A null or empty initial email leaves the field untouched.
                    if (!string.IsNullOrEmpty(_initialEmail))
                    {
                        _window.UpdateEmail(_initialEmail);
                    }

                    _window.UpdateLinkTokenErrorStatus(_linkToken);
                    // The window hides or shows its own back control by the same rule as the
                    // header's.
                    _window.UpdateBackButtonVisibility(IsBackButtonVisible());

                    _authController = new AuthController(overlay, _window.AuthView, this);
                    _authController.Enable();
                    // In the split layout the social buttons belong to EmailOrFacebookWindowState,
                    // so they are hidden here.
                    _authController.UpdateVisibility(!_overlay.ShouldLoginScreenBeSplitted());
                });

            HideEmail();
        }


        public override void OnExitState()
        {
            _authController.Disable();
            _window.CancelButtonClickEvent -= OnBackButtonClick;
            _window.SubmitEmailButtonClickEvent -= OnSubmitEmailButtonClick;

            _window.Close();

            base.OnExitState();
            _exitPromise.Resolve();
        }

        protected override AnalyticsWindowType GetAnalyticsWindowType()
        {
            return AnalyticsWindowType.LoginWindow;
        }

        protected override bool IsBackButtonVisible()
        {
            // Split layout always has the choice screen to return to; otherwise back needs account
            // selection to have something.
            if (_overlay.ShouldLoginScreenBeSplitted())
            {
                return true;
            }

            return _overlay.IsAccountSelectionScreenAvailable();
        }

        protected override void OnBackButtonClick()
        {
            if (IsBusy)
            {
                return;
            }

            // A pending link came from a social sign-in, so that service is signed out before
            // leaving.
            if (_linkToken != null)
            {
                ILoginServiceController controller =
                    _overlay.GetLoginServiceControllerByType(_linkToken.serviceType);
                controller.SignOut();
            }

            if (_overlay.ShouldLoginScreenBeSplitted())
            {
                _overlay.Transition(new EmailOrFacebookWindowState());
            }
            else
            {
                _overlay.Transition(new AccountSelectionWindowState());
            }
        }

        private void OnSubmitEmailButtonClick(string email)
        {
            IsBusy = true;
            _window.StartEmailSubmitLoading();

            email = email.ToLower();
            
            // Uses the account captured when the overlay opened, not one switched to since.
            string token = _overlay.PreOpenningAccount.Token;
            IServerRequest<AuthResponseData> request = _overlay.elrerioIdService.Server.Auth(email,
                _linkToken != null ? _linkToken.value : null, token);
            IPromise<ServerResponse<AuthResponseData>> promise =
                _overlay.CreateServerRequestController(request, "auth", "email").ResultPromise;

            promise.Done(resp => OnSubmitEmailCompleted(email, resp));

            _overlay.elrerioIdService.analyticsService.OnConnectWindowAction("submitEmail");
        }

        private void OnSubmitEmailCompleted(string email, ServerResponse<AuthResponseData> response)
        {
            IsBusy = false;
            _window.FinishEmailSubmitLoading();

            // On error the player simply stays on this screen.
            if (!response.isError)
            {
                SavedCodeRequest codeRequest = new SavedCodeRequest()
                {
                    email = email,
                    requestId = response.data.requestId,
                };

                if (_linkToken != null)
                {
                    codeRequest.linkType = _linkToken.serviceType;
                    codeRequest.linkToken = _linkToken.value;
                }

                // Saved before the transition so LoadingScreenState can reopen code entry with the
                // same email, request id and link after the overlay is reopened.
                _overlay.elrerioIdService.LocalStorage.SaveCodeRequest(codeRequest);

                _overlay.Transition(new CodeEnteringWindowState(email, response.data.requestId, _linkToken));
            }
        }

        void IAuthControllerListener.StartAuthLoading()
        {
            IsBusy = true;
            _window.EnableButtons(false);
        }

        void IAuthControllerListener.FinishAuthLoading()
        {
            IsBusy = false;
            _window.EnableButtons(true);
        }

        void IAuthControllerListener.AuthSuccess(UserResponseData userResponseData)
        {
            _overlay.SwitchAccount(userResponseData);
            _overlay.Transition(new MainWindowState());
        }

        /// <summary>
        /// Unlike the split screen, this stays here and only stores the new link and shows its
        /// status.
        /// </summary>
        void IAuthControllerListener.ServiceNotLinked(AuthLinkToken linkToken)
        {
            _linkToken = linkToken;
            _window.UpdateLinkTokenErrorStatus(_linkToken);
        }
    }
}
