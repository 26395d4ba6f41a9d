/*
 * Creates one DorberoIdService on a new GameObject the first time it is needed and passes Init
 * calls to it. The object survives scene loads, so the service and its pending requests last for
 * the whole run.
 */
using UnityEngine;

namespace EvmeTia
{
    public sealed class DorberoId
    {

        private static DorberoIdService serviceInstance;

        static DorberoIdService GetServiceInstance()
        {
            // Every later call reuses this first instance.
            if (serviceInstance == null)
            {
                GameObject serviceObject = new GameObject("DorberoIdService");
                serviceInstance = serviceObject.AddComponent<DorberoIdService>();
                GameObject.DontDestroyOnLoad(serviceObject);
            }
            return serviceInstance;
        }

        public static void Init(string appId)
        {
            GetServiceInstance().Init(appId);
        }

    }
}
