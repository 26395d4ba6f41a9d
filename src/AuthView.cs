/*
 * Records which service buttons are shown, whether the whole view is visible and which service is
 * loading. ConnectViaServiceButtonClickEvent is raised only for a listed service while the view is
 * visible. Clear restores these defaults when the window that owns the view opens again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BackOfficeSDK
{
    /// <summary>
    /// The service buttons of a login window, on the same object as the window.
    /// </summary>
    internal class AuthView : MonoBehaviour, IAuthView
    {
        [SerializeField]
        private List<string> _visibleServices = new List<string>();

        [SerializeField]
        private bool _visible = true;

        [SerializeField]
        private string _loadingServiceType;

        public event Action<string> ConnectViaServiceButtonClickEvent;

        public void UpdateServiceButtonVisibility(List<string> serviceTypes)
        {
            // Copies the list, so later changes to the caller's list do not change the buttons
            // shown here.
            _visibleServices = new List<string>(serviceTypes);
        }

        public void UpdateVisibility(bool visible)
        {
            _visible = visible;
        }

        public void StartServiceAuthLoading(string serviceType)
        {
            _loadingServiceType = serviceType;
        }

        public void FinishServiceAuthLoading(string serviceType)
        {
            // A finish for a service that is no longer the loading one is ignored, so it cannot
            // clear a newer load.
            if (_loadingServiceType == serviceType)
            {
                _loadingServiceType = null;
            }
        }

        public void OnConnectViaServiceButtonClick(string serviceType)
        {
            // Clicking a hidden service, or any service while the view is hidden, does nothing.
            if (_visible && _visibleServices.Contains(serviceType))
            {
                ConnectViaServiceButtonClickEvent?.Invoke(serviceType);
            }
        }

        /// <summary>
        /// Called by its window when it opens again.
        /// </summary>
        public void Clear()
        {
            _visibleServices.Clear();
            // Clear makes the view visible again, matching the field's initial value.
            _visible = true;
            _loadingServiceType = null;
        }
    }
}
