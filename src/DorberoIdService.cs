using System.Collections.Generic;

namespace BackOfficeSDK
{
    /// <summary>
    /// The DorberoId module of one game: its account, storage, server, services and overlay.
    /// </summary>
    internal class DorberoIdService
    {
        public readonly IUserAppsService userAppsService;
        public readonly ISocialLoginFactory socialLoginFactory;
        public readonly IDorberoIdAnalytics analyticsService;

        /// <summary>
        /// Set once a full profile has come back in this run.
        /// </summary>
        private bool _hasFullProfile;

        public DorberoIdService(IDorberoIdFactory factory, short applicationId, bool isProduction)
        {
            ApplicationId = applicationId;
            LocalStorage = factory.CreateLocalStorage(isProduction);
            Server = factory.CreateServer(applicationId, isProduction);
            userAppsService = factory.CreateUserAppsService();
            socialLoginFactory = factory.CreateSocialLoginFactory();
            analyticsService = factory.CreateAnalyticsService();

            // The saved account is used until the server answers init.
            SetAccount(LocalStorage.GetAccount());

            OverlayController = new OverlayController(this, factory.CreateCanvasManager());
        }

        public short ApplicationId { get; private set; }

        public DorberoIdLocalStorage LocalStorage { get; private set; }

        public DorberoIdServer Server { get; private set; }

        public OverlayController OverlayController { get; private set; }

        public Account Account { get; private set; }

        public bool IsInitialized { get; private set; }

        /// <summary>
        /// Resolves with the account the server answers, or null when it could not be reached.
        /// </summary>
        public IPromise<Account> Init()
        {
            Promise<Account> promise = new Promise<Account>();
            Server.Init(false).Send().Done(response =>
            {
                if (response.isError)
                {
                    promise.Resolve(null);
                    return;
                }

                if (!response.data.isRegistered)
                {
                    UpdateGuestAccount(response.data.id, response.data.token);
                }
                else if (response.data.cached)
                {
                    // The saved account is still the server's; only its token may be new.
                    UpdateToken(response.data.token);
                }
                else
                {
                    UpdateRegisteredAccount(response.data);
                }

                IsInitialized = true;
                promise.Resolve(Account);
            });
            return promise;
        }

        public void UpdateRegisteredAccount(UserResponseData data)
        {
            if (!data.cached)
            {
                _hasFullProfile = true;
            }

            InternalAccount internalAccount = new InternalAccount
            {
                id = data.id,
                token = data.token,
                email = data.email,
                applications = data.applications,
                links = data.links
            };
            SetAccount(new Account(internalAccount, true));
            SaveAccountToLocalStorage();
        }

        /// <summary>
        /// A guest is not saved; the saved registered account is forgotten.
        /// </summary>
        public void UpdateGuestAccount(long id, string token)
        {
            SetAccount(new Account(new InternalAccount { id = id, token = token }, false));
            LocalStorage.RemoveAccount();
        }

        public void UpdateToken(string token)
        {
            Account.internalAccount.token = token;
            SetAccount(Account);
            SaveAccountToLocalStorage();
        }

        public void AddServiceToAccount(UserServiceData service)
        {
            if (Account.internalAccount.links == null)
            {
                Account.internalAccount.links = new List<UserServiceData>();
            }

            Account.internalAccount.links.Add(service);
            SaveAccountToLocalStorage();
        }

        public void SaveAccountToLocalStorage()
        {
            if (Account.IsRegistered)
            {
                LocalStorage.SaveAccount(Account);
            }
        }

        /// <summary>
        /// Forgets the saved account; the session goes on unregistered, without a token.
        /// </summary>
        public void RemoveAccount()
        {
            LocalStorage.RemoveAccount();
            SetAccount(new Account(new InternalAccount(), false));
        }

        public bool ShouldForceAccountRequest()
        {
            return !_hasFullProfile;
        }

        private void SetAccount(Account account)
        {
            Account = account;
            Server.SetToken(account != null ? account.Token : null);
            analyticsService.SetAccount(account);
        }
    }
}
