/*
 * Shows a loading screen while it re-runs server initialization, and keeps retrying until a
 * response without error arrives. It then applies the result and closes the overlay. A registered
 * user switches the overlay to that account; otherwise only the guest id and token are updated.
 */
using UnityEngine;

namespace BackOfficeSDK
{
    internal class ReinitState : OverlayState
    {
        private IWindow _loadingScreen;

        public ReinitState()
        {
        }

        public override void OnEnterState(OverlayController overlay)
        {
            base.OnEnterState(overlay);
            _overlay.CurrentWindowManager.LoadWindow("LoadingScreen").Done((window) =>
            {
                _loadingScreen = window;
                _loadingScreen.Open();

                // The request starts only after the loading window is stored and opened.
                ReInit();
            });
        }

        public override void OnExitState()
        {
            _loadingScreen.Close();
            // Exit completes only once the loading window's disable promise is done, instead of at
            // once as in the base class.
            _loadingScreen.GetDisablePromise().Done(() => _exitPromise.Resolve());
        }

        private void ReInit()
        {
            IServerRequest<InitResponseData> req = _overlay.elrerioIdService.Server.Init(true);
            IPromise<ServerResponse<InitResponseData>> promise = _overlay.CreateServerRequestControllerNonCancelable(req).ResultPromise;
            promise.Done(OnInit);
        }

        private void OnInit(ServerResponse<InitResponseData> response)
        {
            if (response.isError)
            {
                // Any error triggers another Init call, so this state only ends after a successful
                // response.
                ReInit();
            }
            else
            {
                if (response.data.isRegistered)
                {
                    _overlay.SwitchAccount(response.data);
                }
                else
                {
                    _overlay.elrerioIdService.UpdateGuestAccount(response.data.id, response.data.token);
                }
                _overlay.Close();
            }
        }
    }
}
