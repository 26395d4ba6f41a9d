// Stand-in for the Google Sign-In plugin (Google): the sign-in entry point; signs in SignInHost.GoogleAccount.
using System;
using System.Collections;
using Google.Impl;
using SignInStandIns;

namespace Google
{
    /// <summary>
    /// GetSignInFuture answers on the next frame: the account set in SignInHost.GoogleAccount when
    /// the sign-in starts signs in (an auth code when Configuration.RequestAuthCode is set); none
    /// means the player cancelled.
    /// </summary>
    public class GoogleSignIn
    {
        private static readonly object InstanceLock = new object();
        private static GoogleSignIn _defaultInstance;

        private GoogleSignIn()
        {
        }

        public static GoogleSignInConfiguration Configuration { get; set; }

        public static GoogleSignIn DefaultInstance
        {
            get
            {
                lock (InstanceLock)
                {
                    if (_defaultInstance == null)
                        _defaultInstance = new GoogleSignIn();
                    return _defaultInstance;
                }
            }
        }

        public Future<GoogleSignInUser> GetSignInFuture()
        {
            var future = new Future<GoogleSignInUser>();
            string account = SignInHost.GoogleAccount;
            bool requestAuthCode = Configuration != null && Configuration.RequestAuthCode;
            SignInHelperObject.Instance.StartCoroutine(AnswerNextFrame(future, account, requestAuthCode));
            return future;
        }

        /// <summary>
        /// The stand-in caches no account between sign-ins, so there is nothing to forget.
        /// </summary>
        public void SignOut()
        {
        }

        private IEnumerator AnswerNextFrame(Future<GoogleSignInUser> future, string account, bool requestAuthCode)
        {
            yield return null;

            if (!future.Pending)
                yield break;

            if (account != null)
            {
                var user = new GoogleSignInUser
                {
                    AuthCode = requestAuthCode ? "google-code:" + account : null,
                    DisplayName = account
                };
                future.Complete(user, GoogleSignInStatusCode.Success);
            }
            else
            {
                future.Complete(null, GoogleSignInStatusCode.Canceled);
            }
        }

        public class SignInException : Exception
        {
            public SignInException(GoogleSignInStatusCode status, string message)
                : base(message)
            {
                Status = status;
            }

            public GoogleSignInStatusCode Status { get; }
        }
    }
}
