namespace BackOfficeSDK
{
    /// <summary>
    /// The game's way in: starts the DorberoId module, shows its overlay and links services.
    /// </summary>
    public static class DorberoId
    {
        private static DorberoIdService _service;

        /// <summary>
        /// Resolves with the device's account, or null when the server could not be reached.
        /// </summary>
        public static IPromise<Account> Init(short applicationId, bool isProduction)
        {
            _service = new DorberoIdService(new DorberoIdFactory(), applicationId, isProduction);
            return _service.Init();
        }

        public static void ShowOverlay(IDorberoIdOverlayListener listener)
        {
            _service.OverlayController.Show(listener);
        }

        public static IPromise<LinkServiceResult> LinkFacebook(string facebookToken)
        {
            LinkServicePromise promise = new LinkFacebookPromise(_service, facebookToken);
            promise.Send();
            return promise;
        }

        public static IPromise<LinkServiceResult> LinkGooglePlay(string authCode)
        {
            LinkServicePromise promise = new LinkGooglePlayPromise(_service, authCode);
            promise.Send();
            return promise;
        }
    }
}
