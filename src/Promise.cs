/*
 * A single-use promise. Done queues handlers until Resolve stores the value, runs them once and
 * drops them. Done called after that runs the handler at once with the stored value. Later Resolve
 * calls are ignored. The untyped Promise reuses Promise<bool> and resolves it with true.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;

namespace BackOfficeSDK
{
    internal class Promise<T> : IPromise<T>
    {
        private bool isResolved = false;
        private T result;
        private Action<T> resolveHandlers;

        public Promise()
        {
        }

        public void Done(Action<T> onResolved)
        {
            if (isResolved)
            {
                onResolved.Invoke(result);
            }
            else
            {
                resolveHandlers += onResolved;
            }
        }

        public void Done(Action onResolved)
        {
            // Wraps the handler that takes no argument so it goes through the same queue or
            // immediate call.
            Done(result => onResolved());
        }

        public void Resolve(T result)
        {
            if (isResolved)
            {
                return;
            }

            isResolved = true;
            this.result = result;

            if (resolveHandlers != null)
            {
                resolveHandlers(this.result);
            }

            // Clearing the delegate releases the handlers; any later Done call takes the immediate
            // path instead.
            resolveHandlers = null;
        }

    }
}

namespace BackOfficeSDK
{
    /// <summary>
    /// A result that comes later; Done handlers run once it is there.
    /// </summary>
    public interface IPromise<T>
    {
        void Done(Action<T> onResolved);

        void Done(Action onResolved);
    }

    public interface IPromise
    {
        void Done(Action onResolved);
    }

    /// <summary>
    /// One-shot promise without a result.
    /// </summary>
    internal class Promise : IPromise
    {
        private readonly Promise<bool> _promise = new Promise<bool>();

        public void Done(Action onResolved)
        {
            _promise.Done(onResolved);
        }

        public void Resolve()
        {
            _promise.Resolve(true);
        }
    }
}
