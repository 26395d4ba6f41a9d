/*
 * Shows the split login choice: an email option plus social buttons run by an AuthController on
 * the window's auth view. The controller reports back through IAuthControllerListener. Loading
 * toggles IsBusy and the window's buttons, success switches account and opens the main window, and
 * an unlinked social account goes to email login with the link token. The controller is enabled
 * after the window loads and disabled on exit before the window closes.
 */
using UnityEngine;

namespace BackOfficeSDK
{
    internal class EmailOrFacebookWindowState : BaseWindowState, IAuthControllerListener
    {
        private IEmailOrFacebookWindow _window;
        private AuthController _authController;

        public override void OnEnterState(OverlayController overlay)
        {
            base.OnEnterState(overlay);
            _overlay.CurrentWindowManager.LoadWindow<IEmailOrFacebookWindow>("EmailOfFbConnection")
                .Done(window =>
                {
                    _window = window;
                    _window.Open();

                    _window.ConnectViaEmailButtonClickEvent += OnConnectViaEmailButtonClick;
                    // The state passes itself as listener, so the explicit interface methods below
                    // receive the controller's callbacks.
                    _authController = new AuthController(overlay, _window.AuthView, this);
                    _authController.Enable();
                });

            HideEmail();
        }

        public override void OnExitState()
        {
            _authController.Disable();
            _window.ConnectViaEmailButtonClickEvent -= OnConnectViaEmailButtonClick;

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
            // Back appears only when account selection has a registered account or a saved email
            // to show.
            return _overlay.IsAccountSelectionScreenAvailable();
        }

        protected override void OnBackButtonClick()
        {
            if (IsBusy)
            {
                return;
            }

            _overlay.Transition(new AccountSelectionWindowState());
        }

        private void OnConnectViaEmailButtonClick()
        {
            if (IsBusy)
            {
                return;
            }

            // Both nulls give email login an empty field and no pending link.
            _overlay.Transition(new LoginWithEmailWindowState(null, null));
            _overlay.elrerioIdService.analyticsService.OnConnectWindowAction("email");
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

        void IAuthControllerListener.ServiceNotLinked(AuthLinkToken linkToken) 
        {
            // The token travels to email login so the next email sign-in can link that service.
            _overlay.Transition(new LoginWithEmailWindowState(null, linkToken));
        }
    }
}
