// Stand-in for the Unity engine (UnityEngine): the player loop (frames, coroutines, async operations), the scene list and the host's settings.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// What the real engine would get from the device and the player loop. The host (a test or a
    /// console program) sets the settings and calls RunFrame to let time pass.
    /// </summary>
    public static class UnityHost
    {
        // One lock guards every engine list; user code is never called while it is held.
        internal static readonly object Sync = new object();

        private static readonly List<string> _log = new List<string>();
        private static readonly Stopwatch _clock = Stopwatch.StartNew();

        // Every GameObject in the scene (roots and children) and every MonoBehaviour on them, in
        // the order they were made.
        internal static readonly List<GameObject> SceneObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<Coroutine> QueuedCoroutines = new List<Coroutine>();
        internal static readonly List<AsyncOperation> Operations = new List<AsyncOperation>();

        private static readonly ConcurrentDictionary<(Type, string), MethodInfo> _methods =
            new ConcurrentDictionary<(Type, string), MethodInfo>();

        internal static long FrameCount;
        private static int _mainThreadId = Thread.CurrentThread.ManagedThreadId;

        public static RuntimePlatform Platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool IsEditor { get; set; }
        public static string PersistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "unity-standin");
        public static string ResourcesPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static int ScreenWidth { get; set; } = 1920;
        public static int ScreenHeight { get; set; } = 1080;
        public static string WebOrigin { get; set; } = Environment.GetEnvironmentVariable("UNITY_WEB_ORIGIN");
        public static string SocialUserId { get; set; }
        public static string SocialUserName { get; set; }
        public static bool IsDebugBuild { get; set; } = true;

        /// <summary>
        /// A copy of the Unity log lines so far.
        /// </summary>
        public static IReadOnlyList<string> Log
        {
            get
            {
                lock (Sync)
                {
                    return _log.ToArray();
                }
            }
        }

        /// <summary>
        /// True when no coroutine and no async operation is waiting.
        /// </summary>
        public static bool IsIdle
        {
            get
            {
                lock (Sync)
                {
                    return Coroutines.Count == 0 && QueuedCoroutines.Count == 0 && Operations.Count == 0;
                }
            }
        }

        internal static void WriteLog(string line)
        {
            lock (Sync)
            {
                _log.Add(line);
            }
        }

        internal static double Now
        {
            get { return _clock.Elapsed.TotalSeconds; }
        }

        internal static bool IsMainThread
        {
            get { return Thread.CurrentThread.ManagedThreadId == _mainThreadId; }
        }

        /// <summary>
        /// Runs one frame on the calling thread: finished async operations, Start, Update, then
        /// coroutines.
        /// </summary>
        public static void RunFrame()
        {
            AsyncOperation[] finished;
            MonoBehaviour[] behaviours;
            lock (Sync)
            {
                _mainThreadId = Thread.CurrentThread.ManagedThreadId;
                FrameCount++;
                foreach (Coroutine queued in QueuedCoroutines)
                {
                    queued.ResumeFrame = FrameCount;
                    Coroutines.Add(queued);
                }
                QueuedCoroutines.Clear();
                finished = Operations.FindAll(op => op.IsReadyToFinish()).ToArray();
                Operations.RemoveAll(op => Array.IndexOf(finished, op) >= 0);
                behaviours = Behaviours.ToArray();
            }

            foreach (AsyncOperation operation in finished)
            {
                operation.Finish();
            }

            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!behaviour.started && behaviour.IsRunning)
                {
                    behaviour.started = true;
                    CallMethod(behaviour, "Start");
                }
            }

            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.started && behaviour.IsRunning)
                {
                    CallMethod(behaviour, "Update");
                }
            }

            Coroutine[] coroutines;
            lock (Sync)
            {
                coroutines = Coroutines.ToArray();
            }
            foreach (Coroutine coroutine in coroutines)
            {
                if (coroutine.IsReady())
                {
                    coroutine.Advance();
                }
            }
            lock (Sync)
            {
                Coroutines.RemoveAll(c => c.Finished);
            }
        }

        /// <summary>
        /// Like a new launch with the same settings: the scene is destroyed, coroutines and pending
        /// operations are dropped, the log and the PlayerPrefs cache are cleared.
        /// </summary>
        public static void Reset()
        {
            GameObject[] roots;
            GameObject[] all;
            lock (Sync)
            {
                _mainThreadId = Thread.CurrentThread.ManagedThreadId;
                roots = SceneObjects.FindAll(o => o.transform.parent == null).ToArray();
                all = SceneObjects.ToArray();
            }
            foreach (GameObject root in roots)
            {
                Object.Destroy(root);
            }
            foreach (GameObject left in all)
            {
                Object.Destroy(left);
            }
            lock (Sync)
            {
                foreach (Coroutine coroutine in Coroutines)
                {
                    coroutine.Finished = true;
                }
                foreach (Coroutine coroutine in QueuedCoroutines)
                {
                    coroutine.Finished = true;
                }
                Coroutines.Clear();
                QueuedCoroutines.Clear();
                Operations.Clear();
                SceneObjects.Clear();
                Behaviours.Clear();
                _log.Clear();
                PlayerPrefs.DropCache();
            }
        }

        internal static void AddOperation(AsyncOperation operation)
        {
            lock (Sync)
            {
                Operations.Add(operation);
            }
        }

        /// <summary>
        /// Finds a parameterless instance method of that name (any access level, on the class or a
        /// base class) and calls it; an exception is written to the log as Unity does.
        /// </summary>
        internal static void CallMethod(object target, string name)
        {
            MethodInfo method = _methods.GetOrAdd((target.GetType(), name), key => FindMethod(key.Item1, key.Item2));
            if (method != null)
            {
                Invoke(method, target, null);
            }
        }

        internal static void Invoke(MethodInfo method, object target, object[] arguments)
        {
            try
            {
                method.Invoke(target, arguments);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        private static MethodInfo FindMethod(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo method = t.GetMethod(name, flags, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    return method;
                }
            }
            return null;
        }
    }
}
