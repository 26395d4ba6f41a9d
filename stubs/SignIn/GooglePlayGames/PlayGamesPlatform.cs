// Stand-in for the Google Play Games plugin (GooglePlayGames): the platform; signs in SignInHost.GooglePlayAccount.
using System;
using GooglePlayGames.BasicApi;
using SignInStandIns;

namespace GooglePlayGames
{
    /// <summary>
    /// Authenticate answers at once: the account set in SignInHost.GooglePlayAccount signs in
    /// (Success); none means the player cancelled (Canceled). The signed-in player stays signed in
    /// until SignOut.
    /// </summary>
    public class PlayGamesPlatform
    {
        private static readonly object InstanceLock = new object();
        private static PlayGamesPlatform _instance;

        private readonly PlayGamesLocalUser _localUser = new PlayGamesLocalUser();

        private PlayGamesPlatform()
        {
        }

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                lock (InstanceLock)
                {
                    if (_instance == null)
                        _instance = new PlayGamesPlatform();
                    return _instance;
                }
            }
        }

        public PlayGamesLocalUser localUser
        {
            get { return _localUser; }
        }

        /// <summary>
        /// Nothing to configure here; a signed-in player stays signed in.
        /// </summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
        }

        public static PlayGamesPlatform Activate()
        {
            return Instance;
        }

        public void Authenticate(SignInInteractivity signInInteractivity, Action<SignInStatus> callback)
        {
            string account = SignInHost.GooglePlayAccount;
            SignInStatus status;
            if (account != null)
            {
                _localUser.SignIn(account);
                status = SignInStatus.Success;
            }
            else
            {
                status = SignInStatus.Canceled;
            }

            if (callback != null)
                callback(status);
        }

        /// <summary>
        /// The code for the signed-in player, or null when nobody is signed in.
        /// </summary>
        public string GetServerAuthCode()
        {
            if (!_localUser.authenticated)
                return null;
            return "googleplay-code:" + _localUser.id;
        }

        public void SignOut()
        {
            _localUser.SignOut();
        }
    }

    /// <summary>
    /// The Play Games player of this device.
    /// </summary>
    public class PlayGamesLocalUser
    {
        private string _id;

        internal PlayGamesLocalUser()
        {
        }

        public bool authenticated
        {
            get { return _id != null; }
        }

        public string id
        {
            get { return _id ?? string.Empty; }
        }

        internal void SignIn(string account)
        {
            _id = account;
        }

        internal void SignOut()
        {
            _id = null;
        }
    }
}
