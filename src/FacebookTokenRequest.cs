/*
 * Bridges Facebook login through the overlay: Send creates a promise and passes it to the overlay
 * listener as its callback, and the listener later resolves it by calling one of the promise's
 * three Send methods.
 */
namespace BackOfficeSDK
{
    internal class FacebookTokenPromise : Promise<ISocialTokenResponse>, IFacebookTokenCallback
    {
        public void SendToken(string token)
        {
            Resolve(SocialTokenResponse.CreateSuccessfulResponse(token));
        }

        public void SendCancelled()
        {
            Resolve(SocialTokenResponse.CreateCanceledResponse());
        }

        public void SendError()
        {
            // Any Facebook error is reported as a network error response, with no code attached.
            Resolve(SocialTokenResponse.CreateNetworkErrorResponse());
        }
    }

    internal class FacebookTokenRequest
    {
        private readonly IDorberoIdOverlayListener _overlayListener;
        
        public FacebookTokenRequest(IDorberoIdOverlayListener overlayListener)
        {
            _overlayListener = overlayListener;
        }       

        public FacebookTokenPromise Send()
        {
            var promise = new FacebookTokenPromise();
            _overlayListener.OnFacebookLoginRequired(promise);
            return promise;
        }
    }
}
