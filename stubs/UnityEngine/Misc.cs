// Stand-in for the Unity engine (UnityEngine): Application, Screen, Debug and its logger, Social, attributes.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    /// <summary>
    /// Platform, data path, screen size, build flag and social user come from UnityHost rather than
    /// the running device. The ILogger and ILocalUser here have only the members shown, while
    /// Unity's also have others such as LogWarning and Authenticate. So localUser counts as
    /// authenticated whenever UnityHost holds a user id, with no sign-in call.
    /// </summary>
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
    }

    public static class Application
    {
        public static bool isEditor
        {
            get { return UnityHost.IsEditor; }
        }

        public static string persistentDataPath
        {
            get { return UnityHost.PersistentDataPath; }
        }

        public static RuntimePlatform platform
        {
            get { return UnityHost.Platform; }
        }

        /// <summary>
        /// The engine version this stand-in takes the place of.
        /// </summary>
        public static string unityVersion
        {
            get { return "2019.4.40f1"; }
        }

        /// <summary>
        /// There is no browser or store here: the request is written to the Unity log.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }
    }

    public static class Screen
    {
        public static int width
        {
            get { return UnityHost.ScreenWidth; }
        }

        public static int height
        {
            get { return UnityHost.ScreenHeight; }
        }
    }

    public interface ILogger
    {
        void Log(string tag, object message);

        void LogError(string tag, object message);
    }

    /// <summary>
    /// Writes lines "Log: msg", "Warning: msg", "Error: msg" to UnityHost.Log.
    /// </summary>
    public static class Debug
    {
        private static readonly UnityLogger _logger = new UnityLogger();

        public static ILogger unityLogger
        {
            get { return _logger; }
        }

        public static bool isDebugBuild
        {
            get { return UnityHost.IsDebugBuild; }
        }

        public static void Log(object message)
        {
            _logger.Write("Log", message);
        }

        public static void LogWarning(object message)
        {
            _logger.Write("Warning", message);
        }

        public static void LogError(object message)
        {
            _logger.Write("Error", message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            LogError(string.Format(format, args));
        }

        private sealed class UnityLogger : ILogger
        {
            public void Log(string tag, object message)
            {
                Write("Log", tag + ": " + Text(message));
            }

            public void LogError(string tag, object message)
            {
                Write("Error", tag + ": " + Text(message));
            }

            internal void Write(string kind, object message)
            {
                UnityHost.WriteLog(kind + ": " + Text(message));
            }

            private static string Text(object message)
            {
                return message == null ? "Null" : message.ToString();
            }
        }
    }

    /// <summary>
    /// The platform's social service (Game Center): only the local user, from UnityHost.
    /// </summary>
    public static class Social
    {
        private static readonly ILocalUser _localUser = new LocalUser();

        public static ILocalUser localUser
        {
            get { return _localUser; }
        }

        private sealed class LocalUser : ILocalUser
        {
            public bool authenticated
            {
                get { return UnityHost.SocialUserId != null; }
            }

            public string userName
            {
                get { return UnityHost.SocialUserName; }
            }

            public string id
            {
                get { return UnityHost.SocialUserId; }
            }
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type requiredComponent;

        public RequireComponent(Type requiredComponent)
        {
            this.requiredComponent = requiredComponent;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }

        string userName { get; }

        string id { get; }
    }
}
