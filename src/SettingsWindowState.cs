/*
 * Settings screen state that shows the account's linked login services and lets the user link or
 * unlink them. A link click gets a social token and sends a link request. On success it adds the
 * returned service to the account's links, saves the account and updates the window. An unlink
 * sends an unlink request, removes the entry, saves, and signs out of that provider. IsBusy stays
 * set for the whole of each operation, and an expired-token error drops the account and routes to
 * sign-in.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BackOfficeSDK
{
    internal class SettingsWindowState : BaseWindowState
    {
        ISettingsWindow _window;

        private InternalAccount _internalAccount;

        public SettingsWindowState()
        {
        }

        public override void OnEnterState(OverlayController overlay)
        {
            base.OnEnterState(overlay);

            _internalAccount = overlay.elrerioIdService.Account.internalAccount;
            // A null list becomes an empty one, so the later Add and RemoveAll calls and the
            // window update need no null checks.
            if (_internalAccount.links == null)
            {
                _internalAccount.links = new List<UserServiceData>();
            }

            _overlay.CurrentWindowManager.LoadWindow<ISettingsWindow>("Settings").Done((window) =>
            {
                _window = window;
                _window.Open();
                _window.LinkServiceButtonClickEvent += OnLinkServiceButtonClick;
                _window.UnlinkServiceButtonClickEvent += OnUnlinkServiceButtonClick;

                // FirstOrDefault yields null when the account has no application with this
                // service's ApplicationId, and UpdateMyApp then receives null.
                var myApp = _internalAccount.applications.FirstOrDefault(a => a.id == _overlay.elrerioIdService.ApplicationId);
                _window.UpdateMyApp(myApp);
                _window.UpdateServices(_internalAccount.links, _overlay.GetSupportedLoginServices());
            });
        }

        public override void OnExitState()
        {
            _window.LinkServiceButtonClickEvent -= OnLinkServiceButtonClick;
            _window.UnlinkServiceButtonClickEvent -= OnUnlinkServiceButtonClick;
            _window.Close();
            base.OnExitState();
            _exitPromise.Resolve();
        }


        protected override AnalyticsWindowType GetAnalyticsWindowType()
        {
            return AnalyticsWindowType.SettingsWindow;
        }


        protected override bool IsBackButtonVisible()
        {
            return true;
        }

        protected override void OnBackButtonClick()
        {
            // Back is ignored while a link or unlink operation is running.
            if (IsBusy) return;

            _overlay.Transition(new MainWindowState());
        }

        private void OnLinkServiceButtonClick(string serviceType)
        {
            if (IsBusy) return;

            _overlay.elrerioIdService.analyticsService.OnLinkClickAction(serviceType);

            // Busy is set before the token request, so further clicks are ignored until
            // OnFinishServiceLink runs on one of the paths below.
            OnStartServiceLink(serviceType);

            ILoginServiceController loginServiceController = _overlay.GetLoginServiceControllerByType(serviceType);
            IPromise<ISocialTokenResponse> promise = loginServiceController.GetLinkToken();
            promise.Done(resp => OnLinkTokenReceived(serviceType, resp));
        }

        private void OnLinkTokenReceived(string serviceType, ISocialTokenResponse socialTokenResesponse)
        {
            // When the social token fails, no server call is made: loading stops and analytics
            // record the link as failed.
            if (socialTokenResesponse.GetStatus() == SocialTokenResponseStatus.Success)
            {
                ILoginServiceController loginServiceController = _overlay.GetLoginServiceControllerByType(serviceType);
                var req = loginServiceController.LinkService(socialTokenResesponse.GetToken());
                var ctl = _overlay.CreateServerRequestController(req, "link", serviceType);
                // On a failed link request, the provider session opened to get the token is signed
                // out; the result handler still runs afterwards.
                ctl.ErrorPromise.Done(resp => loginServiceController.SignOut());
                ctl.ResultPromise.Done(resp => OnLinkServiceRequestCompleted(serviceType, resp));

            }
            else
            {
                OnFinishServiceLink(serviceType);
                _overlay.elrerioIdService.analyticsService.OnLinkCompleted(serviceType, false);
            }
            // Tracking runs for both token outcomes, after the branch above.
            socialTokenResesponse.Track(_overlay.elrerioIdService.analyticsService, "link", serviceType);
        }

        private void OnLinkServiceRequestCompleted(string serviceType, ServerResponse<UserServiceData> response)
        {
            // The finish step runs first on every outcome, so IsBusy clears even when the token
            // expired.
            OnFinishServiceLink(serviceType);
            _overlay.elrerioIdService.analyticsService.OnLinkCompleted(serviceType, !response.isError);

            if (response.IsTokenExpiredError())
            {
                ProcessExpiredTokenCase();
            }
            else if (!response.isError)
            {
                // The account is saved right after the in-memory add, so stored data matches what
                // the window now shows.
                _internalAccount.links.Add(response.data);
                _overlay.elrerioIdService.SaveAccountToLocalStorage();
                _window.AddService(response.data);
            }
        }

        private void OnUnlinkServiceButtonClick(UserServiceData service)
        {
            if (IsBusy) return;
            if (service == null) return;

            _overlay.elrerioIdService.analyticsService.OnUnlinkClickAction(service.type);

            OnStartServiceUnlink(service);

            ILoginServiceController loginServiceController = _overlay.GetLoginServiceControllerByType(service.type);
            var req = loginServiceController.UnlinkService(service.id);
            var ctl = _overlay.CreateServerRequestController(req, "unlink", service.type);
            IPromise<ServerResponse<object>> promise = ctl.ResultPromise;
            promise.Done(resp => OnUnlinkServiceRequestCompleted(service, resp));
        }

        private void OnUnlinkServiceRequestCompleted(UserServiceData service, ServerResponse<object> response)
        {
            OnFinishServiceUnlink(service);
            _overlay.elrerioIdService.analyticsService.OnUnlinkCompleted(service.type, !response.isError);
            if (response.IsTokenExpiredError())
            {
                ProcessExpiredTokenCase();
            }
            else if (!response.isError)
            {
                // Entries are matched with == against the same service object the window passed
                // in.
                _internalAccount.links.RemoveAll(x => x == service);
                _overlay.elrerioIdService.SaveAccountToLocalStorage();
                _window.RemoveService(service);
                ILoginServiceController loginServiceCtl = _overlay.GetLoginServiceControllerByType(service.type);
                // After a successful unlink, the local session with that provider is signed out
                // too.
                loginServiceCtl.SignOut();
            }
        }

        private void OnStartServiceLink(string serviceType)
        {
            // Busy state and the window's loading indicator are set together here and cleared
            // together in OnFinishServiceLink.
            IsBusy = true;
            _window.StartLinkLoading(serviceType);
        }

        private void OnFinishServiceLink(string serviceType)
        {
            IsBusy = false;
            _window.FinishLinkLoading(serviceType);
        }

        private void OnStartServiceUnlink(UserServiceData service)
        {
            IsBusy = true;
            _window.StartUnlinkLoading(service);
        }

        private void OnFinishServiceUnlink(UserServiceData service)
        {
            IsBusy = false;
            _window.FinishUnlinkLoading(service);
        }
    }
}
