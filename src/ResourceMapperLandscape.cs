/*
 * Maps the logical window keys passed to window loading to Resources prefab paths for the
 * landscape layout.
 */
using System.Collections.Generic;

namespace BackOfficeSDK
{
    internal class ResourceMapperLandscape : IResourceMapper
    {
        private readonly Dictionary<string, string> _viewPathes;

        public ResourceMapperLandscape()
        {
            _viewPathes = new Dictionary<string, string>();
            // Keys must match the strings given to LoadWindow, such as "Settings" or
            // "ErrorWindow". Dictionary.Add throws on a duplicate, so each key appears once.
            _viewPathes.Add("Canvas", "Prefabs/UICanvas");
            _viewPathes.Add("Header", "Prefabs/Header/Window - Head");
            _viewPathes.Add("LoadingScreen", "Prefabs/LoadingScreen/Window - LoadingScreen");
            _viewPathes.Add("CodeEntering", "Prefabs/CodeEntering/Window - CodeEntering");
            _viewPathes.Add("ConnectedAccount", "Prefabs/ConnectedAccount/Window - ConnectedAccount");
            // The key is spelled EmailOfFbConnection while the folder is EmailOrFBConnection.
            // Callers must use the key exactly as written here.
            _viewPathes.Add("EmailOfFbConnection", "Prefabs/EmailOrFBConnection/Window - EmailOrFBConnection");
            _viewPathes.Add("Settings", "Prefabs/Settings/Window - Settings");
            _viewPathes.Add("LoginWithEmail", "Prefabs/LoginWithEmail/Window - LoginWithEmail");
            _viewPathes.Add("MainWindow", "Prefabs/MainWindow/Window - Main");
            _viewPathes.Add("SignOut", "Prefabs/SignOut/Window - SignOut");
            _viewPathes.Add("SuccessfulConnection", "Prefabs/SuccessfulConnection/Window - SuccessfulConnection");
            _viewPathes.Add("NoConnection", "Prefabs/NoConnection/Window - NoConnection");
            _viewPathes.Add("ErrorWindow", "Prefabs/ErrorWindow/Window - Error");
        }

        public string GetResourcePath(string key)
        {
            // The indexer throws KeyNotFoundException for an unknown key rather than returning
            // null.
            return _viewPathes[key];
        }
    }
}
