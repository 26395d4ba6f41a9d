/*
 * Declares the internal contracts that the DorberoId service is built on: analytics, the factory
 * of its parts, overlay states and auth listeners. It also declares the public listener, callback
 * and result types the game sees. DorberoIdService takes each part from the factory once, in its
 * constructor.
 */
namespace BackOfficeSDK
{
    internal enum AnalyticsWindowType
    {
        GameWindow,
        LoginWindow,
        ProfileWindow,
        SettingsWindow,
        SignOutWindow
    }

    internal interface IDorberoIdAnalytics
    {
        void SetAccount(Account account);

        void OnClick();

        void OnOverlayOpen();

        void OnConnectWindowAction(string triggerId);

        void OnSignInCompleted(string triggerId, bool success);

        void OnWindowClickAction(AnalyticsWindowType windowType, string triggerId, string gameName);

        void OnSignOutCompleted(AnalyticsWindowType windowType, bool success);

        void OnLinkClickAction(string triggerId);

        void OnUnlinkClickAction(string triggerId);

        void OnLinkCompleted(string triggerId, bool success);

        void OnUnlinkCompleted(string triggerId, bool success);

        void OnError(ErrorEvent errorEvent);
    }

    /// <summary>
    /// DorberoIdService calls each of these once when it is constructed, and hands the canvas
    /// manager straight to the OverlayController.
    /// </summary>
    internal interface IDorberoIdFactory
    {
        DorberoIdLocalStorage CreateLocalStorage(bool isProduction);

        ICanvasManager CreateCanvasManager();

        DorberoIdServer CreateServer(short applicationId, bool isProduction);

        IUserAppsService CreateUserAppsService();

        ISocialLoginFactory CreateSocialLoginFactory();

        IDorberoIdAnalytics CreateAnalyticsService();
    }

    internal interface IOverlayState
    {
        /// <summary>
        /// A state is entered with the controller that runs it, so the state can act on the
        /// overlay.
        /// </summary>
        void OnEnterState(OverlayController overlay);

        void OnExitState();

        IPromise GetExitPromise();
    }

    internal interface IAuthControllerListener
    {
        void StartAuthLoading();

        void FinishAuthLoading();

        void AuthSuccess(UserResponseData userResponseData);

        void ServiceNotLinked(AuthLinkToken linkToken);
    }

    /// <summary>
    /// What the game hears from the overlay.
    /// </summary>
    public interface IDorberoIdOverlayListener
    {
        void OnOverlayClosed(Account account);

        void OnOverlayError(string error);

        /// <summary>
        /// The game signs in to Facebook and answers through the callback.
        /// </summary>
        void OnFacebookLoginRequired(IFacebookTokenCallback callback);

        void OnFacebookUnlinked();

        void OnGooglePlayGamesUnlinked();
    }

    public interface IFacebookTokenCallback
    {
        /// <summary>
        /// The example's listener calls SendToken for a non-empty token read from input and
        /// SendCancelled for an empty or missing one.
        /// </summary>
        void SendToken(string token);

        void SendCancelled();

        void SendError();
    }

    /// <summary>
    /// Server error codes the code entering screen handles.
    /// </summary>
    internal enum InternalSDKError
    {
        /// <summary>
        /// Tying the values to DorberoIdConstants lets a server error code be compared with or cast
        /// to these members directly.
        /// </summary>
        CodeIsInvalid = DorberoIdConstants.ERROR_CODE_NOT_VALID,
        ConfirmationCodeExpired = DorberoIdConstants.ERROR_CODE_EXPIRED
    }

    public enum LinkServiceResultType
    {
        Success,
        NetworkError,
        InternalServerError,
        DorberoIdInitRequired,
        DorberoIdTokenExpired,
        ServiceAlreadyLinkedToAnotherUser,
        ServiceNotLinkedToAnyAccount,
        FacebookTokenIsNotValid,
        GooglePlayTokenIsNotValid
    }
}
