using UnityEngine;

namespace BackOfficeSDK
{
    /// <summary>
    /// The SDK's object in the scene: runs its coroutines and hosts its components across scene
    /// loads.
    /// </summary>
    internal class DorberoIdUnityComponent : MonoBehaviour
    {
        private static DorberoIdUnityComponent _instance;

        public static DorberoIdUnityComponent Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject gameObject = new GameObject("DorberoIdUnityComponent");
                    _instance = gameObject.AddComponent<DorberoIdUnityComponent>();
                    DontDestroyOnLoad(gameObject);
                }
                return _instance;
            }
        }
    }
}
