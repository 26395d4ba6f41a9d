/*
 * Shows the profile screen for the signed-in account, with its email in the header and its
 * applications sorted into lists. The account is read once on entry into _internalAccount, and
 * later clicks look apps up in that snapshot. The current app is listed first under my apps. Every
 * other app goes to my apps if registered, else to other apps, and is tagged installed or not
 * installed. Settings and sign-out transition to their states. Open and install both ask the apps
 * service to open the app.
 */
using System.Linq;

namespace BackOfficeSDK
{
    internal class MainWindowState : BaseWindowState
    {
        private IMainWindow _window;
        private InternalAccount _internalAccount;

        public override void OnEnterState(OverlayController overlay)
        {
            base.OnEnterState(overlay);

            // Read outside the window callback so UpdateEmail below can use it at once.
            _internalAccount = overlay.elrerioIdService.Account.internalAccount;

            _overlay.CurrentWindowManager.LoadWindow<IMainWindow>("MainWindow")
                .Done(window =>
                {
                    _window = window;
                    _window.Open();

                    _window.SettingsButtonClickEvent += OnSettingsButtonClick;
                    _window.SignOutButtonClickEvent += OnSigOutButtonClick;
                    _window.OpenAppButtonClickEvent += OnOpenAppButtonClick;
                    _window.InstallButtonClickEvent += OnInstallButtonClick;

                    // FirstOrDefault yields null when the current app id is absent, and that null
                    // is passed on as is.
                    var currrentApp = _internalAccount.applications.FirstOrDefault(a => a.id == _overlay.elrerioIdService.ApplicationId);
                    _window.AddToMyApps(currrentApp, ApplicationType.Current);

                    // The current app is skipped here so it is not listed twice; e.g. with app 1
                    // current, app 2 registered and app 3 unregistered, 1 is my apps as current, 2
                    // my apps and 3 other apps.
                    for (int i = 0; i < _internalAccount.applications.Length; i++)
                    {
                        UserApplicationData application = _internalAccount.applications[i];
                        if (application.id != _overlay.elrerioIdService.ApplicationId)
                        {
                            ApplicationType type =
                                IsAppInstalled(application) ? ApplicationType.Installed : ApplicationType.NotInstalled;

                            if (application.isRegistered)
                            {
                                _window.AddToMyApps(application, type);
                            }
                            else
                            {
                                _window.AddToOtherApps(application, type);
                            }
                        }
                    }
                });

            UpdateEmail(_internalAccount.email);
        }

        public override void OnExitState()
        {
            _window.SettingsButtonClickEvent -= OnSettingsButtonClick;
            _window.SignOutButtonClickEvent -= OnSigOutButtonClick;
            _window.OpenAppButtonClickEvent -= OnOpenAppButtonClick;
            _window.InstallButtonClickEvent -= OnInstallButtonClick;
            _window.Close();

            base.OnExitState();
            _exitPromise.Resolve();
        }

        protected override AnalyticsWindowType GetAnalyticsWindowType()
        {
            return AnalyticsWindowType.ProfileWindow;
        }

        private void OnSettingsButtonClick()
        {
            _overlay.Transition(new SettingsWindowState());
            _overlay.elrerioIdService.analyticsService.OnWindowClickAction(GetAnalyticsWindowType(), "settings", null);
        }

        private void OnSigOutButtonClick()
        {
            _overlay.Transition(new SignOutWindowState());
            _overlay.elrerioIdService.analyticsService.OnWindowClickAction(GetAnalyticsWindowType(), "WID_off", null);
        }

        private void OnOpenAppButtonClick(short appId)
        {
            // Matches the id from the window against the snapshot taken on entry; First throws if
            // none matches.
            UserApplicationData application = _internalAccount.applications.First(a => a.id == appId);
            _overlay.elrerioIdService.userAppsService.OpenApp(application);
            _overlay.elrerioIdService.analyticsService.OnWindowClickAction(GetAnalyticsWindowType(), "play", application.title);
        }

        private void OnInstallButtonClick(short appId)
        {
            UserApplicationData application = _internalAccount.applications.First(a => a.id == appId);
            // Install also calls OpenApp; only the analytics action differs from play.
            _overlay.elrerioIdService.userAppsService.OpenApp(application);
            _overlay.elrerioIdService.analyticsService.OnWindowClickAction(GetAnalyticsWindowType(), "install", application.title);
        }

        private bool IsAppInstalled(UserApplicationData userApp)
        {
            return _overlay.elrerioIdService.userAppsService.IsAppInstalled(userApp);
        }
    }
}
