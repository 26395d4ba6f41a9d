/*
 * A promise of a Google Play token response that starts a login when constructed. A network error
 * opens a cancelable no-connection window, where Retry runs Send again and Close resolves with the
 * network-error response. Any other status resolves at once. Unlike the Facebook and Google
 * sign-in controllers, it shows no overlay cancel button.
 */
using System;
using UnityEngine;

namespace BackOfficeSDK
{
  internal class GooglePlayLoginRequestController : Promise<ISocialTokenResponse>
  {
    private readonly IWindowManager _windowManager;
    private readonly IGooglePlayLoginService _googlePlayLoginService;

    public GooglePlayLoginRequestController(IWindowManager windowManager, IGooglePlayLoginService googlePlayLoginService)
    {
      _windowManager = windowManager;
      _googlePlayLoginService = googlePlayLoginService;

      Send();
    }

    private void Send()
    {
      IPromise<ISocialTokenResponse> request = _googlePlayLoginService.Login();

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
    }

    /// <summary>
    /// The callback holds the response of the failed attempt and runs only on Close. Retry leaves
    /// this promise pending for the next attempt.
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
