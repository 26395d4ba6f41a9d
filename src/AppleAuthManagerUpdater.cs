/*
 * Forwards Unity's per-frame Update callback to an assigned IAppleAuthManager, so that manager is
 * polled once per frame while this component is active.
 */
using AppleAuth;
using UnityEngine;

namespace BackOfficeSDK
{
    internal class AppleAuthManagerUpdater : MonoBehaviour
    {
        public IAppleAuthManager appleAuthManager;

        private void Update()
        {
            // The manager is assigned from outside after the component exists, so frames before
            // assignment do nothing.
            if (appleAuthManager != null)
            {
                appleAuthManager.Update();
            }
        }
    }
}
