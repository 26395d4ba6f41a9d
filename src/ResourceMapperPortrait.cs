/*
 * Maps UI view keys to Resources paths of the portrait-layout prefabs. Canvas, Header and the
 * email-or-Facebook and email-login windows have their own Portrait prefabs; the other keys point
 * to prefabs without a Portrait suffix. Keys must match these strings exactly, including
 * "EmailOfFbConnection", whose folder is spelled "EmailOrFBConnection".
 */
using System.Collections.Generic;

namespace BackOfficeSDK
{
    internal class ResourceMapperPortrait : IResourceMapper
    {
        private readonly Dictionary<string, string> _viewPathes;

        public ResourceMapperPortrait()
        {
            _viewPathes = new Dictionary<string, string> {
                {"Canvas", "Prefabs/UICanvas Portrait"},
                {"Header", "Prefabs/Header/Window - Head Portrait"},
                {"LoadingScreen", "Prefabs/LoadingScreen/Window - LoadingScreen"},
                {"CodeEntering", "Prefabs/CodeEntering/Window - CodeEntering"},
                {"ConnectedAccount", "Prefabs/ConnectedAccount/Window - ConnectedAccount"},
                {"EmailOfFbConnection", "Prefabs/EmailOrFBConnection/Window - EmailOrFBConnection Portrait"},
                {"Settings", "Prefabs/Settings/Window - Settings"},
                {"LoginWithEmail", "Prefabs/LoginWithEmail/Window - LoginWithEmail Portrait"},
                {"MainWindow", "Prefabs/MainWindow/Window - Main"},
                {"SignOut", "Prefabs/SignOut/Window - SignOut"},
                {"SuccessfulConnection", "Prefabs/SuccessfulConnection/Window - SuccessfulConnection"},
                {"NoConnection", "Prefabs/NoConnection/Window - NoConnection"},
                {"ErrorWindow", "Prefabs/ErrorWindow/Window - Error"},
            };
        }

        public string GetResourcePath(string key)
        {
            // The dictionary indexer throws KeyNotFoundException for an unknown key; it does not
            // return null.
            return _viewPathes[key];
        }
    }
}
