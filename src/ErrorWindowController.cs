/*
 * Opens an error window showing the given code and message. Its Promise resolves once the close
 * button is clicked, after the click handler is detached and the window is closed.
 */
namespace BackOfficeSDK
{
  internal class ErrorWindowController
  {
    private readonly IErrorWindow _errorWindow;
    private readonly Promise _promise = new Promise();

    public ErrorWindowController(IErrorWindow errorWindow, ErrorData errorData)
    {
      _errorWindow = errorWindow;
      _errorWindow.Open();
      _errorWindow.UpdateText(errorData.code, errorData.msg);
      _errorWindow.CloseButtonClickEvent += OnCloseButtonClick;
    }

    /// <summary>
    /// Resolves with no value when the user closes the window, so callers can chain the next step
    /// after it.
    /// </summary>
    public IPromise Promise
    {
      get { return _promise; }
    }

    private void OnCloseButtonClick()
    {
      _errorWindow.CloseButtonClickEvent -= OnCloseButtonClick;
      _errorWindow.Close();
      _promise.Resolve();
    }
  }
}
