// Stand-in for the Game Center identity plugin (GCIdentityPlugin): the hidden object that runs the plugin's frame work.
using UnityEngine;

namespace GCIdentityPlugin
{
    /// <summary>
    /// Lives on its own DontDestroyOnLoad GameObject, created on first use and again after it has
    /// been destroyed.
    /// </summary>
    internal class GCIdentityRunner : MonoBehaviour
    {
        private static GCIdentityRunner _instance;

        public static GCIdentityRunner Instance
        {
            get
            {
                if (_instance == null)
                {
                    var gameObject = new GameObject("GCIdentityPluginRunner");
                    DontDestroyOnLoad(gameObject);
                    _instance = gameObject.AddComponent<GCIdentityRunner>();
                }
                return _instance;
            }
        }
    }
}
