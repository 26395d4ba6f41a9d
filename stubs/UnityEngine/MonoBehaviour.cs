// Stand-in for the Unity engine (UnityEngine): Behaviour, MonoBehaviour (lifecycle, coroutines), Animation and UI Text.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool enabledValue = true;

        /// <summary>
        /// Switching it on an active object runs OnEnable / OnDisable.
        /// </summary>
        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value)
                {
                    return;
                }
                enabledValue = value;
                if (gameObjectValue != null && gameObjectValue.inScene)
                {
                    RefreshActivation();
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        // True between OnEnable and OnDisable.
        internal bool enabledCalled;

        // Active and enabled, in the scene and not destroyed: what Start and Update need.
        internal bool IsRunning
        {
            get { return !destroyed && enabledValue && gameObjectValue != null && gameObjectValue.activeInHierarchy; }
        }

        internal override void RefreshActivation()
        {
            if (destroyed || destroying || gameObjectValue == null || !gameObjectValue.inScene)
            {
                return;
            }
            if (!awoken && gameObjectValue.activeInHierarchy)
            {
                awoken = true;
                UnityHost.CallMethod(this, "Awake");
            }
            if (destroyed || destroying)
            {
                return;
            }
            bool running = IsRunning;
            if (running && !enabledCalled)
            {
                enabledCalled = true;
                UnityHost.CallMethod(this, "OnEnable");
            }
            else if (!running && enabledCalled)
            {
                Disable();
            }
        }

        internal void Disable()
        {
            if (enabledCalled)
            {
                enabledCalled = false;
                UnityHost.CallMethod(this, "OnDisable");
            }
        }

        /// <summary>
        /// On the main thread the routine runs at once up to its first yield; from another thread
        /// it is queued and first runs in the next frame.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new ArgumentNullException(nameof(routine));
            }
            if (destroyed || gameObjectValue == null || !gameObjectValue.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }

            var coroutine = new Coroutine(this, routine);
            if (UnityHost.IsMainThread)
            {
                lock (UnityHost.Sync)
                {
                    UnityHost.Coroutines.Add(coroutine);
                }
                coroutine.Advance();
            }
            else
            {
                lock (UnityHost.Sync)
                {
                    UnityHost.QueuedCoroutines.Add(coroutine);
                }
            }
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.Owner == this)
            {
                routine.Finished = true;
            }
        }

        public void StopAllCoroutines()
        {
            lock (UnityHost.Sync)
            {
                foreach (Coroutine coroutine in UnityHost.Coroutines)
                {
                    if (coroutine.Owner == this)
                    {
                        coroutine.Finished = true;
                    }
                }
                foreach (Coroutine coroutine in UnityHost.QueuedCoroutines)
                {
                    if (coroutine.Owner == this)
                    {
                        coroutine.Finished = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Plays clips by name. The stand-in has no art, so there are no clips and nothing ever plays.
    /// </summary>
    public class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationClip> _clips = new Dictionary<string, AnimationClip>();
        private readonly List<string> _playing = new List<string>();

        public bool Play(string name)
        {
            if (GetClip(name) == null)
            {
                return false;
            }
            _playing.Clear();
            _playing.Add(name);
            return true;
        }

        public void PlayQueued(string name)
        {
            if (GetClip(name) != null)
            {
                _playing.Add(name);
            }
        }

        public bool IsPlaying(string name)
        {
            return _playing.Contains(name);
        }

        public bool isPlaying
        {
            get { return _playing.Count > 0; }
        }

        public void Stop()
        {
            _playing.Clear();
        }

        public AnimationClip GetClip(string name)
        {
            AnimationClip clip;
            return name != null && _clips.TryGetValue(name, out clip) ? clip : null;
        }
    }

    public class AnimationClip : Object
    {
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// Stand-in for the UI text: only the string it shows.
    /// </summary>
    public class Text : MonoBehaviour
    {
        public string text;
    }
}
