/*
 * Collects Game Center credentials for the authenticated local user in two steps. It first
 * requests the team-player identity signature. Only if that yields a signature does it request the
 * deprecated player signature, and it then resolves with both signatures and the user name. An
 * unauthenticated user resolves at once with an internal SDK error and code 0, and a failed first
 * step resolves with a network or social SDK error carrying the identity error's code and text.
 */
using UnityEngine;

namespace BackOfficeSDK
{
    internal class GameCenterCredentialsRequest : Promise<GameCenterCredentialsResponse>
    {
        public GameCenterCredentialsRequest()
        {
            if (Social.localUser.authenticated)
            {
                RequestSignatures();
            }
            else
            {
                Resolve(GameCenterCredentialsResponse.CreateErrorResponse(
                    SocialTokenResponseStatus.InternalSdkError, 0,
                    "User is not logged in GameCenter"));
            }
        }

        private void RequestSignatures()
        {
            GameCenterIdentityRequest teamPlayerIdentityRequest = new GameCenterIdentityRequest(false);
            teamPlayerIdentityRequest.Done(OnTeamPlayerIdentityRequestDone);
        }

        private void OnTeamPlayerIdentityRequestDone(GameCenterIdentityResponse teamPlayerIdentityResult)
        {
            if (teamPlayerIdentityResult.signature != null)
            {
                GameCenterIdentityRequest request = new GameCenterIdentityRequest(true);
                // The second result is not checked: if it failed, its signature is null and the
                // credentials carry only the team-player signature.
                request.Done((playerIdentityResult) =>
                {
                    GameCenterCredentials credentials = new GameCenterCredentials
                    {
                        displayName = Social.localUser.userName,
                        teamPlayerSignature = teamPlayerIdentityResult.signature,
                        playerSignatureDeprecated = playerIdentityResult.signature
                    };
                    Resolve(GameCenterCredentialsResponse.CreateSuccessfulResponse(credentials));
                });
            }
            else if (teamPlayerIdentityResult.isNetworkError)
            {
                Resolve(GameCenterCredentialsResponse.CreateErrorResponse(
                    SocialTokenResponseStatus.NetworkError, teamPlayerIdentityResult.errorCode,
                    teamPlayerIdentityResult.error));
            }
            else
            {
                Resolve(GameCenterCredentialsResponse.CreateErrorResponse(
                    SocialTokenResponseStatus.SocialSdkError, teamPlayerIdentityResult.errorCode,
                    teamPlayerIdentityResult.error));
            }
        }
    }
}
