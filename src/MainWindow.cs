/*
 * Keeps two lists of apps, each entry pairing app data with a type: current, installed or not
 * installed. The lists are filled through AddToMyApps and AddToOtherApps and emptied by
 * ResetContent. Open and install clicks carry an app id and are raised only when a listed entry
 * has that id with the matching type, so a click for the current app or an unlisted id goes
 * nowhere. Settings and sign-out clicks are passed on without checks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BackOfficeSDK
{
    /// <summary>
    /// The player's apps and the publisher's other apps. An installed app can be opened and one
    /// that is not installed can be installed; the current app has no button.
    /// </summary>
    internal class MainWindow : BaseWindow, IMainWindow
    {
        [Serializable]
        private class AppEntry
        {
            public UserApplicationData application;
            public ApplicationType type;
        }

        [SerializeField]
        private List<AppEntry> _myApps = new List<AppEntry>();

        [SerializeField]
        private List<AppEntry> _otherApps = new List<AppEntry>();

        public event Action SettingsButtonClickEvent;
        public event Action SignOutButtonClickEvent;
        public event Action<short> OpenAppButtonClickEvent;
        public event Action<short> InstallButtonClickEvent;

        /// <summary>
        /// Null app data is skipped, and no duplicate check is made, so the same app can be added
        /// twice.
        /// </summary>
        public void AddToMyApps(UserApplicationData application, ApplicationType type)
        {
            if (application != null)
            {
                _myApps.Add(new AppEntry { application = application, type = type });
            }
        }

        public void AddToOtherApps(UserApplicationData application, ApplicationType type)
        {
            if (application != null)
            {
                _otherApps.Add(new AppEntry { application = application, type = type });
            }
        }

        public void OnSettingsButtonClick()
        {
            SettingsButtonClickEvent?.Invoke();
        }

        public void OnSignOutButtonClick()
        {
            SignOutButtonClickEvent?.Invoke();
        }

        public void OnOpenAppButtonClick(short appId)
        {
            if (IsShown(appId, ApplicationType.Installed))
            {
                OpenAppButtonClickEvent?.Invoke(appId);
            }
        }

        public void OnInstallButtonClick(short appId)
        {
            if (IsShown(appId, ApplicationType.NotInstalled))
            {
                InstallButtonClickEvent?.Invoke(appId);
            }
        }

        protected override void ResetContent()
        {
            _myApps.Clear();
            _otherApps.Clear();
        }

        private bool IsShown(short appId, ApplicationType type)
        {
            // Both lists are searched for an id and type match. An Installed entry with id 5 in
            // either list lets OnOpenAppButtonClick(5) through, while a NotInstalled or Current
            // entry with id 5 does not.
            Predicate<AppEntry> match = e => e.application.id == appId && e.type == type;
            return _myApps.Exists(match) || _otherApps.Exists(match);
        }
    }
}
