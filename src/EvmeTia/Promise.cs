using UnityEngine;
using UnityEngine.Networking;
using System;

namespace EvmeTia
{
    /// <summary>
    /// One-shot promise. Handlers added before Resolve run once when it resolves, and handlers
    /// added after it run at once with the stored result.
    /// </summary>
    internal class Promise<T>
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
                // Handlers are kept in a multicast delegate, so they run in the order they were
                // added.
                resolveHandlers += onResolved;
            }
        }

        public void Resolve(T result)
        {
            // Only the first Resolve counts, and later calls are ignored so handlers never run
            // twice.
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

            // Handlers are dropped after running because later Done calls use the stored result
            // directly.
            resolveHandlers = null;
        }

    }
}
