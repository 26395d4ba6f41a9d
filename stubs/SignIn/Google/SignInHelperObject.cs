// Stand-in for the Google Sign-In plugin (Google): the helper object that runs the plugin's coroutines.
using UnityEngine;

namespace Google.Impl
{
    /// <summary>
    /// Lives on its own DontDestroyOnLoad GameObject, created on first use and again after it has
    /// been destroyed.
    /// </summary>
    public class SignInHelperObject : MonoBehaviour
    {
        private static SignInHelperObject _instance;

        public static SignInHelperObject Instance
        {
            get
            {
                if (_instance == null)
                {
                    var gameObject = new GameObject("SignInHelperObject");
                    DontDestroyOnLoad(gameObject);
                    _instance = gameObject.AddComponent<SignInHelperObject>();
                }
                return _instance;
            }
        }
    }
}
