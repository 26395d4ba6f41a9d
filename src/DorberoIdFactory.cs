/*
 * Builds the SDK's collaborators: local storage, canvas manager, server client, user-apps service,
 * social login factory and analytics. Each comes from a virtual method, so a subclass can replace
 * any single one. The two platform-dependent services are chosen from Application.platform each
 * time they are created.
 */
using UnityEngine;

namespace BackOfficeSDK
{
    internal class DorberoIdFactory : IDorberoIdFactory
    {
        public DorberoIdFactory()
        {
        }

        public virtual DorberoIdLocalStorage CreateLocalStorage(bool isProduction)
        {
            return new DorberoIdLocalStorage(isProduction);
        }

        public virtual ICanvasManager CreateCanvasManager()
        {
            return new CanvasManager();
        }

        public virtual DorberoIdServer CreateServer(short applicationId, bool isProduction)
        {
            // The production flag picks one of two fixed base URLs. The application id and a new
            // request factory go to the server unchanged.
            string serverUrl = isProduction ? "https://id.dorbero.example/" : "https://test.id.dorbero.example/";
            return new DorberoIdServer(serverUrl, applicationId, new DorberoIdServerRequestFactory());
        }

        public virtual IUserAppsService CreateUserAppsService()
        {
            // Android and iPhone players get native implementations, and every other platform
            // falls through to the editor variant.
            if (Application.platform == RuntimePlatform.Android)
            {
                return new UserAppsAndroidService();
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                return new UserAppsIosService();
            }
            else
            {
                return new UserAppsEditorService();
            }
        }

        public virtual ISocialLoginFactory CreateSocialLoginFactory()
        {
            // This uses the same three-way platform split as CreateUserAppsService.
            if (Application.platform == RuntimePlatform.Android)
            {
                return new AndroidSocialLoginService();
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                return new IosSocialLoginService();
            }
            else
            {
                return new EditorSocialLoginService();
            }
        }

        public virtual IDorberoIdAnalytics CreateAnalyticsService()
        {
            return new DorberoIdAnalyticsImpl();
        }
    }
}
