/*
 * Two login-controller factories: Android lists Google Sign-In and Google Play Games when their
 * settings allow, and Facebook always, in that order; the editor lists only Facebook.
 */
using System.Collections.Generic;

namespace BackOfficeSDK
{
    internal class AndroidSocialLoginService : ISocialLoginFactory
    {
        public List<ILoginServiceController> CreateLoginControllers(OverlayController overlay)
        {
            var list = new List<ILoginServiceController>();
            if (DorberoSettings.Instance.IsGoogleAuthAndroidEnabled)
            {
                // A new Google service made on a later call keeps the configuration from the first
                // one, since the configuration is set only once.
                GoogleSignInService googleSignInService = new GoogleSignInService(DorberoSettings.Instance.GoogleClientId);
                list.Add(new GoogleLoginServiceController(overlay, googleSignInService));
            }

            if (DorberoSettings.Instance.IsGooglePlayAuthEnabled)
            {
                var googlePlayLoginService = new GooglePlayLoginService();
                list.Add(new GooglePlayLoginServiceController(overlay, googlePlayLoginService));
            }

            list.Add(new FacebookLoginServiceController(overlay));

            return list;
        }
    }

    internal class EditorSocialLoginService : ISocialLoginFactory
    {
        public List<ILoginServiceController> CreateLoginControllers(OverlayController overlay)
        {
            var list = new List<ILoginServiceController>();
            // Facebook is the only provider offered in the editor, whatever the settings say.
            list.Add(new FacebookLoginServiceController(overlay));
            return list;
        }
    }
}
