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
    /// Plays clips by name, each for its length in the engine's time. The clips are the ones the
    /// prefab gives in m_Animations.
    /// </summary>
    public class Animation : Behaviour
    {
        [SerializeField]
        private AnimationClip[] m_Animations = new AnimationClip[0];

        // The playing clip first, then the queued ones; the first started at _startTime.
        private readonly List<AnimationClip> _playing = new List<AnimationClip>();
        private double _startTime;

        public bool Play(string name)
        {
            AnimationClip clip = GetClip(name);
            if (clip == null)
            {
                return false;
            }
            _playing.Clear();
            _playing.Add(clip);
            _startTime = UnityHost.Now;
            return true;
        }

        /// <summary>
        /// Plays the clip once the ones playing or queued now have ended.
        /// </summary>
        public void PlayQueued(string name)
        {
            AnimationClip clip = GetClip(name);
            if (clip == null)
            {
                return;
            }
            if (!isPlaying)
            {
                _startTime = UnityHost.Now;
            }
            _playing.Add(clip);
        }

        public bool IsPlaying(string name)
        {
            return isPlaying && _playing[0].name == name;
        }

        public bool isPlaying
        {
            get
            {
                // Drops the clips whose time is over; each next one started when the one before ended.
                while (_playing.Count > 0 && UnityHost.Now >= _startTime + _playing[0].length)
                {
                    _startTime += _playing[0].length;
                    _playing.RemoveAt(0);
                }
                return _playing.Count > 0;
            }
        }

        public void Stop()
        {
            _playing.Clear();
        }

        public AnimationClip GetClip(string name)
        {
            return Array.Find(m_Animations, clip => clip != null && clip.name == name);
        }
    }

    /// <summary>
    /// A clip without its art: a name and a length in seconds.
    /// </summary>
    public class AnimationClip : Object
    {
        [SerializeField]
        private string m_Name;

        [SerializeField]
        private float m_Length;

        public override string name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public float length
        {
            get { return m_Length; }
        }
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
