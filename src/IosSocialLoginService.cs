/*
 * Builds the iOS list of login controllers in a fixed order: Apple when enabled in settings and
 * supported by the platform, Facebook always, Google when enabled for iOS, and Game Center always.
 */
using System.Collections.Generic;
using AppleAuth;
using AppleAuth.IOS.NativeMessages;

namespace BackOfficeSDK
{
    internal class IosSocialLoginService : ISocialLoginFactory
    {
        public List<ILoginServiceController> CreateLoginControllers(OverlayController overlay)
        {
            var list = new List<ILoginServiceController>();
            if (DorberoSettings.Instance.IsAppleAuthEnabled && AppleAuthManager.IsCurrentPlatformSupported)
            {
                var appleAuthManager =
                    new AppleAuthManager(new PayloadDeserializer());
                var appleSignInService = new AppleSignInService(appleAuthManager);
                list.Add(new AppleLoginServiceController(overlay, appleSignInService));
            }

            list.Add(new FacebookLoginServiceController(overlay));

            if (DorberoSettings.Instance.IsGoogleAuthIosEnabled)
            {
                GoogleSignInService googleSignInService = new GoogleSignInService(DorberoSettings.Instance.GoogleClientId);
                list.Add(new GoogleLoginServiceController(overlay, googleSignInService));
            }

            // Game Center has no setting.
            list.Add(new GameCenterLoginServiceController(overlay, new GameCenterLoginService()));

            return list;
        }
    }
}
