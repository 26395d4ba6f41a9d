/*
 * Sign-out screen state that shows the current account's email, with cancel back to the main
 * window and a switch-account action. Switching first stores the current email and token in the
 * remembered list, then moves to account selection.
 */
namespace BackOfficeSDK
{
    internal class SignOutWindowState : BaseWindowState
    {
        ISignOutWindow _window;
        private string _email;

        public SignOutWindowState()
        {
        }

        public override void OnEnterState(OverlayController overlay)
        {
            base.OnEnterState(overlay);

            _email = _overlay.elrerioIdService.Account.internalAccount.email;

            _overlay.CurrentWindowManager.LoadWindow<ISignOutWindow>("SignOut").Done((window) =>
            {
                _window = window;
                _window.Open();
                // Cancel shares the back-button handler, so it is also ignored while IsBusy is
                // set.
                _window.CancelButtonClickEvent += OnBackButtonClick;
                _window.SwitchAccountButtonClickEvent += OnSwitchAccountButtonClick;
                _window.UpdateEmail(_email);
            });

            UpdateEmail(_email);
        }

        public override void OnExitState()
        {
            _window.CancelButtonClickEvent -= OnBackButtonClick;
            _window.SwitchAccountButtonClickEvent -= OnSwitchAccountButtonClick;
            _window.Close();
            base.OnExitState();
            _exitPromise.Resolve();
        }

        protected override AnalyticsWindowType GetAnalyticsWindowType()
        {
            return AnalyticsWindowType.SignOutWindow;
        }

        protected override bool IsBackButtonVisible()
        {
            return true;
        }

        protected override void OnBackButtonClick()
        {
            if (IsBusy) return;

            _overlay.Transition(new MainWindowState());
        }

        private void OnSwitchAccountButtonClick()
        {
            // Saving before the transition lets account selection list this account. AddSavedEmail
            // rewrites storage only when the email is new or its token changed.
            RememberCurrentAccount();

            _overlay.Transition(new AccountSelectionWindowState());
        }

        private void RememberCurrentAccount()
        {
            var email = _overlay.elrerioIdService.Account.internalAccount.email;
            var token = _overlay.elrerioIdService.Account.Token;
            _overlay.elrerioIdService.LocalStorage.AddSavedEmail(email, token);
        }
    }
}
