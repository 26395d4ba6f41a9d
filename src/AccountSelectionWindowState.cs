/*
 * Shows the account-selection screen, which lists the current account and the locally saved
 * emails. From it the player can switch to another account, forget a saved email, go to login, or
 * continue as a guest. The window's four click events are wired in the load callback and unhooked
 * in OnExitState, which also resolves the exit promise that OverlayNavigation waits on. A switch
 * fetches the user with that email's stored token. Playing as guest logs out on the server, keeps
 * the old email with a recovery token, and then quits.
 */
using UnityEngine;

namespace BackOfficeSDK
{
    internal class AccountSelectionWindowState : BaseWindowState
    {
        private IAccountSelectionWindow _window;

        public override void OnEnterState(OverlayController overlay)
        {
            base.OnEnterState(overlay);
            // Everything inside this callback runs only once the window has loaded, so _window
            // stays unset until then.
            _overlay.CurrentWindowManager.LoadWindow<IAccountSelectionWindow>("ConnectedAccount")
                .Done(window =>
                {
                    _window = window;
                    _window.Open();

                    _window.SelectAccountButtonClickEvent += OnSelectAccountButtonClick;
                    _window.RemoveAccountButtonClickEvent += OnRemoveAccountButtonClick;
                    _window.ConnectAccountButtonClickEvent += OnConnectAccountButtonClick;
                    _window.PlayGuestButtonClickEvent += OnPlayGuestButtonClick;

                    InternalAccount internalAccount = _overlay.elrerioIdService.Account.internalAccount;
                    _window.SetCurrentAccount(internalAccount);

                    // Saved emails equal to the current account's email are skipped so it is not
                    // listed twice; e.g. with saved a and b and current account b, only a is
                    // added.
                    for (int i = 0; i < _overlay.elrerioIdService.LocalStorage.GetSavedEmailsCount(); i++)
                    {
                        string email = _overlay.elrerioIdService.LocalStorage.GetSavedEmail(i);
                        if (!email.Equals(internalAccount.email))
                        {
                            _window.AddSavedAccount(email);
                        }
                    }
                });

            // Called outside the callback, so the header email is cleared without waiting for this
            // window to load.
            HideEmail();
        }

        public override void OnExitState()
        {
            _window.SelectAccountButtonClickEvent -= OnSelectAccountButtonClick;
            _window.RemoveAccountButtonClickEvent -= OnRemoveAccountButtonClick;
            _window.ConnectAccountButtonClickEvent -= OnConnectAccountButtonClick;
            _window.PlayGuestButtonClickEvent -= OnPlayGuestButtonClick;

            _window.Close();

            base.OnExitState();
            // OverlayNavigation enters the next state only after this promise resolves.
            _exitPromise.Resolve();
        }

        protected override bool IsBackButtonVisible()
        {
            return _overlay.elrerioIdService.Account.IsRegistered;
        }

        protected override void OnBackButtonClick()
        {
            // Repeats the IsBackButtonVisible rule, so a back request for an unregistered account
            // does nothing.
            if (_overlay.elrerioIdService.Account.IsRegistered)
            {
                _overlay.Transition(new SignOutWindowState());
            }
        }

        protected override AnalyticsWindowType GetAnalyticsWindowType()
        {
            return AnalyticsWindowType.LoginWindow;
        }

        private void OnSelectAccountButtonClick(string email)
        {
            if (IsBusy)
            {
                return;
            }

            // Choosing the account already in use needs no request.
            if (email.Equals(_overlay.elrerioIdService.Account.internalAccount.email))
            {
                _overlay.Transition(new MainWindowState());
            }
            else
            {
                // Stays set until OnMyUserRequestCompleted, so other clicks and header quit are
                // ignored meanwhile.
                IsBusy = true;
                _window.StartAccountLoading(email);

                string token = _overlay.elrerioIdService.LocalStorage.GetSavedEmailToken(email);
                IServerRequest<UserResponseData> request = _overlay.elrerioIdService.Server.GetMyUser(token, true);
                IPromise<ServerResponse<UserResponseData>> promise =
                    _overlay.CreateServerRequestController(request, "account").ResultPromise;

                // The email is captured so the completion knows which entry to stop loading or
                // forget.
                promise.Done(resp => OnMyUserRequestCompleted(email, resp));
            }
        }

        private void OnRemoveAccountButtonClick(string email)
        {
            if (IsBusy)
            {
                return;
            }

            // The email is forgotten before the check below, so IsAccountSelectionScreenAvailable
            // no longer counts it; e.g. a guest removing the only saved email leaves nothing to
            // select and goes to login.
            _overlay.elrerioIdService.LocalStorage.RemoveSavedEmail(email);

            if (_overlay.IsAccountSelectionScreenAvailable())
            {
                _window.RemoveSavedAccount(email);
            }
            else
            {
                TransitionToLoginState();
            }
        }

        private void OnConnectAccountButtonClick()
        {
            if (IsBusy)
            {
                return;
            }

            TransitionToLoginState();
        }

        private void OnPlayGuestButtonClick()
        {
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;
            _window.StartGuestLoading();

            IServerRequest<LogOutResponseData> request = _overlay.elrerioIdService.Server.LogOut(false);
            IPromise<ServerResponse<LogOutResponseData>> promise =
                _overlay.CreateServerRequestController(request, "signOut").ResultPromise;

            promise.Done(OnSignOutRequestCompleted);

            // Logged when the request is sent, before its result is known.
            _overlay.elrerioIdService.analyticsService.OnWindowClickAction(GetAnalyticsWindowType(), "WID_off", null);
        }

        private void OnMyUserRequestCompleted(string email, ServerResponse<UserResponseData> response)
        {
            IsBusy = false;

            // The expired email is dropped from storage and email login opens prefilled with it
            // and no link token.
            if (response.IsTokenExpiredError())
            {
                _overlay.elrerioIdService.LocalStorage.RemoveSavedEmail(email);
                _overlay.Transition(new LoginWithEmailWindowState(email, null));
            }
            else if (response.isError)
            {
                // Other errors only stop that entry's spinner; the player stays here to retry.
                _window.FinishAccountLoading(email);
            }
            else
            {
                _overlay.SwitchAccount(response.data);
                _overlay.Transition(new MainWindowState());
            }
        }

        private void OnSignOutRequestCompleted(ServerResponse<LogOutResponseData> response)
        {
            IsBusy = false;
            _window.FinishGuestLoading();

            _overlay.elrerioIdService.analyticsService.OnSignOutCompleted(GetAnalyticsWindowType(), !response.isError);

            if (response.IsTokenExpiredError())
            {
                ProcessExpiredTokenCase();
            }
            else if (!response.isError)
            {
                // Captured before UpdateGuestAccount, because its email and linked services are
                // needed afterwards.
                var oldAccount = _overlay.elrerioIdService.Account;

                _overlay.elrerioIdService.UpdateGuestAccount(response.data.id, response.data.token);

                // Saving the old email with the recovery token lets it appear in this screen's
                // saved list later.
                _overlay.elrerioIdService.LocalStorage.AddSavedEmail(oldAccount.internalAccount.email, response.data.recoveryToken);
                _overlay.SignOutFromLinkedSocialServices(oldAccount);

                Quit();
            }
        }
    }
}
