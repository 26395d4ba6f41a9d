/*
 * Signs in with Google Play Games and resolves with the server auth code or an error response. If
 * a user is already authenticated, the request signs them out and resolves straight away with an
 * internal SDK error, so a following login starts signed out. Otherwise it configures and
 * activates the platform, authenticates with prompting allowed, and maps the sign-in status to a
 * response.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace BackOfficeSDK
{
    internal class GooglePlayLoginRequest : Promise<ISocialTokenResponse>
    {
        public GooglePlayLoginRequest()
        {
            if (PlayGamesPlatform.Instance.localUser.authenticated)
            {
                PlayGamesPlatform.Instance.SignOut();
                Resolve(SocialTokenResponse.CreateInternalSdkErrorResponse());
            }
            else
            {
                Auth();
            }
        }

        private void Auth()
        {
            // The configuration asks for the email and a server auth code, and a new configuration
            // is installed on every login.
            PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
                .RequestEmail()
                .RequestServerAuthCode(false)
                .Build();
            PlayGamesPlatform.InitializeInstance(config);
            // This turns on the platform's own debug logging regardless of the SDK's debug switch.
            PlayGamesPlatform.DebugLogEnabled = true;
            PlayGamesPlatform.Activate();
            PlayGamesPlatform.Instance.Authenticate(SignInInteractivity.CanPromptAlways, (status) =>
            {
                Log(status);
                if (status == SignInStatus.Success)
                {
                    var authCode = PlayGamesPlatform.Instance.GetServerAuthCode();
                    Resolve(SocialTokenResponse.CreateSuccessfulResponse(authCode));
                }
                else if (status == SignInStatus.NetworkError)
                {
                    Resolve(SocialTokenResponse.CreateNetworkErrorResponse());
                }
                else
                {
                    // Any other status is passed on as its enum's integer value, as the social SDK
                    // error code.
                    Resolve(SocialTokenResponse.CreateSocialSdkErrorResponse((int) status));
                }
            });
        }
        
        private void Log(SignInStatus status)
        {
            if (DorberoIdDebug.IsEnabled())
            {
                string message =
                    $"Google Play Games authention result: {status} authenticated: {PlayGamesPlatform.Instance.localUser.authenticated}";
                DorberoIdDebug.LogDebug(message);
                if (status == SignInStatus.Success)
                {
                    message =
                        $"Google Play Games Id: {PlayGamesPlatform.Instance.localUser.id} ";
                    DorberoIdDebug.LogDebug(message);
                }
            }
        }
    }
}
