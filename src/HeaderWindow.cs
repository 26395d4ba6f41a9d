/*
 * Keeps the header's state: whether the back button shows, and the signed-in email with its own
 * visibility flag. Back clicks are passed on only while the back button is visible, and quit
 * clicks are passed on without checks. ResetContent hides both and clears the email.
 */
using System;
using UnityEngine;

namespace BackOfficeSDK
{
    internal class HeaderWindow : BaseWindow, IHeaderWindow
    {
        [SerializeField]
        private bool _backButtonVisible;

        [SerializeField]
        private string _email;

        [SerializeField]
        private bool _emailVisible;

        public event Action BackButtonClickEvent;
        public event Action QuitButtonClickEvent;

        public void ShowBackButton()
        {
            _backButtonVisible = true;
        }

        public void HideBackButton()
        {
            _backButtonVisible = false;
        }

        /// <summary>
        /// Setting an email also makes it visible, while HideEmail keeps the text. Showing it again
        /// therefore takes another UpdateEmail call.
        /// </summary>
        public void UpdateEmail(string email)
        {
            _email = email;
            _emailVisible = true;
        }

        public void HideEmail()
        {
            _emailVisible = false;
        }

        public void OnBackButtonClick()
        {
            if (_backButtonVisible)
            {
                BackButtonClickEvent?.Invoke();
            }
        }

        public void OnQuitButtonClick()
        {
            QuitButtonClickEvent?.Invoke();
        }

        protected override void ResetContent()
        {
            _backButtonVisible = false;
            _email = null;
            _emailVisible = false;
        }
    }
}
