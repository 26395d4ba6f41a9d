/*
 * Handles entering the confirmation code sent to an email. The state is built with the email, the
 * server's request id and an optional link token, and it submits the code against that request id.
 * On success it switches to the returned account and shows the success screen. An invalid or
 * expired code, or cancel or back, returns to email login with the same email and link token. In
 * those cases the saved code request is removed from local storage.
 */
using UnityEngine;

namespace BackOfficeSDK
{
    internal class CodeEnteringWindowState : BaseWindowState
    {
        private readonly string _email;
        private readonly string _requestId;
        /// <summary>
        /// Only carried back to email login so a pending social link survives; it is not sent with
        /// the code.
        /// </summary>
        private readonly AuthLinkToken _linkToken;

        private ICodeEnteringWindow _window;

        public CodeEnteringWindowState(string email, string requestId, AuthLinkToken linkToken)
        {
            _email = email;
            _requestId = requestId;
            _linkToken = linkToken;
        }

        public override void OnEnterState(OverlayController overlay)
        {
            base.OnEnterState(overlay);
            _overlay.CurrentWindowManager.LoadWindow<ICodeEnteringWindow>("CodeEntering")
                .Done(window =>
                {
                    _window = window;
                    _window.Open();

                    // Cancel shares the back handler, so both obey IsBusy and lead to the same
                    // screen.
                    _window.CancelButtonClickEvent += OnBackButtonClick;
                    _window.SubmitCodeButtonClickEvent += OnSubmitCodeButtonClick;

                    _window.UpdateEmail(_email);
                });
        }

        public override void OnExitState()
        {
            _window.CancelButtonClickEvent -= OnBackButtonClick;
            _window.SubmitCodeButtonClickEvent -= OnSubmitCodeButtonClick;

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
            // Always true, so escape here also goes back rather than quitting.
            return true;
        }

        protected override void OnBackButtonClick()
        {
            if (IsBusy)
            {
                return;
            }

            TranistionToPreviousWindowState();
        }

        private void OnSubmitCodeButtonClick(uint code)
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;
            _window.StartCodeSubmitLoading();

            // The typed code is sent as an unsigned number together with the request id from the
            // earlier email step.
            IServerRequest<UserResponseData> request = _overlay.elrerioIdService.Server.SubmitCode(_requestId, code);
            IPromise<ServerResponse<UserResponseData>> promise =
                _overlay.CreateServerRequestController(request, "submitCode").ResultPromise;

            promise.Done(OnSubmitCodeRequestCompleted);

            _overlay.elrerioIdService.analyticsService.OnConnectWindowAction("submitCode");
        }

        private void OnSubmitCodeRequestCompleted(ServerResponse<UserResponseData> response)
        {
            IsBusy = false;
            _window.FinishCodeSubmitLoading();

            _overlay.elrerioIdService.analyticsService.OnSignInCompleted("email", !response.isError);

            // Client errors are checked first: only invalid or expired codes leave this screen,
            // and other client or server errors keep the player here to retry.
            if (response.internalClientError != null)
            {
                InternalSDKError error = (InternalSDKError)response.internalClientError.code;
                switch (error)
                {
                    case InternalSDKError.CodeIsInvalid:
                    case InternalSDKError.ConfirmationCodeExpired:
                        TranistionToPreviousWindowState();
                        break;
                }
            }
            else if (!response.isError)
            {
                _overlay.SwitchAccount(response.data);
                _overlay.Transition(new SuccessfulConnectionWindowState());
                // Clearing the saved request means a reopened overlay no longer starts at this
                // code screen.
                RemoveSavedCodeRequest();
            }
        }

        /// <summary>
        /// Shared by cancel, back, escape and invalid or expired codes, and each of these paths
        /// also clears the saved request.
        /// </summary>
        private void TranistionToPreviousWindowState()
        {
            _overlay.Transition(new LoginWithEmailWindowState(_email, _linkToken));
            RemoveSavedCodeRequest();
        }

        private void RemoveSavedCodeRequest()
        {
            _overlay.elrerioIdService.LocalStorage.RemoveCodeRequest();
        }
    }
}
