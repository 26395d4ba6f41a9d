/*
 * Keeps the settings screen's state: the current app, the linked services, the supported service
 * types, and which link or unlink is loading. Callers fill it with UpdateMyApp and UpdateServices,
 * then keep the linked list in step through AddService and RemoveService. A link click is raised
 * only for a supported type with no linked service of that type. An unlink click is raised only
 * for an id found in the linked list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BackOfficeSDK
{
    /// <summary>
    /// The current app and the account's services: a linked one can be unlinked, and a supported
    /// one that is not linked can be linked.
    /// </summary>
    internal class SettingsWindow : BaseWindow, ISettingsWindow
    {
        [SerializeField]
        private UserApplicationData _myApp;

        [SerializeField]
        private List<UserServiceData> _linkedServices = new List<UserServiceData>();

        [SerializeField]
        private List<string> _supportedServices = new List<string>();

        [SerializeField]
        private string _linkLoadingServiceType;

        [SerializeField]
        private string _unlinkLoadingServiceId;

        public event Action<string> LinkServiceButtonClickEvent;
        public event Action<UserServiceData> UnlinkServiceButtonClickEvent;

        public void UpdateMyApp(UserApplicationData application)
        {
            _myApp = application;
        }

        public void UpdateServices(List<UserServiceData> links, List<string> supportedServices)
        {
            // Both lists are copied, so later changes to the caller's lists do not reach this
            // window; a null list throws here.
            _linkedServices = new List<UserServiceData>(links);
            _supportedServices = new List<string>(supportedServices);
        }

        public void AddService(UserServiceData service)
        {
            // No id check is made here. Since RemoveService drops every entry with the matching
            // id, any duplicates go away together.
            _linkedServices.Add(service);
        }

        public void RemoveService(UserServiceData service)
        {
            _linkedServices.RemoveAll(s => s.id == service.id);
        }

        public void StartLinkLoading(string serviceType)
        {
            // Only one link load is tracked at a time, so starting another replaces the first;
            // unlinks work the same way by id.
            _linkLoadingServiceType = serviceType;
        }

        public void FinishLinkLoading(string serviceType)
        {
            // The flag clears only if it still names this type. Finishing an older link after a
            // newer Start therefore leaves the newer one loading.
            if (_linkLoadingServiceType == serviceType)
            {
                _linkLoadingServiceType = null;
            }
        }

        public void StartUnlinkLoading(UserServiceData service)
        {
            _unlinkLoadingServiceId = service.id;
        }

        public void FinishUnlinkLoading(UserServiceData service)
        {
            if (_unlinkLoadingServiceId == service.id)
            {
                _unlinkLoadingServiceId = null;
            }
        }

        public void OnLinkServiceButtonClick(string serviceType)
        {
            if (_supportedServices.Contains(serviceType) && !_linkedServices.Exists(s => s.type == serviceType))
            {
                LinkServiceButtonClickEvent?.Invoke(serviceType);
            }
        }

        /// <summary>
        /// Hands on the linked service shown with that id.
        /// </summary>
        public void OnUnlinkServiceButtonClick(string serviceId)
        {
            UserServiceData service = _linkedServices.Find(s => s.id == serviceId);
            if (service != null)
            {
                UnlinkServiceButtonClickEvent?.Invoke(service);
            }
        }

        protected override void ResetContent()
        {
            _myApp = null;
            _linkedServices.Clear();
            _supportedServices.Clear();
            _linkLoadingServiceType = null;
            _unlinkLoadingServiceId = null;
        }
    }
}
