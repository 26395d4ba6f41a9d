// Stand-in for the Apple sign-in plugin (AppleAuth): the auth manager; signs in SignInHost.AppleAccount and answers from Update().
using System;
using System.Collections.Generic;
using System.Text;
using AppleAuth.Enums;
using AppleAuth.Interfaces;
using AppleAuth.IOS.NativeMessages;
using SignInStandIns;
using UnityEngine;

namespace AppleAuth
{
    public interface IAppleAuthManager
    {
        void LoginWithAppleId(AppleAuthLoginArgs loginArgs, Action<ICredential> successCallback, Action<IAppleError> errorCallback);
        void Update();
    }

    /// <summary>
    /// A login started with LoginWithAppleId is answered by the next Update() call, as the native
    /// plugin's queued callbacks are. The account is the one set in SignInHost.AppleAccount when
    /// the login starts; none means the player cancelled (error 1001).
    /// </summary>
    public class AppleAuthManager : IAppleAuthManager
    {
        /// <summary>
        /// ASAuthorizationErrorCanceled.
        /// </summary>
        private const int CANCELED_ERROR_CODE = 1001;

        private readonly PayloadDeserializer _payloadDeserializer;
        private readonly Queue<Action> _pendingCallbacks = new Queue<Action>();
        private readonly object _lock = new object();

        public AppleAuthManager(PayloadDeserializer payloadDeserializer)
        {
            _payloadDeserializer = payloadDeserializer;
        }

        /// <summary>
        /// Sign in with Apple runs on iOS and macOS only.
        /// </summary>
        public static bool IsCurrentPlatformSupported
        {
            get
            {
                RuntimePlatform platform = Application.platform;
                return platform == RuntimePlatform.IPhonePlayer
                    || platform == RuntimePlatform.OSXPlayer
                    || platform == RuntimePlatform.OSXEditor;
            }
        }

        public void LoginWithAppleId(AppleAuthLoginArgs loginArgs, Action<ICredential> successCallback, Action<IAppleError> errorCallback)
        {
            string account = SignInHost.AppleAccount;
            Action answer;
            if (account != null)
            {
                // User is the account itself and the authorization code is always the bytes of
                // "apple-code:" plus the account, the same on every login, whereas Apple returns
                // an opaque user identifier and a fresh single-use code; the email is given on
                // every login that asks for IncludeEmail, while Apple sends it only on the first
                // authorization.
                var credential = new AppleIdCredential(
                    account,
                    Encoding.UTF8.GetBytes("apple-code:" + account),
                    (loginArgs.Options & LoginOptions.IncludeEmail) != 0 ? account : null,
                    RealUserStatus.LikelyReal);
                answer = () =>
                {
                    if (successCallback != null)
                        successCallback(credential);
                };
            }
            else
            {
                var error = new AppleError(
                    CANCELED_ERROR_CODE,
                    "The operation couldn't be completed. (com.apple.AuthenticationServices.AuthorizationError error 1001.)",
                    "The user canceled the authorization attempt.");
                answer = () =>
                {
                    if (errorCallback != null)
                        errorCallback(error);
                };
            }

            lock (_lock)
            {
                _pendingCallbacks.Enqueue(answer);
            }
        }

        /// <summary>
        /// Delivers the answers queued before this call.
        /// </summary>
        public void Update()
        {
            Action[] callbacks;
            lock (_lock)
            {
                if (_pendingCallbacks.Count == 0)
                    return;
                callbacks = _pendingCallbacks.ToArray();
                _pendingCallbacks.Clear();
            }

            foreach (Action callback in callbacks)
            {
                callback();
            }
        }

        private class AppleIdCredential : IAppleIDCredential
        {
            public AppleIdCredential(string user, byte[] authorizationCode, string email, RealUserStatus realUserStatus)
            {
                User = user;
                AuthorizationCode = authorizationCode;
                Email = email;
                RealUserStatus = realUserStatus;
            }

            public string User { get; }
            public byte[] AuthorizationCode { get; }
            public string Email { get; }
            public RealUserStatus RealUserStatus { get; }
        }

        private class AppleError : IAppleError
        {
            public AppleError(int code, string localizedDescription, string localizedFailureReason)
            {
                Code = code;
                LocalizedDescription = localizedDescription;
                LocalizedFailureReason = localizedFailureReason;
            }

            public int Code { get; }
            public string LocalizedDescription { get; }
            public string LocalizedFailureReason { get; }
        }
    }
}
