/*
 * Opens a no-connection window and sets whether it can be canceled. Promise resolves with Retry or
 * Close, depending on which button is clicked first.
 */
namespace BackOfficeSDK
{
  internal class NoConnectionWindowController
  {
    private readonly INoConnectionWindow _noConnectionWindow;
    private readonly Promise<WindowCallbackType> _promise = new Promise<WindowCallbackType>();

    public NoConnectionWindowController(INoConnectionWindow noConnectionWindow, bool cancelable)
    {
      _noConnectionWindow = noConnectionWindow;
      _noConnectionWindow.Open();
      _noConnectionWindow.SetCancelable(cancelable);
      
      _noConnectionWindow.RetryButtonClickEvent += OnRetryButtonClick;
      _noConnectionWindow.CloseButtonClickEvent += OnCloseButtonClick;
    }

    public IPromise<WindowCallbackType> Promise
    {
      get { return _promise; }
    }

    private void OnRetryButtonClick()
    {
      CloseWindow();
      _promise.Resolve(WindowCallbackType.Retry);
    }

    private void OnCloseButtonClick()
    {
      CloseWindow();
      _promise.Resolve(WindowCallbackType.Close);
    }

    /// <summary>
    /// Both handlers are detached before the window closes, so only the first click resolves the
    /// promise and later button events are not received.
    /// </summary>
    private void CloseWindow()
    {
      _noConnectionWindow.RetryButtonClickEvent -= OnRetryButtonClick;
      _noConnectionWindow.CloseButtonClickEvent -= OnCloseButtonClick;
      _noConnectionWindow.Close();
    }
  }
}
