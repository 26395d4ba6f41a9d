/*
 * Starts a Game Center credentials request and attaches debug logging of its result before
 * returning it.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace BackOfficeSDK
{
    internal class GameCenterLoginService : IGameCenterLoginService
    {
        public IPromise<GameCenterCredentialsResponse> Login()
        {
            var request = new GameCenterCredentialsRequest();
            request.Done(LogRequest);
            return request;
        }

        private void LogRequest(GameCenterCredentialsResponse response)
        {
            if (DorberoIdDebug.IsEnabled())
            {
                // An error response with a null or empty message takes the else branch and logs
                // its credentials, which are null, as JSON.
                if (!string.IsNullOrEmpty(response.error))
                {
                    DorberoIdDebug.LogError("GCIdentity error: " + response.error);
                }
                else
                {
                    DorberoIdDebug.LogDebug("GCIdentity token: " + JsonConvert.SerializeObject(response.credentials));
                }
            }
        }
    }
}
