/*
 * Requests one Game Center identity signature through the plugin and resolves with either a
 * signature or an error response. The constructor finds or adds the receiver component on the
 * SDK's singleton GameObject and subscribes its handlers. It then calls either the current or the
 * deprecated plugin method with the receiver's GameObject name, and gives Done a callback that
 * removes both handlers. Success strings are parsed into a signature; error strings are parsed and
 * split into network and other errors.
 */
using GCIdentityPlugin;
using UnityEngine;

namespace BackOfficeSDK
{
    internal class GameCenterIdentityRequest : Promise<GameCenterIdentityResponse>
    {
        public GameCenterIdentityRequest(bool useDeprecatedMethod)
        {
            GameCenterIdentityReceiver receiver =
                DorberoIdUnityComponent.Instance.GetComponent<GameCenterIdentityReceiver>();

            // The receiver is created once and reused by later requests on the same GameObject.
            if (receiver == null)
            {
                receiver = DorberoIdUnityComponent.Instance.gameObject
                    .AddComponent<GameCenterIdentityReceiver>();
            }

            receiver.IdentitySuccess += OnIdentitySuccess;
            receiver.IdentityError += OnIdentityError;
            if (useDeprecatedMethod)
            {
                GCIdentity.GenerateIdentityDeprecated(receiver.name);
            }
            else
            {
                GCIdentity.GenerateIdentity(receiver.name);
            }

            // Removing the handlers here keeps a finished request from reacting to results that
            // arrive later on the shared receiver.
            Done(() =>
            {
                receiver.IdentitySuccess -= OnIdentitySuccess;
                receiver.IdentityError -= OnIdentityError;
            });
        }

        private void OnIdentitySuccess(string identityString)
        {
            var signature = CreateSignatureByIdentityString(identityString);
            Resolve(GameCenterIdentityResponse.CreateSuccessfulResponse(signature));
        }

        private void OnIdentityError(string errorString)
        {
            LogError(errorString);
            var error = new GCIdentityError(errorString);
            // The parsed error decides the flag, and both branches keep the plugin's description
            // and code.
            if (error.IsNetworkError())
            {
                Resolve(GameCenterIdentityResponse.CreateNetworkErrorResponse(error.description, error.code));
            }
            else
            {
                Resolve(GameCenterIdentityResponse.CreateErrorResponse(error.description, error.code));
            }
        }

        private GameCenterSignature CreateSignatureByIdentityString(string identityString)
        {
            LogSuccess(identityString);
            var gcIdentity = new GCIdentity(identityString);

            // The plugin's timestamp is cast to ulong for the ts field.
            return new GameCenterSignature
            {
                playerId = gcIdentity.playerId,
                publicKey = gcIdentity.publicKey,
                signature = gcIdentity.signature,
                salt = gcIdentity.salt,
                timestamp = (ulong) gcIdentity.timestamp
            };
        }

        private void LogSuccess(string identityString)
        {
            if (DorberoIdDebug.IsEnabled())
            {
                string logMessage = $"GCIdentity data = {identityString}";
                DorberoIdDebug.LogDebug(logMessage);
            }
        }

        private void LogError(string errorString)
        {
            if (DorberoIdDebug.IsEnabled())
            {
                string logMessage = $"GCIdentity error = {errorString}";
                DorberoIdDebug.LogError(logMessage);
            }
        }
    }
}
