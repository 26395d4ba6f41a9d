/*
 * A promise of a Facebook token response that starts its request when constructed. A network error
 * opens a cancelable no-connection window, where Retry sends again and Close resolves with the
 * network-error response; any other response resolves at once. Outside the editor, an overlay
 * button is shown while a request is pending, and clicking it calls that request's SendCancelled.
 */
using System;
using UnityEngine;

namespace BackOfficeSDK
{
  internal class FacebookTokenRequestController : Promise<ISocialTokenResponse>
  {
    private readonly IWindowManager _windowManager;
    private readonly FacebookTokenRequest _request;

    public FacebookTokenRequestController(IWindowManager windowManager, FacebookTokenRequest request)
    {
      _windowManager = windowManager;
      _request = request;

      Send();
    }

    private void Send()
    {
      FacebookTokenPromise request = _request.Send();
      
      request.Done(response =>
      {
        if (response.GetStatus() == SocialTokenResponseStatus.NetworkError)
        {
          OpenNoConnectionWindow(() => Resolve(response));
        }
        else
        {
          Resolve(response);
        }
      });

      if (!Application.isEditor)
      {
        ICanvasWindow canvas = _windowManager.Canvas;
        canvas.UpdateOverlayButtonVisibility(true);
        canvas.OverlayButtonClickEvent += request.SendCancelled;

        // Runs when this particular request completes, hiding the button and detaching its cancel
        // handler. Each retry's request adds and removes its own subscription.
        request.Done(() =>
        {
          canvas.UpdateOverlayButtonVisibility(false);
          canvas.OverlayButtonClickEvent -= request.SendCancelled;
        });
      }
    }

    /// <summary>
    /// The callback holds the response of the failed attempt and is invoked only on Close, so
    /// retries keep this promise pending.
    /// </summary>
    private void OpenNoConnectionWindow(Action callback)
    {
      _windowManager.LoadWindow<INoConnectionWindow>("NoConnection").Done(window =>
      {
        NoConnectionWindowController noConnectionWindowController = new NoConnectionWindowController(window, true);

        noConnectionWindowController.Promise.Done(callbackType =>
        {
          if (callbackType == WindowCallbackType.Retry)
          {
            Send();
          }
          else
          {
            callback.Invoke();
          }
        });
      });
    }
  }
}
