/*
 * Exposes Google Play Games login and sign-out; each login creates a new request, and sign-out
 * acts only when a user is authenticated.
 */
using GooglePlayGames;

namespace BackOfficeSDK
{
    public class GooglePlayLoginService : IGooglePlayLoginService
    {
        IPromise<ISocialTokenResponse> IGooglePlayLoginService.Login()
        {
            return new GooglePlayLoginRequest();
        }

        void IGooglePlayLoginService.SignOut()
        {
            if (PlayGamesPlatform.Instance.localUser.authenticated)
            {
                PlayGamesPlatform.Instance.SignOut();
            }
        }
    }
}
