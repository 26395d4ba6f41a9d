using System.Collections.Generic;

namespace BackOfficeSDK
{
    /// <summary>
    /// The player's DorberoId account as the game sees it.
    /// </summary>
    public class Account
    {
        internal readonly InternalAccount internalAccount;

        internal Account(InternalAccount internalAccount, bool isRegistered)
        {
            this.internalAccount = internalAccount;
            IsRegistered = isRegistered;
        }

        public long Id
        {
            get { return internalAccount.id; }
        }

        public string Token
        {
            get { return internalAccount.token; }
        }

        /// <summary>
        /// True when the account is signed in by email or a service; false for a guest.
        /// </summary>
        public bool IsRegistered { get; private set; }

        public bool IsAnyAccountLinked(string serviceType)
        {
            return internalAccount.links != null && internalAccount.links.Exists(link => link.type == serviceType);
        }
    }

    /// <summary>
    /// What is kept of an account, in memory and in the local storage.
    /// </summary>
    internal class InternalAccount
    {
        public long id;

        public string token;

        public string email;

        public UserApplicationData[] applications;

        public List<UserServiceData> links;
    }

    /// <summary>
    /// Everything the local storage keeps in its file.
    /// </summary>
    internal struct DorberoIdLocalData
    {
        public InternalAccount account;

        public List<SavedEmail> savedEmails;

        public SavedCodeRequest codeRequest;
    }
}
