/*
 * A promise of Game Center credentials that calls the login service when constructed. A
 * network-error status opens a cancelable no-connection window. There, Retry calls Send again with
 * a new login request and Close resolves with the network-error response. Any other status
 * resolves immediately.
 */
using System;
using UnityEngine;

namespace BackOfficeSDK
{
  internal class GameCenterLoginRequestController : Promise<GameCenterCredentialsResponse>
  {
    private readonly IWindowManager _windowManager;
    private readonly IGameCenterLoginService _gameCenterLoginService;

    public GameCenterLoginRequestController(IWindowManager windowManager, IGameCenterLoginService gameCenterLoginService)
    {
      _windowManager = windowManager;
      _gameCenterLoginService = gameCenterLoginService;

      Send();
    }

    private void Send()
    {
      IPromise<GameCenterCredentialsResponse> request = _gameCenterLoginService.Login();
      
      request.Done(response =>
      {
        if (response.status == SocialTokenResponseStatus.NetworkError)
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
    /// The window is loaded through the window manager, so the choice arrives later. Until the user
    /// picks Close, this promise stays unresolved.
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
