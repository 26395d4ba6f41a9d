using System;
using UnityEngine;

namespace BackOfficeSDK
{
    /// <summary>
    /// First login screen when the services do not fit beside the email field: email or a
    /// service.
    /// </summary>
    internal class EmailOrFacebookWindow : BaseWindow, IEmailOrFacebookWindow
    {
        [SerializeField]
        private bool _buttonsEnabled = true;

        public event Action ConnectViaEmailButtonClickEvent;

        public IAuthView AuthView
        {
            get { return GetComponent<AuthView>(); }
        }

        public void EnableButtons(bool enabled)
        {
            _buttonsEnabled = enabled;
        }

        public void OnConnectViaEmailButtonClick()
        {
            if (_buttonsEnabled)
            {
                ConnectViaEmailButtonClickEvent?.Invoke();
            }
        }

        protected override void ResetContent()
        {
            _buttonsEnabled = true;
            GetComponent<AuthView>().Clear();
        }
    }
}
