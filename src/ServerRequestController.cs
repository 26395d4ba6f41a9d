/*
 * Sends a server request as soon as it is constructed and reports the outcome through two
 * promises, showing an error or no-connection window first when needed. ErrorPromise resolves on a
 * failure. ResultPromise resolves at once on success, or after the user dismisses the window on
 * failure. On a connection failure the user can retry, which resends the same request and leaves
 * both promises pending.
 */
using System;

namespace BackOfficeSDK
{
    internal class ServerRequestController<T>
    {
        private readonly IWindowManager _windowManager;
        private readonly IServerRequest<T> _serverRequest;
        private readonly bool _cancelable;

        private readonly Promise<ServerResponse<T>> _resultPromise = new Promise<ServerResponse<T>>();
        private readonly Promise<ServerResponse<T>> _errorPromise = new Promise<ServerResponse<T>>();

        public ServerRequestController(IWindowManager windowManager, IServerRequest<T> serverRequest, bool cancelable)
        {
            _windowManager = windowManager;
            _serverRequest = serverRequest;
            _cancelable = cancelable;
            Send();
        }

        public IPromise<ServerResponse<T>> ResultPromise
        {
            get
            {
                return _resultPromise;
            }
        }

        public IPromise<ServerResponse<T>> ErrorPromise
        {
            get
            {
                return _errorPromise;
            }
        }

        private void Send()
        {
            IPromise<ServerResponse<T>> promise = _serverRequest.Send();
            promise.Done(response =>
            {
                if (response.internalClientError != null)
                {
                    // For a client error, ErrorPromise resolves before the window loads, while
                    // ResultPromise waits until the error window's promise completes.
                    _errorPromise.Resolve(response);
                    OpenErrorWindow(response.internalClientError, () => _resultPromise.Resolve(response));
                }
                else if (response.isError)
                {
                    // A connection failure resolves nothing until the user chooses. Retry calls
                    // Send again, and any other choice resolves ErrorPromise and then
                    // ResultPromise with the failed response.
                    OpenNoConnectionWindow(() =>
                    {
                        _errorPromise.Resolve(response);
                        _resultPromise.Resolve(response);
                    });
                }
                else
                {
                    _resultPromise.Resolve(response);
                }
            });
        }

        private void OpenErrorWindow(ErrorData errorData, Action callback)
        {
            _windowManager.LoadWindow<IErrorWindow>("ErrorWindow").Done(window =>
            {
                var ctl = new ErrorWindowController(window, errorData);
                ctl.Promise.Done(callback);
            });
        }

        private void OpenNoConnectionWindow(Action callback)
        {
            _windowManager.LoadWindow<INoConnectionWindow>("NoConnection").Done(window =>
            {
                var ctl = new NoConnectionWindowController(window, _cancelable);
                ctl.Promise.Done(callbackType =>
                {
                    if (callbackType == WindowCallbackType.Retry)
                    {
                        Send();
                    }
                    else
                    {
                        callback();
                    }
                });
            });
        }
    }
}
