/*
 * A promise of a Google sign-in token response that starts a login when constructed. A network
 * error opens a cancelable no-connection window, where Retry sends again and Close resolves with
 * that error. Other responses resolve immediately. While each request is pending, an overlay
 * button is shown that calls SendCancelled on click, in the editor as well.
 */
using System;
using UnityEngine;

namespace BackOfficeSDK
{
  internal class GoogleSignInRequestController : Promise<ISocialTokenResponse>
  {
    private readonly IWindowManager _windowManager;
    private readonly IGoogleSignInService _googleSignInService;
    
    public GoogleSignInRequestController(IWindowManager windowManager, IGoogleSignInService googleSignInService)
    {
      _windowManager = windowManager;
      _googleSignInService = googleSignInService;

      Send();
    }

    private void Send()
    {
      GoogleSignInPromise request = _googleSignInService.Login();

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
      
      ICanvasWindow canvas = _windowManager.Canvas;
      canvas.UpdateOverlayButtonVisibility(true);
      canvas.OverlayButtonClickEvent += request.SendCancelled;

      // Runs when this particular request completes, hiding the button and detaching its handler.
      // A retry adds and removes its own handler.
      request.Done(() =>
      {
        canvas.UpdateOverlayButtonVisibility(false);
        canvas.OverlayButtonClickEvent -= request.SendCancelled;
      });
    }

    /// <summary>
    /// The callback holds the failed response and is invoked only on Close, so retries keep this
    /// promise pending.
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
