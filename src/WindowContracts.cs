/*
 * Defines the contracts between the overlay's controllers and its windows. IWindowManager loads
 * windows by key and says whether the login screen is split. IWindow gives every window open,
 * close and forced close, plus promises for its open animation and its disabling. Each window
 * interface adds the click events it raises and the setters for what it shows. The window classes
 * store that state in fields and raise a click only when the state allows it, so callers drive a
 * screen through the setters and react to the events.
 */
using System;
using System.Collections.Generic;

namespace BackOfficeSDK
{
    internal enum WindowCallbackType
    {
        Retry,
        Close
    }

    /// <summary>
    /// Sets how an app entry is offered in MainWindow: Current gets no button, Installed can be
    /// opened and NotInstalled can be installed.
    /// </summary>
    internal enum ApplicationType
    {
        Current,
        Installed,
        NotInstalled
    }

    internal interface ICanvasManager
    {
        IWindowManager GetCurrentWindowManager();
    }

    /// <summary>
    /// Loads the overlay's windows by key; each key's window is made once and handed back after.
    /// </summary>
    internal interface IWindowManager
    {
        ICanvasWindow Canvas { get; }

        /// <summary>
        /// WindowManager resolves with GetComponent&lt;T&gt; on the object made for the key, so a T
        /// not present on that object resolves as null.
        /// </summary>
        IPromise<T> LoadWindow<T>(string key) where T : class;

        IPromise<IWindow> LoadWindow(string key);

        /// <summary>
        /// WindowManager also stores the result in Canvas before the caller's handler runs.
        /// </summary>
        IPromise<ICanvasWindow> LoadCanvas();

        /// <summary>
        /// True when the number of services is more than WindowManager's servicesBesideEmail. With
        /// 2 beside the email, 3 services split the login screen and 2 do not.
        /// </summary>
        bool ShouldLoginScreenBeSplitted(int linkServicesNumber);
    }

    internal interface IResourceMapper
    {
        string GetResourcePath(string key);
    }

    internal interface IWindow
    {
        void Open();

        void Close();

        void ForceClose();

        IPromise GetOpenAnimationPromise();

        IPromise GetDisablePromise();
    }

    internal interface ICanvasWindow : IWindow
    {
        event Action QuitButtonClickEvent;
        event Action EcsapeButtonClickEvent;
        event Action OverlayButtonClickEvent;

        void UpdateOverlayButtonVisibility(bool visible);
    }

    internal interface IHeaderWindow : IWindow
    {
        event Action BackButtonClickEvent;
        event Action QuitButtonClickEvent;

        void ShowBackButton();

        void HideBackButton();

        void UpdateEmail(string email);

        void HideEmail();
    }

    /// <summary>
    /// The service buttons shared by both login windows.
    /// </summary>
    internal interface IAuthView
    {
        event Action<string> ConnectViaServiceButtonClickEvent;

        void UpdateServiceButtonVisibility(List<string> serviceTypes);

        void UpdateVisibility(bool visible);

        void StartServiceAuthLoading(string serviceType);

        void FinishServiceAuthLoading(string serviceType);
    }

    internal interface IAccountSelectionWindow : IWindow
    {
        event Action<string> SelectAccountButtonClickEvent;
        event Action<string> RemoveAccountButtonClickEvent;
        event Action ConnectAccountButtonClickEvent;
        event Action PlayGuestButtonClickEvent;

        void SetCurrentAccount(InternalAccount account);

        void AddSavedAccount(string email);

        void RemoveSavedAccount(string email);

        void StartAccountLoading(string email);

        void FinishAccountLoading(string email);

        void StartGuestLoading();

        void FinishGuestLoading();
    }

    internal interface ICodeEnteringWindow : IWindow
    {
        event Action CancelButtonClickEvent;
        event Action<uint> SubmitCodeButtonClickEvent;

        void UpdateEmail(string email);

        void StartCodeSubmitLoading();

        void FinishCodeSubmitLoading();
    }

    /// <summary>
    /// Both login windows expose AuthView for the service buttons, and in both,
    /// EnableButtons(false) makes their own click handlers drop clicks.
    /// </summary>
    internal interface IEmailOrFacebookWindow : IWindow
    {
        event Action ConnectViaEmailButtonClickEvent;

        IAuthView AuthView { get; }

        void EnableButtons(bool enabled);
    }

    internal interface ILoginWithEmailWindow : IWindow
    {
        event Action CancelButtonClickEvent;
        event Action<string> SubmitEmailButtonClickEvent;

        IAuthView AuthView { get; }

        void UpdateEmail(string email);

        void UpdateLinkTokenErrorStatus(AuthLinkToken linkToken);

        void UpdateBackButtonVisibility(bool visible);

        void StartEmailSubmitLoading();

        void FinishEmailSubmitLoading();

        void EnableButtons(bool enabled);
    }

    internal interface IMainWindow : IWindow
    {
        event Action SettingsButtonClickEvent;
        event Action SignOutButtonClickEvent;
        event Action<short> OpenAppButtonClickEvent;
        event Action<short> InstallButtonClickEvent;

        /// <summary>
        /// MainWindow ignores null application data.
        /// </summary>
        void AddToMyApps(UserApplicationData application, ApplicationType type);

        void AddToOtherApps(UserApplicationData application, ApplicationType type);
    }

    internal interface ISettingsWindow : IWindow
    {
        event Action<string> LinkServiceButtonClickEvent;
        event Action<UserServiceData> UnlinkServiceButtonClickEvent;

        void UpdateMyApp(UserApplicationData application);

        /// <summary>
        /// SettingsWindow copies both lists, so the caller may change or reuse them afterwards.
        /// </summary>
        void UpdateServices(List<UserServiceData> links, List<string> supportedServices);

        void AddService(UserServiceData service);

        void RemoveService(UserServiceData service);

        void StartLinkLoading(string serviceType);

        /// <summary>
        /// In SettingsWindow, a finish call clears loading only when its type or id matches the one
        /// last started, so out-of-order calls leave the later load showing.
        /// </summary>
        void FinishLinkLoading(string serviceType);

        void StartUnlinkLoading(UserServiceData service);

        void FinishUnlinkLoading(UserServiceData service);
    }

    internal interface ISignOutWindow : IWindow
    {
        event Action CancelButtonClickEvent;
        event Action SwitchAccountButtonClickEvent;

        void UpdateEmail(string email);
    }

    internal interface ISuccessfulConnectionWindow : IWindow
    {
        event Action AcceptButtonClickEvent;
    }

    internal interface INoConnectionWindow : IWindow
    {
        event Action RetryButtonClickEvent;
        event Action CloseButtonClickEvent;

        /// <summary>
        /// Controls only whether close clicks pass; retry clicks pass in either case.
        /// </summary>
        void SetCancelable(bool cancelable);
    }

    internal interface IErrorWindow : IWindow
    {
        event Action CloseButtonClickEvent;

        void UpdateText(int code, string message);
    }
}
