/*
 * Both log methods write through currentLogger under the same tag; LogDebug first asks IsEnabled,
 * which follows Unity's debug-build flag, and LogError skips that check.
 */
using UnityEngine;

namespace BackOfficeSDK
{
    /// <summary>
    /// The module's log; debug lines only in debug builds, errors always.
    /// </summary>
    internal static class DorberoIdDebug
    {
        private const string LOG_TAG = "DorberoId";

        /// <summary>
        /// Public and writable, so a host can swap in its own logger; each call reads the field
        /// afresh.
        /// </summary>
        public static ILogger currentLogger = Debug.unityLogger;

        public static bool IsEnabled()
        {
            return Debug.isDebugBuild;
        }

        public static void LogDebug(string message)
        {
            if (IsEnabled())
            {
                currentLogger.Log(LOG_TAG, message);
            }
        }

        public static void LogError(string message)
        {
            currentLogger.LogError(LOG_TAG, message);
        }
    }
}
