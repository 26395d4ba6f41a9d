/*
 * Wraps an Apple auth manager as the Apple sign-in service and owns one updater component that
 * every login request shares.
 */
using System;
using AppleAuth;
using AppleAuth.Interfaces;

namespace BackOfficeSDK
{
    internal class AppleSignInService : IAppleSignInService
    {
        private readonly IAppleAuthManager _appleAuthManager;
        private readonly AppleAuthManagerUpdater _updater;
        
        public AppleSignInService(IAppleAuthManager appleAuthManage)
        {
            _appleAuthManager = appleAuthManage;
            // Each construction adds a new updater component to the SDK's singleton GameObject; it
            // starts disabled and is enabled only by a running request.
            _updater = DorberoIdUnityComponent.Instance.gameObject.AddComponent<AppleAuthManagerUpdater>();
            _updater.appleAuthManager = _appleAuthManager;
            _updater.enabled = false;
        }
        
        IPromise<ISocialTokenResponse> IAppleSignInService.Login()
        {
            if (_appleAuthManager == null)
                throw new NotSupportedException();
            
            return new AppleSignInRequest(_appleAuthManager, _updater);
        }
    }
}
