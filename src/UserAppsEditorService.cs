/*
 * In the editor no app counts as installed, so opening an app always goes to its web store page
 * built from the platform id.
 */
using UnityEngine;

namespace BackOfficeSDK
{
    internal class UserAppsEditorService : IUserAppsService
    {
        private const string GOOGLE_PLAY_STORE_LINK_FMT = "https://play.google.com/store/apps/details?id={0}";
        
        bool IUserAppsService.IsAppInstalled(UserApplicationData app)
        {
            return false;
        }

        void IUserAppsService.OpenApp(UserApplicationData app)
        {
            string googlePlayLink = string.Format(GOOGLE_PLAY_STORE_LINK_FMT, app.platformId);
            Application.OpenURL(googlePlayLink);
        }
    }
}
