/*
 * Shared base for the overlay's window states. On entry it loads the header and wires the header's
 * back and quit buttons together with the canvas quit and escape events. On exit it unhooks the
 * same handlers. Subclasses choose the back button's visibility and behaviour, and they set IsBusy
 * during requests so that quit clicks are ignored.
 */
namespace BackOfficeSDK
{
    internal abstract class BaseWindowState : OverlayState
    {
        private IHeaderWindow _header;

        /// <summary>
        /// Set by subclasses while a server request runs; read by OnQuitButtonClick and by subclass
        /// handlers.
        /// </summary>
        protected bool IsBusy { get; set; }

        public override void OnEnterState(OverlayController overlay)
        {
            base.OnEnterState(overlay);
            _overlay.CurrentWindowManager.LoadWindow<IHeaderWindow>("Header")
                .Done(header =>
                {
                    _header = header;
                    _header.Open();

                    _header.BackButtonClickEvent += OnBackButtonClick;
                    _header.QuitButtonClickEvent += OnQuitButtonClick;

                    // The canvas handlers attach with the header ones, so no quit or escape can
                    // exit the state before the header has loaded.
                    _overlay.CurrentWindowManager.Canvas.QuitButtonClickEvent += OnQuitButtonClick;
                    _overlay.CurrentWindowManager.Canvas.EcsapeButtonClickEvent += OnEscapeButtonClick;

                    if (IsBackButtonVisible())
                    {
                        _header.ShowBackButton();
                    }
                    else
                    {
                        _header.HideBackButton();
                    }
                });
        }

        public override void OnExitState()
        {
            _header.BackButtonClickEvent -= OnBackButtonClick;
            _header.QuitButtonClickEvent -= OnQuitButtonClick;

            _overlay.CurrentWindowManager.Canvas.QuitButtonClickEvent -= OnQuitButtonClick;
            _overlay.CurrentWindowManager.Canvas.EcsapeButtonClickEvent -= OnEscapeButtonClick;
        }

        protected virtual bool IsBackButtonVisible()
        {
            return false;
        }

        protected virtual void OnBackButtonClick()
        {
        }

        /// <summary>
        /// Loads the header again and applies the change in the callback instead of through
        /// _header, so it does not depend on the load in OnEnterState having finished.
        /// </summary>
        protected void UpdateEmail(string email)
        {
            _overlay.CurrentWindowManager.LoadWindow<IHeaderWindow>("Header")
                .Done(header => header.UpdateEmail(email));
        }

        protected void HideEmail()
        {
            _overlay.CurrentWindowManager.LoadWindow<IHeaderWindow>("Header")
                .Done(header => header.HideEmail());
        }

        protected abstract AnalyticsWindowType GetAnalyticsWindowType();

        /// <summary>
        /// Escape acts as back where back is shown, else as quit; e.g. on code entry, whose back is
        /// always visible, escape returns to email login.
        /// </summary>
        private void OnEscapeButtonClick()
        {
            if (IsBackButtonVisible())
            {
                OnBackButtonClick();
            }
            else
            {
                OnQuitButtonClick();
            }
        }

        private void OnQuitButtonClick()
        {
            // Only the click path checks IsBusy; Quit itself can still be called by subclasses
            // after a request completes.
            if (IsBusy)
            {
                return;
            }

            Quit();
        }

        protected void Quit()
        {
            _overlay.CurrentWindowManager.LoadWindow("Header")
                .Done(header => header.Close());

            // With no account the overlay transitions to ReinitState instead of closing; otherwise
            // the close is logged and Close hands the account to the listener.
            if (_overlay.elrerioIdService.Account == null)
            {
                _overlay.Transition(new ReinitState());
            }
            else
            {
                _overlay.elrerioIdService.analyticsService.OnWindowClickAction(GetAnalyticsWindowType(), "close", null);
                _overlay.Close();
            }
        }
    }
}
