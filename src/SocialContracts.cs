/*
 * Defines the contracts for sign-in services. ILoginServiceController ties one service's token
 * fetch to the server requests that authenticate with it, link it or unlink it. That fetch
 * resolves with an ISocialTokenResponse holding a status, a token and an error code. The
 * per-service interfaces each expose a login call, and IUserAppsService checks whether an app is
 * installed and opens it.
 */
using System.Collections.Generic;

namespace BackOfficeSDK
{
    internal enum SocialTokenResponseStatus
    {
        Success,
        Canceled,
        SocialSdkError,
        NetworkError,
        InternalSdkError
    }

    internal interface ISocialTokenResponse
    {
        SocialTokenResponseStatus GetStatus();

        string GetToken();

        /// <summary>
        /// The code is a long, the same type as ErrorEvent.thirdPartySdkErrorCode.
        /// </summary>
        long GetErrorCode();
    }

    /// <summary>
    /// One sign-in service offered on the login screens and in the settings.
    /// </summary>
    internal interface ILoginServiceController
    {
        string GetServiceType();

        IPromise<ISocialTokenResponse> GetLinkToken();

        IServerRequest<ServiceAuthResponseData> Auth(string linkToken);

        IServerRequest<UserServiceData> LinkService(string linkToken);

        IServerRequest<object> UnlinkService(string id);

        void SignOut();

        bool IsAvailable();
    }

    internal interface ISocialLoginFactory
    {
        /// <summary>
        /// Returns one controller per service, built for the given overlay.
        /// </summary>
        List<ILoginServiceController> CreateLoginControllers(OverlayController overlay);
    }

    internal interface IAppleSignInService
    {
        IPromise<ISocialTokenResponse> Login();
    }

    internal interface IGoogleSignInService
    {
        GoogleSignInPromise Login();
    }

    internal interface IGooglePlayLoginService
    {
        IPromise<ISocialTokenResponse> Login();

        void SignOut();
    }

    internal interface IGameCenterLoginService
    {
        IPromise<GameCenterCredentialsResponse> Login();
    }

    internal interface IUserAppsService
    {
        bool IsAppInstalled(UserApplicationData app);

        void OpenApp(UserApplicationData app);
    }
}
