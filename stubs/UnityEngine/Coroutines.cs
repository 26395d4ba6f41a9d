// Stand-in for the Unity engine (UnityEngine): coroutines, yield instructions and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// A running coroutine: a stack of routines (a yielded IEnumerator runs nested on top) and what
    /// the top one waits for.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        private readonly Stack<IEnumerator> _routines = new Stack<IEnumerator>();
        private object _waitingFor;
        private double _resumeTime;

        // The first frame in which the coroutine may go on.
        internal long ResumeFrame;

        private volatile bool _finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            _routines.Push(routine);
        }

        internal bool Finished
        {
            get { return _finished; }
            set { _finished = value; }
        }

        internal bool IsReady()
        {
            if (_finished || UnityHost.FrameCount < ResumeFrame)
            {
                return false;
            }
            if (_waitingFor is WaitForSeconds)
            {
                return UnityHost.Now >= _resumeTime;
            }
            if (_waitingFor is AsyncOperation operation)
            {
                return operation.isDone;
            }
            // null, WaitForEndOfFrame or any other value: the next frame.
            return true;
        }

        /// <summary>
        /// Runs the routine up to its next yield. A finished nested routine hands back to the one
        /// below it at once.
        /// </summary>
        internal void Advance()
        {
            while (!_finished)
            {
                if (Owner.destroyed || Owner.gameObjectValue == null || !Owner.gameObjectValue.activeInHierarchy)
                {
                    _finished = true;
                    return;
                }

                IEnumerator routine = _routines.Peek();
                bool moved;
                try
                {
                    moved = routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    _finished = true;
                    return;
                }
                if (_finished)
                {
                    return;
                }
                if (!moved)
                {
                    _routines.Pop();
                    if (_routines.Count == 0)
                    {
                        _finished = true;
                        return;
                    }
                    continue;
                }

                object current = routine.Current;
                if (current is IEnumerator nested)
                {
                    _routines.Push(nested);
                    continue;
                }
                _waitingFor = current;
                ResumeFrame = UnityHost.FrameCount + 1;
                if (current is WaitForSeconds wait)
                {
                    _resumeTime = UnityHost.Now + wait.seconds;
                }
                return;
            }
        }
    }

    /// <summary>
    /// Work that finishes in a later frame. isDone turns true and completed is raised in the frame
    /// that finishes it.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        private volatile bool _isDone;
        private Action<AsyncOperation> _completed;

        internal AsyncOperation()
        {
        }

        public bool isDone
        {
            get { return _isDone; }
        }

        /// <summary>
        /// A handler added to a finished operation is called at once.
        /// </summary>
        public event Action<AsyncOperation> completed
        {
            add
            {
                bool done;
                lock (UnityHost.Sync)
                {
                    done = _isDone;
                    if (!done)
                    {
                        _completed += value;
                    }
                }
                if (done && value != null)
                {
                    value(this);
                }
            }
            remove
            {
                lock (UnityHost.Sync)
                {
                    _completed -= value;
                }
            }
        }

        // Asked by the frame loop (under the engine lock) whether the work is over.
        internal virtual bool IsReadyToFinish()
        {
            return false;
        }

        // Takes the results of the work, on the frame's thread, before isDone turns true.
        internal virtual void TakeResult()
        {
        }

        internal void Finish()
        {
            TakeResult();
            Action<AsyncOperation> handlers;
            lock (UnityHost.Sync)
            {
                _isDone = true;
                handlers = _completed;
                _completed = null;
            }
            if (handlers == null)
            {
                return;
            }
            foreach (Action<AsyncOperation> handler in handlers.GetInvocationList())
            {
                try
                {
                    handler(this);
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
            }
        }
    }
}
