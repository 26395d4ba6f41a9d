/*
 * Holds the email shown on the sign-out screen and passes cancel and switch-account clicks on
 * without any checks; ResetContent clears the email.
 */
using System;
using UnityEngine;

namespace BackOfficeSDK
{
    internal class SignOutWindow : BaseWindow, ISignOutWindow
    {
        [SerializeField]
        private string _email;

        public event Action CancelButtonClickEvent;
        public event Action SwitchAccountButtonClickEvent;

        public void UpdateEmail(string email)
        {
            _email = email;
        }

        public void OnCancelButtonClick()
        {
            CancelButtonClickEvent?.Invoke();
        }

        public void OnSwitchAccountButtonClick()
        {
            SwitchAccountButtonClickEvent?.Invoke();
        }

        protected override void ResetContent()
        {
            _email = null;
        }
    }
}
