/*
 * Checks for and opens other apps on Android by package id through the native manager, falling
 * back to the store.
 */
using UnityEngine;

namespace BackOfficeSDK
{
    internal class UserAppsAndroidService : IUserAppsService
    {
        private const string ANDROID_STORE_LINK_FMT = "market://details?id={0}";
        
        bool IUserAppsService.IsAppInstalled(UserApplicationData app)
        {
            return NativeManager.IsAppInstalled(app.platformId);
        }

        void IUserAppsService.OpenApp(UserApplicationData app)
        {
            if (NativeManager.IsAppInstalled(app.platformId))
            {
                NativeManager.OpenInstalledApp(app.platformId);
            }
            else
            {
                // Open in Google Play Store
                string googlePlayLink = string.Format(ANDROID_STORE_LINK_FMT, app.platformId);
                // The package id fills the market-scheme details URI, so the store app opens on
                // that app's page.
                Application.OpenURL(googlePlayLink);
            }
        }
    }
}
