/*
 * Runs one Sign in with Apple login and resolves the promise with a social token response. The
 * constructor switches the shared updater component on, starts the login with the email option,
 * and hands Done a callback that switches the updater off again, so the updater is on only around
 * a request. A successful login resolves with the credential's authorization code decoded as UTF-8
 * text, and a login error resolves with the Apple error code. Debug logging happens first on both
 * paths.
 */
using AppleAuth;
using AppleAuth.Enums;
using AppleAuth.Interfaces;
using UnityEngine;

namespace BackOfficeSDK
{
    internal class AppleSignInRequest : Promise<ISocialTokenResponse>
    {
        public AppleSignInRequest(IAppleAuthManager appleAuthManager, AppleAuthManagerUpdater updater)
        {
            updater.enabled = true;

            var loginArgs = new AppleAuthLoginArgs(LoginOptions.IncludeEmail);
            appleAuthManager.LoginWithAppleId(loginArgs,
                OnLoginSuccess,
                OnLoginError);

            Done(() => { updater.enabled = false; });
        }

        private void OnLoginSuccess(ICredential credential)
        {
            LogReceivedCredentials(credential);
            string authorizationCode = null;
            // Only an Apple ID credential carries an authorization code; any other credential type
            // leaves authorizationCode null and falls to the internal-error response below.
            if (credential is IAppleIDCredential appleIdCredential)
            {
                var authCode = appleIdCredential.AuthorizationCode;
                // The code arrives as bytes, and a null byte array is treated like a missing code.
                if (authCode != null)
                    authorizationCode = System.Text.Encoding.UTF8.GetString(authCode);
            }

            if (authorizationCode != null)
            {
                Resolve(SocialTokenResponse.CreateSuccessfulResponse(authorizationCode));
            }
            else
            {
                Resolve(SocialTokenResponse.CreateInternalSdkErrorResponse());
            }
        }

        private void OnLoginError(IAppleError error)
        {
            LogReceivedError(error);
            // The Apple error code is passed on unchanged as the social SDK error code.
            Resolve(SocialTokenResponse.CreateSocialSdkErrorResponse(error.Code));
        }

        private void LogReceivedCredentials(ICredential credential)
        {
            // Nothing is built or logged unless SDK debugging is enabled; Apple ID credentials
            // also log email and real-user status.
            if (DorberoIdDebug.IsEnabled())
            {
                if (credential is IAppleIDCredential appleIdCredential)
                {
                    var email = appleIdCredential.Email;
                    var realUserStatus = appleIdCredential.RealUserStatus;
                    
                    string message =
                        $"AppleSignIn Success User: {credential.User} Email: {email} Status: {realUserStatus}";
                    DorberoIdDebug.LogDebug(message);
                }
                else if (credential is IPasswordCredential passwordCredential)
                {
                    string message =
                        $"AppleSignIn Success User: {credential.User}";
                    DorberoIdDebug.LogDebug(message);
                }
                else
                {
                    string message =
                        $"AppleSignIn Success User: {credential.User}";
                    DorberoIdDebug.LogDebug(message);
                }
            }
        }

        private void LogReceivedError(IAppleError error)
        {
            if (DorberoIdDebug.IsEnabled())
            {
                string logMessage =
                    $"AppleSignIn Error Code: {error.Code} Reason: {error.LocalizedFailureReason} Description: {error.LocalizedDescription}";
                DorberoIdDebug.LogError(logMessage);
            }
        }
    }
}
