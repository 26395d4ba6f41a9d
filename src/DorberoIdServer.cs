/*
 * Builds the JSON body for each account endpoint and hands it to the request factory as a POST,
 * returning the request without sending it; the caller sends it and handles the response. Every
 * URL is _baseUrl followed by a "v1/..." path. Device, advertising, locale and platform values are
 * read fresh from NativeManager and BackOffice on each call. Calls acting on the current session
 * use the token stored by SetToken. The sign-in calls (Auth, FacebookAuth, AppleAuth, GoogleAuth,
 * GameCenterAuth, GooglePlayAuth) take the previous token as an argument instead.
 */
namespace BackOfficeSDK
{
    internal class DorberoIdServer
    {
        /// <summary>
        /// Upper bound on locale length sent to the server; longer values are cut in GetLocale.
        /// </summary>
        private const int LOCALE_MAX_LENGTH = 16;

        private readonly string _baseUrl;
        private readonly short _applicationId;
        private readonly IServerRequestFactory _factory;

        /// <summary>
        /// Session token used by Init, the Link methods, UnlinkService and LogOut; it stays null
        /// until SetToken is called, and those bodies then carry a null token.
        /// </summary>
        private string _token;

        /// <summary>
        /// The base URL is joined to paths by plain concatenation, so it needs its trailing slash:
        /// a base of "api/" gives "api/v1/init", while "api" would give "apiv1/init".
        /// </summary>
        public DorberoIdServer(string baseUrl, short applicationId, IServerRequestFactory factory)
        {
            _baseUrl = baseUrl;
            _applicationId = applicationId;
            _factory = factory;
        }

        /// <summary>
        /// Only replaces the stored value; requests already built keep the token they were given.
        /// </summary>
        public void SetToken(string token)
        {
            _token = token;
        }

        /// <summary>
        /// Start-up call that registers this device with the server. It carries the stored token
        /// when one exists; the body omits the token and locale when they are null. forceReturn is
        /// always written under "f", false included.
        /// </summary>
        public IServerRequest<InitResponseData> Init(bool forceReturn)
        {
            InitRequestData postData = new InitRequestData();
            postData.applicationId = _applicationId;
            postData.platformId = GetPlatformId();
            postData.deviceId = GetDeviceId();
            postData.advertisingId = GetAdvertiseId();
            postData.locale = GetLocale();
            postData.token = _token;
            postData.forceReturn = forceReturn;

            return _factory.CreatePostRequest<InitRequestData, InitResponseData>(_baseUrl + "v1/init", postData);
        }

        /// <summary>
        /// Email sign-in; previousToken and linkFacebookToken are optional and are left out of the
        /// JSON when null, so passing null for both sends only email, app, p and locale.
        /// </summary>
        public IServerRequest<AuthResponseData> Auth(string email, string linkFacebookToken, string previousToken)
        {
            AuthRequestData postData = new AuthRequestData();
            postData.email = email;
            postData.applicationId = _applicationId;
            postData.platformId = GetPlatformId();
            postData.locale = GetLocale();
            postData.token = previousToken;
            postData.linkToken = linkFacebookToken;

            return _factory.CreatePostRequest<AuthRequestData, AuthResponseData>(_baseUrl + "v1/auth", postData);
        }

        /// <summary>
        /// Second step of email sign-in: the request id from AuthResponseData plus the code the
        /// user typed. Its response is the full user data.
        /// </summary>
        public IServerRequest<UserResponseData> SubmitCode(string requestId, uint code)
        {
            SubmitCodeRequestData postData = new SubmitCodeRequestData();
            postData.requestId = requestId;
            postData.code = code;

            return _factory.CreatePostRequest<SubmitCodeRequestData, UserResponseData>(_baseUrl + "v1/code", postData);
        }

        /// <summary>
        /// Uses the token argument rather than the stored _token, so it can query a token not yet
        /// passed to SetToken.
        /// </summary>
        public IServerRequest<UserResponseData> GetMyUser(string token, bool forceReturn)
        {
            UserRequestData postData = new UserRequestData();
            postData.token = token;
            postData.forceReturn = forceReturn;

            return _factory.CreatePostRequest<UserRequestData, UserResponseData>(_baseUrl + "v1/me", postData);
        }

        /// <summary>
        /// Links a Facebook account to the session identified by the stored token; the response
        /// describes the linked service.
        /// </summary>
        public IServerRequest<UserServiceData> LinkFacebook(string facebookToken)
        {
            LinkFacebookRequestData postData = new LinkFacebookRequestData();
            postData.token = _token;
            postData.facebookToken = facebookToken;

            return _factory.CreatePostRequest<LinkFacebookRequestData, UserServiceData>(_baseUrl + "v1/facebook-link", postData);
        }

        /// <summary>
        /// The Apple token goes into the generic "code" field shared by the Apple, Google and
        /// Google Play link calls.
        /// </summary>
        public IServerRequest<UserServiceData> LinkApple(string appleToken)
        {
            LinkServiceRequestData postData = new LinkServiceRequestData();
            postData.token = _token;
            postData.code = appleToken;

            return _factory.CreatePostRequest<LinkServiceRequestData, UserServiceData>(_baseUrl + "v1/apple-link", postData);
        }

        /// <summary>
        /// Same body as LinkApple and LinkGooglePlay; only the endpoint path tells the server which
        /// service the code belongs to.
        /// </summary>
        public IServerRequest<UserServiceData> LinkGoogle(string googleToken)
        {
            LinkServiceRequestData postData = new LinkServiceRequestData();
            postData.token = _token;
            postData.code = googleToken;
            return _factory.CreatePostRequest<LinkServiceRequestData, UserServiceData>(_baseUrl + "v1/google-link", postData);
        }

        /// <summary>
        /// Copies the Game Center credentials field by field. The signature under "pid" is dropped
        /// from the JSON when null.
        /// </summary>
        public IServerRequest<UserServiceData> LinkGameCenter(GameCenterCredentials credentials)
        {
            LinkGameCenterRequestData postData = new LinkGameCenterRequestData();
            postData.token = _token;
            postData.displayName = credentials.displayName;
            postData.teamPlayerSignature = credentials.teamPlayerSignature;
            postData.playerSignatureDeprecated = credentials.playerSignatureDeprecated;

            return _factory.CreatePostRequest<LinkGameCenterRequestData, UserServiceData>(_baseUrl + "v1/gamecenter-link", postData);
        }

        public IServerRequest<UserServiceData> LinkGooglePlay(string googleToken)
        {
            LinkServiceRequestData postData = new LinkServiceRequestData();
            postData.token = _token;
            postData.code = googleToken;
            return _factory.CreatePostRequest<LinkServiceRequestData, UserServiceData>(_baseUrl + "v1/googleplay-link", postData);
        }

        /// <summary>
        /// The response type is object, so a successful unlink returns no typed data to the caller.
        /// </summary>
        public IServerRequest<object> UnlinkService(string serviceId, string type)
        {
            UnlinkServiceRequestData postData = new UnlinkServiceRequestData();
            postData.token = _token;
            postData.serviceId = serviceId;
            postData.type = type;

            return _factory.CreatePostRequest<UnlinkServiceRequestData, object>(_baseUrl + "v1/service-unlink", postData);
        }

        /// <summary>
        /// Unlike the email Auth body, the "tk" field here is always written, as JSON null when
        /// there is no previous token.
        /// </summary>
        public IServerRequest<ServiceAuthResponseData> FacebookAuth(string facebookToken, string previousToken)
        {
            FacebookAuthRequestData postData = new FacebookAuthRequestData();
            postData.facebookToken = facebookToken;
            postData.applicationId = _applicationId;
            postData.platformId = GetPlatformId();
            postData.locale = GetLocale();
            postData.token = previousToken;

            return _factory.CreatePostRequest<FacebookAuthRequestData, ServiceAuthResponseData>(_baseUrl + "v1/facebook", postData);
        }

        /// <summary>
        /// Apple sign-in shares ServiceAuthRequestData with the Google and Google Play sign-ins;
        /// the endpoint path selects the service.
        /// </summary>
        public IServerRequest<ServiceAuthResponseData> AppleAuth(string appleToken, string previousToken)
        {
            ServiceAuthRequestData postData = new ServiceAuthRequestData();
            postData.code = appleToken;
            postData.applicationId = _applicationId;
            postData.platformId = GetPlatformId();
            postData.locale = GetLocale();
            postData.token = previousToken;

            return _factory.CreatePostRequest<ServiceAuthRequestData, ServiceAuthResponseData>(_baseUrl + "v1/apple", postData);
        }

        public IServerRequest<ServiceAuthResponseData> GoogleAuth(string googleToken, string previousToken)
        {
            ServiceAuthRequestData postData = new ServiceAuthRequestData();
            postData.code = googleToken;
            postData.applicationId = _applicationId;
            postData.platformId = GetPlatformId();
            postData.locale = GetLocale();
            postData.token = previousToken;

            return _factory.CreatePostRequest<ServiceAuthRequestData, ServiceAuthResponseData>(_baseUrl + "v1/google", postData);
        }

        /// <summary>
        /// Builds the same Game Center signature fields as LinkGameCenter, plus the app, platform,
        /// locale and previous token that every sign-in call sends.
        /// </summary>
        public IServerRequest<ServiceAuthResponseData> GameCenterAuth(GameCenterCredentials credentials, string previousToken)
        {
            GameCenterAuthRequestData postData = new GameCenterAuthRequestData();
            postData.displayName = credentials.displayName;
            postData.teamPlayerSignature = credentials.teamPlayerSignature;
            postData.playerSignatureDeprecated = credentials.playerSignatureDeprecated;
            postData.applicationId = _applicationId;
            postData.platformId = GetPlatformId();
            postData.locale = GetLocale();
            postData.token = previousToken;

            return _factory.CreatePostRequest<GameCenterAuthRequestData, ServiceAuthResponseData>(_baseUrl + "v1/gamecenter", postData);
        }

        public IServerRequest<ServiceAuthResponseData> GooglePlayAuth(string googleToken, string previousToken)
        {
            ServiceAuthRequestData postData = new ServiceAuthRequestData();
            postData.code = googleToken;
            postData.applicationId = _applicationId;
            postData.platformId = GetPlatformId();
            postData.locale = GetLocale();
            postData.token = previousToken;

            return _factory.CreatePostRequest<ServiceAuthRequestData, ServiceAuthResponseData>(_baseUrl + "v1/googleplay", postData);
        }

        /// <summary>
        /// The "all" flag is a bool with default ignoring, so only true reaches the server; false
        /// is omitted rather than sent.
        /// </summary>
        public IServerRequest<LogOutResponseData> LogOut(bool logOutFromAllDevices)
        {
            LogOutRequestData postData = new LogOutRequestData();
            postData.token = _token;
            postData.logOutFromAllDevices = logOutFromAllDevices;
            postData.deviceId = GetDeviceId();
            postData.advertisingId = GetAdvertiseId();
            postData.locale = GetLocale();
            return _factory.CreatePostRequest<LogOutRequestData, LogOutResponseData>(_baseUrl + "v1/logout", postData);
        }

        private string GetDeviceId()
        {
            return NativeManager.GetDeviceId();
        }

        private string GetAdvertiseId()
        {
            return NativeManager.GetAdvertiseId();
        }

        /// <summary>
        /// A 20-character locale is cut to its first 16 characters; null passes through and is then
        /// omitted from request bodies.
        /// </summary>
        private string GetLocale()
        {
            string locale = NativeManager.GetLocale();
            if (locale != null && locale.Length > LOCALE_MAX_LENGTH)
            {
                locale = locale.Substring(0, LOCALE_MAX_LENGTH);
            }
            return locale;
        }

        /// <summary>
        /// The platform id comes from BackOffice and is sent as a single byte under "p".
        /// </summary>
        private byte GetPlatformId()
        {
            return BackOffice.GetPlatformId();
        }
    }
}
