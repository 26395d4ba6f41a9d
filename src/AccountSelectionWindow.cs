/*
 * Holds the sign-in account list as serialized fields and turns row and button clicks into events.
 * Select and remove events fire only for emails the window already lists. Whoever opens the window
 * fills it through SetCurrentAccount, AddSavedAccount and the loading calls. ResetContent empties
 * everything when BaseWindow opens the window from closed, so each fresh opening starts from an
 * empty list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BackOfficeSDK
{
    /// <summary>
    /// The current account's email and the saved ones, each a row that can be selected; saved
    /// rows can also be removed.
    /// </summary>
    internal class AccountSelectionWindow : BaseWindow, IAccountSelectionWindow
    {
        [SerializeField]
        private string _currentAccountEmail;

        [SerializeField]
        private List<string> _savedAccounts = new List<string>();

        [SerializeField]
        private string _loadingAccount;

        [SerializeField]
        private bool _guestLoading;

        public event Action<string> SelectAccountButtonClickEvent;
        public event Action<string> RemoveAccountButtonClickEvent;
        public event Action ConnectAccountButtonClickEvent;
        public event Action PlayGuestButtonClickEvent;

        public void SetCurrentAccount(InternalAccount account)
        {
            // A null account leaves no current row, and a null current email is never matched by
            // OnSelectAccountButtonClick.
            _currentAccountEmail = account != null ? account.email : null;
        }

        public void AddSavedAccount(string email)
        {
            // Adding the same email twice still leaves one row.
            if (!_savedAccounts.Contains(email))
            {
                _savedAccounts.Add(email);
            }
        }

        public void RemoveSavedAccount(string email)
        {
            _savedAccounts.Remove(email);
        }

        public void StartAccountLoading(string email)
        {
            _loadingAccount = email;
        }

        public void FinishAccountLoading(string email)
        {
            // Finishing an email other than the one loading leaves the marker set, so a late
            // finish for an earlier row cannot clear a newer load.
            if (_loadingAccount == email)
            {
                _loadingAccount = null;
            }
        }

        public void StartGuestLoading()
        {
            _guestLoading = true;
        }

        public void FinishGuestLoading()
        {
            _guestLoading = false;
        }

        public void OnSelectAccountButtonClick(string email)
        {
            // The current account or any saved row may be selected. A null email never passes,
            // even when no current account is set.
            if (email != null && (email == _currentAccountEmail || _savedAccounts.Contains(email)))
            {
                SelectAccountButtonClickEvent?.Invoke(email);
            }
        }

        public void OnRemoveAccountButtonClick(string email)
        {
            // Only saved rows can be removed; the current account's email alone does not pass
            // unless it is also saved.
            if (_savedAccounts.Contains(email))
            {
                RemoveAccountButtonClickEvent?.Invoke(email);
            }
        }

        public void OnConnectAccountButtonClick()
        {
            ConnectAccountButtonClickEvent?.Invoke();
        }

        public void OnPlayGuestButtonClick()
        {
            PlayGuestButtonClickEvent?.Invoke();
        }

        protected override void ResetContent()
        {
            _currentAccountEmail = null;
            _savedAccounts.Clear();
            _loadingAccount = null;
            _guestLoading = false;
        }
    }
}
