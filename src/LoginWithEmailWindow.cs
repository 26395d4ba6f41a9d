/*
 * Holds the email login screen's state: the typed email, a service waiting to be linked, the back
 * button's visibility, a submit-in-progress flag and a buttons-enabled flag. Its service buttons
 * are reached through the AuthView component on the same object. The click handlers check these
 * flags before raising events, so a caller mutes clicks with EnableButtons(false),
 * StartEmailSubmitLoading or UpdateBackButtonVisibility(false). ResetContent returns every field
 * to its starting value and clears the AuthView.
 */
using System;
using UnityEngine;

namespace BackOfficeSDK
{
    /// <summary>
    /// Email field, with the services beside it unless the login screen is split.
    /// </summary>
    internal class LoginWithEmailWindow : BaseWindow, ILoginWithEmailWindow
    {
        [SerializeField]
        private string _email;

        /// <summary>
        /// The service whose account is not linked yet; the email signed in next links it.
        /// </summary>
        [SerializeField]
        private string _linkServiceType;

        [SerializeField]
        private bool _backButtonVisible;

        [SerializeField]
        private bool _emailSubmitLoading;

        [SerializeField]
        private bool _buttonsEnabled = true;

        public event Action CancelButtonClickEvent;
        public event Action<string> SubmitEmailButtonClickEvent;

        public IAuthView AuthView
        {
            get { return GetComponent<AuthView>(); }
        }

        public void UpdateEmail(string email)
        {
            _email = email;
        }

        public void UpdateLinkTokenErrorStatus(AuthLinkToken linkToken)
        {
            // A null token clears the pending service.
            _linkServiceType = linkToken != null ? linkToken.serviceType : null;
        }

        public void UpdateBackButtonVisibility(bool visible)
        {
            _backButtonVisible = visible;
        }

        public void StartEmailSubmitLoading()
        {
            _emailSubmitLoading = true;
        }

        public void FinishEmailSubmitLoading()
        {
            _emailSubmitLoading = false;
        }

        public void EnableButtons(bool enabled)
        {
            _buttonsEnabled = enabled;
        }

        public void OnCancelButtonClick()
        {
            // Cancel needs both the back button shown and buttons enabled; if either is off, the
            // click is dropped.
            if (_backButtonVisible && _buttonsEnabled)
            {
                CancelButtonClickEvent?.Invoke();
            }
        }

        /// <summary>
        /// The email as typed; a blank one is not submitted.
        /// </summary>
        public void OnSubmitEmailButtonClick(string email)
        {
            // Three guards apply: buttons enabled, no submit already loading, and text that is
            // neither null, empty nor all whitespace, so "  " is dropped. A second click while a
            // submit is loading is also ignored.
            if (_buttonsEnabled && !_emailSubmitLoading && !string.IsNullOrWhiteSpace(email))
            {
                _email = email.Trim();
                SubmitEmailButtonClickEvent?.Invoke(_email);
            }
        }

        protected override void ResetContent()
        {
            _email = null;
            _linkServiceType = null;
            _backButtonVisible = false;
            _emailSubmitLoading = false;
            _buttonsEnabled = true;
            GetComponent<AuthView>().Clear();
        }
    }
}
