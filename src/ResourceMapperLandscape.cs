using System.Collections.Generic;

namespace BackOfficeSDK
{
    internal class ResourceMapperLandscape : IResourceMapper
    {
        private readonly Dictionary<string, string> _viewPathes;

        public ResourceMapperLandscape()
        {
            Dictionary<string, string> viewPathes = new Dictionary<string, string>();
            viewPathes.Add("Canvas", "Prefabs/UICanvas");
            viewPathes.Add("Header", "Prefabs/Header/Window - Head");
            viewPathes.Add("LoadingScreen", "Prefabs/LoadingScreen/Window - LoadingScreen");
            viewPathes.Add("CodeEntering", "Prefabs/CodeEntering/Window - CodeEntering");
            viewPathes.Add("ConnectedAccount", "Prefabs/ConnectedAccount/Window - ConnectedAccount");
            viewPathes.Add("EmailOfFbConnection", "Prefabs/EmailOrFBConnection/Window - EmailOrFBConnection");
            viewPathes.Add("Settings", "Prefabs/Settings/Window - Settings");
            viewPathes.Add("LoginWithEmail", "Prefabs/LoginWithEmail/Window - LoginWithEmail");
            viewPathes.Add("MainWindow", "Prefabs/MainWindow/Window - Main");
            viewPathes.Add("SignOut", "Prefabs/SignOut/Window - SignOut");
            viewPathes.Add("SuccessfulConnection", "Prefabs/SuccessfulConnection/Window - SuccessfulConnection");
            viewPathes.Add("NoConnection", "Prefabs/NoConnection/Window - NoConnection");
            viewPathes.Add("ErrorWindow", "Prefabs/ErrorWindow/Window - Error");
            _viewPathes = viewPathes;
        }

        public string GetResourcePath(string key)
        {
            return _viewPathes[key];
        }
    }
}
