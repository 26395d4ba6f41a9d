// Stand-in for the Google Sign-In plugin (Google): the pending result of a sign-in.
using System;
using System.Collections;
using System.Threading.Tasks;

namespace Google
{
    /// <summary>
    /// Pending until the sign-in answers (or the future is disposed); then holds a result, a
    /// cancellation or a failure status.
    /// </summary>
    public class Future<T>
    {
        private readonly object _lock = new object();
        private bool _pending = true;
        private T _result;
        private GoogleSignInStatusCode _status;

        internal Future()
        {
        }

        public bool Pending
        {
            get
            {
                lock (_lock)
                {
                    return _pending;
                }
            }
        }

        /// <summary>
        /// Drops a pending sign-in: its answer is ignored and the future ends cancelled.
        /// </summary>
        public void Dispose()
        {
            Complete(default(T), GoogleSignInStatusCode.Canceled);
        }

        /// <summary>
        /// A coroutine that waits until the answer is there, then completes the task source.
        /// </summary>
        public IEnumerator WaitForResult(TaskCompletionSource<T> tcs)
        {
            while (Pending)
            {
                yield return null;
            }

            T result;
            GoogleSignInStatusCode status;
            lock (_lock)
            {
                result = _result;
                status = _status;
            }

            if (status == GoogleSignInStatusCode.Success || status == GoogleSignInStatusCode.SuccessCache)
            {
                tcs.TrySetResult(result);
            }
            else if (status == GoogleSignInStatusCode.Canceled)
            {
                tcs.TrySetCanceled();
            }
            else
            {
                tcs.TrySetException(new GoogleSignIn.SignInException(status, "Sign-in failed with status " + status));
            }
        }

        /// <summary>
        /// Sets the answer once; later answers are ignored.
        /// </summary>
        internal void Complete(T result, GoogleSignInStatusCode status)
        {
            lock (_lock)
            {
                if (!_pending)
                    return;
                _result = result;
                _status = status;
                _pending = false;
            }
        }
    }
}
