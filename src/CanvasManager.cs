using UnityEngine;

namespace BackOfficeSDK
{
    /// <summary>
    /// Hands out the window manager of the screen's orientation; each keeps its windows between
    /// overlay sessions.
    /// </summary>
    internal class CanvasManager : ICanvasManager
    {
        private const int LANDSCAPE_SERVICES_BESIDE_EMAIL = 2;
        private const int PORTRAIT_SERVICES_BESIDE_EMAIL = 1;

        private WindowManager _landscapeWindowManager;
        private WindowManager _portraitWindowManager;

        public IWindowManager GetCurrentWindowManager()
        {
            // A square screen counts as landscape, as in WindowAnimatorController.
            if (Screen.width < Screen.height)
            {
                if (_portraitWindowManager == null)
                {
                    _portraitWindowManager = new WindowManager(new ResourceMapperPortrait(), PORTRAIT_SERVICES_BESIDE_EMAIL);
                }
                return _portraitWindowManager;
            }

            if (_landscapeWindowManager == null)
            {
                _landscapeWindowManager = new WindowManager(new ResourceMapperLandscape(), LANDSCAPE_SERVICES_BESIDE_EMAIL);
            }
            return _landscapeWindowManager;
        }
    }
}
