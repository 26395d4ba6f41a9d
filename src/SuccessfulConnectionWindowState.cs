/*
 * Confirmation screen whose single accept button returns to the main window; it reports itself to
 * analytics as the profile window.
 */
namespace BackOfficeSDK
{
    internal class SuccessfulConnectionWindowState : BaseWindowState
    {
        ISuccessfulConnectionWindow _window;

        public SuccessfulConnectionWindowState()
        {
        }

        public override void OnEnterState(OverlayController overlay)
        {
            base.OnEnterState(overlay);
            _overlay.CurrentWindowManager.LoadWindow<ISuccessfulConnectionWindow>("SuccessfulConnection").Done((window) =>
            {
                _window = window;
                _window.Open();
                _window.AcceptButtonClickEvent += OnAcceptButtonClick;
            });
        }

        public override void OnExitState()
        {
            // Handlers are removed before closing, so the window stops calling into this state
            // once it has been left.
            _window.AcceptButtonClickEvent -= OnAcceptButtonClick;
            _window.Close();
            base.OnExitState();
            _exitPromise.Resolve();
        }

        protected override AnalyticsWindowType GetAnalyticsWindowType()
        {
            return AnalyticsWindowType.ProfileWindow;
        }

        private void OnAcceptButtonClick()
        {
            _overlay.Transition(new MainWindowState());
        }

    }
}
