/*
 * On iOS every app is reported as installed, whatever app data is passed.
 */
using UnityEngine;

namespace BackOfficeSDK
{
    internal class UserAppsIosService : IUserAppsService
    {
        private const string IOS_URL_SCHEME_FMT = "dorbero{0}";
        
        bool IUserAppsService.IsAppInstalled(UserApplicationData app)
        {
            return true;
        }

        void IUserAppsService.OpenApp(UserApplicationData app)
        {
        }
    }
}
