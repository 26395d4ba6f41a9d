/*
 * Runs Google Sign-In and turns its result into a GoogleSignInPromise. The constructor sets the
 * library's shared configuration once, asking for an auth code and the email scope. Login signs
 * out first and obtains a sign-in future. A coroutine on the helper object copies the future's
 * result into a task source, and a continuation on that task resolves the promise with a token, a
 * cancellation, a network error or an SDK error code. The callback given to Done disposes the
 * future if it is still pending.
 */
using System.Threading.Tasks;
using Google;
using Google.Impl;
using UnityEngine;

namespace BackOfficeSDK
{
    internal class GoogleSignInService : IGoogleSignInService
    {
        public GoogleSignInService(string webClientId)
        {
            // The configuration is global to the library, so a second service keeps the first
            // client id and only logs an error.
            if (GoogleSignIn.Configuration == null)
            {
                GoogleSignIn.Configuration = new GoogleSignInConfiguration
                {
                    WebClientId = webClientId,
                    RequestAuthCode = true,
                    AdditionalScopes = new string[]
                    {
                        "https://www.googleapis.com/auth/userinfo.email"
                    }
                };
            }
            else
            {
                DorberoIdDebug.LogError("Ignoring new GoogleSignIn Configuration because it has been already set");
            }
        }

        GoogleSignInPromise IGoogleSignInService.Login()
        {
            // Signing out first clears any cached account, so each login starts from a fresh
            // sign-in.
            ClearCache();

            var future = GoogleSignIn.DefaultInstance.GetSignInFuture();
            var taskCompletionSource = new TaskCompletionSource<GoogleSignInUser>();
            // The coroutine completes the task source with the future's result, and the
            // continuation below reacts to it.
            SignInHelperObject.Instance.StartCoroutine(future.WaitForResult(taskCompletionSource));

            var promise = new GoogleSignInPromise();

            promise.Done(() =>
            {
                if (future.Pending)
                    future.Dispose();
            });

            // The continuation runs at once on the thread that completes the task source: the
            // coroutine's, the main thread.
            taskCompletionSource.Task.ContinueWith(task => OnAuthenticationFinished(task, promise),
                TaskContinuationOptions.ExecuteSynchronously);

            return promise;
        }

        private void OnAuthenticationFinished(Task<GoogleSignInUser> task, GoogleSignInPromise promise)
        {
            LogResponse(task);
            
            if (task.IsFaulted)
            {
                var exception = GetTaskError(task);
                // A network-error status becomes a network error; any other fault becomes an SDK
                // error carrying the status as an integer.
                if (exception != null && exception.Status == GoogleSignInStatusCode.NetworkError)
                {
                    promise.SendNetworkError();
                }
                else
                {
                    promise.SendError((int) exception.Status);
                }
            }
            else if (task.IsCanceled)
            {
                promise.SendCancelled();
            }
            else
            {
                promise.SendToken(task.Result.AuthCode);

                // On Android the session is signed out again right after the token is delivered.
                if (Application.platform == RuntimePlatform.Android)
                    ClearCache();
            }
        }

        private void ClearCache()
        {
            GoogleSignIn.DefaultInstance.SignOut();
        }

        private void LogResponse(Task<GoogleSignInUser> task)
        {
            if (DorberoIdDebug.IsEnabled())
            {
                if (task.IsFaulted)
                {
                    var exception = GetTaskError(task);
                    if (exception != null)
                    {
                        string message = $"GoogleSignIn Failed Status: {exception.Status} Message: {exception.Message}";
                        DorberoIdDebug.LogError(message);
                    }
                    else
                    {
                        string message = $"GoogleSignIn Got Unexpected Exception?!? {task.Exception}";
                        DorberoIdDebug.LogError(message);
                    }
                }
                else if (task.IsCanceled)
                {
                    DorberoIdDebug.LogDebug("GoogleSignIn Cancelled");
                }
                else
                {
                    var result = task.Result;
                    string message = $"GoogleSignIn Success User Name: {result.DisplayName}";
                    DorberoIdDebug.LogDebug(message);
                }
            }
        }

        private GoogleSignIn.SignInException GetTaskError(Task<GoogleSignInUser> task)
        {
            // Returns the first inner exception cast to SignInException, or null when there are
            // none; later exceptions are ignored.
            foreach (var currentException in task.Exception.InnerExceptions)
            {
                return (GoogleSignIn.SignInException) currentException;
            }

            return null;
        }
    }
}
