/*
 * Central object the overlay states share: it holds the id service, the current window manager,
 * the social login controllers and the navigation. Show starts a session only when none is
 * running. It stores the listener and the account at opening, loads the canvas, then starts at
 * LoadingScreenState. Close and CloseDueNetworkError stop and drop the navigation so Show can run
 * again, close the canvas, then notify the listener. Request controllers it creates use the
 * current window manager.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BackOfficeSDK
{
    internal class OverlayController
    {
        public readonly DorberoIdService elrerioIdService;

        private readonly ICanvasManager _canvasManager;
        /// <summary>
        /// Built once by the social login factory; its count also decides whether the login screen
        /// is split.
        /// </summary>
        private List<ILoginServiceController> _loginControllers;

        private OverlayNavigation _navigation;
        private IDorberoIdOverlayListener _overlayListener;

        public IWindowManager CurrentWindowManager { get; private set; }
        /// <summary>
        /// Set at Show and kept for the session, so it keeps the account from before any switch.
        /// </summary>
        public Account PreOpenningAccount { get; private set; }

        public OverlayController(DorberoIdService elrerioIdService, ICanvasManager canvasManager)
        {
            this.elrerioIdService = elrerioIdService;
            _canvasManager = canvasManager;
            _loginControllers = elrerioIdService.socialLoginFactory.CreateLoginControllers(this);
        }

        public void Show(IDorberoIdOverlayListener overlayListener)
        {
            // A null navigation means no session; Show while open is ignored.
            if (_navigation == null)
            {
                elrerioIdService.analyticsService.OnClick();
                _overlayListener = overlayListener;
                PreOpenningAccount = elrerioIdService.Account;
                CurrentWindowManager = _canvasManager.GetCurrentWindowManager();

                _navigation = new OverlayNavigation(this);

                CurrentWindowManager.LoadCanvas().Done(canvas =>
                {
                    canvas.Open();
                    // The first state enters only after the canvas has loaded and opened.
                    _navigation.Start(new LoadingScreenState());
                });
            }
        }

        public void Transition(IOverlayState nextState)
        {
            _navigation.Transition(nextState);
        }

        public void SwitchAccount(UserResponseData userResponseData)
        {
            Account oldAccount = elrerioIdService.Account;
            // Social services are signed out only when a registered account is replaced by a
            // different id; e.g. id 5 to id 7 signs out services linked to 5, while reloading id 5
            // keeps them.
            if (oldAccount.IsRegistered && oldAccount.Id != userResponseData.id)
            {
                SignOutFromLinkedSocialServices(oldAccount);
            }

            elrerioIdService.UpdateRegisteredAccount(userResponseData);
        }

        public void Close()
        {
            // Hide runs first, so navigation is already stopped when the listener is called.
            Hide();

            if (_overlayListener != null)
            {
                _overlayListener.OnOverlayClosed(elrerioIdService.Account);
            }
        }

        public void CloseDueNetworkError()
        {
            Hide();

            if (_overlayListener != null)
            {
                _overlayListener.OnOverlayError("No connection error");
            }
        }

        public ServerRequestController<T> CreateServerRequestController<T>(IServerRequest<T> request, string action,
            string serviceType = null)
        {
            ServerRequestController<T> controller = CreateServerRequestController(request);

            // Only error responses are tracked, with the action name and optional service type.
            controller.ErrorPromise.Done(response => response.Track(elrerioIdService.analyticsService, action, serviceType));

            return controller;
        }

        public ServerRequestController<T> CreateServerRequestController<T>(IServerRequest<T> request)
        {
            return new ServerRequestController<T>(CurrentWindowManager, request, true);
        }

        public ServerRequestController<T> CreateServerRequestControllerNonCancelable<T>(IServerRequest<T> request)
        {
            return new ServerRequestController<T>(CurrentWindowManager, request, false);
        }

        public IPromise<ISocialTokenResponse> CreateFacebookTokenRequestController()
        {
            var request = new FacebookTokenRequest(_overlayListener);
            return new FacebookTokenRequestController(CurrentWindowManager, request);
        }

        public void OnFacebookUnlinked()
        {
            if (_overlayListener != null)
            {
                _overlayListener.OnFacebookUnlinked();
            }
        }

        public void OnGooglePlayGamesUnlinked()
        {
            if (_overlayListener != null)
            {
                _overlayListener.OnGooglePlayGamesUnlinked();
            }
        }

        public bool ShouldLoginScreenBeSplitted()
        {
            int linkServicesNumber = _loginControllers.Count;
            // Counts every controller, available or not, unlike GetSupportedLoginServices.
            return CurrentWindowManager.ShouldLoginScreenBeSplitted(linkServicesNumber);
        }

        public bool IsAccountSelectionScreenAvailable()
        {
            // e.g. a guest with no saved emails gets false, which sends
            // AccountSelectionWindowState to login after the last email is removed.
            return elrerioIdService.Account.IsRegistered || elrerioIdService.LocalStorage.GetSavedEmailsCount() > 0;
        }

        public ILoginServiceController GetLoginServiceControllerByType(string type)
        {
            for (int i = 0; i < _loginControllers.Count; i++)
            {
                // Returns the first controller of that type, or null when none matches.
                if (type == _loginControllers[i].GetServiceType())
                {
                    return _loginControllers[i];
                }
            }

            return null;
        }

        public void SignOutFromLinkedSocialServices(Account account)
        {
            for (int i = 0; i < _loginControllers.Count; i++)
            {
                ILoginServiceController controller = _loginControllers[i];
                // Only services linked to the given account are signed out.
                if (account.IsAnyAccountLinked(controller.GetServiceType()))
                {
                    controller.SignOut();
                }
            }
        }

        public List<string> GetSupportedLoginServices()
        {
            List<string> result = new List<string>();
            for (int i = 0; i < _loginControllers.Count; i++)
            {
                if (_loginControllers[i].IsAvailable())
                {
                    result.Add(_loginControllers[i].GetServiceType());
                }
            }

            return result;
        }

        private void Hide()
        {
            // Stopping exits the current state; clearing _navigation lets Show start a new
            // session.
            _navigation.Stop();
            _navigation = null;
            CurrentWindowManager.Canvas.Close();
        }
    }
}
