/*
 * Exposes read-only sign-in switches and the Google client id, all taken from a ScriptableObject
 * asset loaded through Resources on first use of Instance.
 */
using UnityEngine;

namespace BackOfficeSDK
{
    /// <summary>
    /// The game's sign-in settings, kept in the DorberoSettings asset under Resources.
    /// </summary>
    internal class DorberoSettings : ScriptableObject
    {
        /// <summary>
        /// Resources.Load takes a path relative to a Resources folder, without a file extension.
        /// </summary>
        private const string ASSET_PATH = "DorberoSettings";

        /// <summary>
        /// Cached after the first successful load, so later reads of Instance skip Resources.Load.
        /// </summary>
        private static DorberoSettings _instance;

        [SerializeField]
        private bool _appleAuthEnabled;

        [SerializeField]
        private bool _googleAuthIosEnabled;

        [SerializeField]
        private bool _googleAuthAndroidEnabled;

        [SerializeField]
        private bool _googlePlayAuthEnabled;

        [SerializeField]
        private string _googleClientId;

        public static DorberoSettings Instance
        {
            get
            {
                if (_instance == null)
                {
                    // Resources.Load returns null when no such asset exists. The field then stays
                    // null, Instance returns null, and each later access tries the load again.
                    _instance = Resources.Load<DorberoSettings>(ASSET_PATH);
                }
                return _instance;
            }
        }

        public bool IsAppleAuthEnabled
        {
            get { return _appleAuthEnabled; }
        }

        public bool IsGoogleAuthIosEnabled
        {
            get { return _googleAuthIosEnabled; }
        }

        public bool IsGoogleAuthAndroidEnabled
        {
            get { return _googleAuthAndroidEnabled; }
        }

        public bool IsGooglePlayAuthEnabled
        {
            get { return _googlePlayAuthEnabled; }
        }

        public string GoogleClientId
        {
            get { return _googleClientId; }
        }
    }
}
