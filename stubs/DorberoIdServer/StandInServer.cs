// Stand-in for the DorberoId account server (v1/init, v1/auth, v1/code, v1/me, service sign-in,
// service link/unlink, v1/logout) and for the endpoint-lookup / device-registration server
// (GET api/v1/init, POST v1/kostil) that the SDK's requests go to, which can't be had here.
// All state lives in memory (accounts in AccountStore); it is lost when the server stops.
// Listens on 127.0.0.1 only.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DorberoIdServer
{
    public sealed class StandInServer : IDisposable
    {
        // Error codes, as the SDK's DorberoIdConstants names them.
        private const int ERROR_INVALID_INPUT = 1;
        private const int ERROR_REQUEST_EXPIRED = 2;
        private const int ERROR_CODE_NOT_VALID = 3;
        private const int ERROR_CODE_EXPIRED = 4;
        private const int ERROR_FACEBOOK_TOKEN_IS_NOT_VALID = 6;
        private const int ERROR_INVALID_OR_EXPIRED_TOKEN = 7;
        internal const int ERROR_ANOTHER_SERVICE_ACCOUNT_LINKED = 8;
        internal const int ERROR_SERVICE_ACCOUNT_ALREADY_LINKED_TO_ANOTHER_USER = 9;
        private const int ERROR_APPLE_TOKEN_IS_NOT_VALID = 10;
        private const int ERROR_GOOGLE_TOKEN_IS_NOT_VALID = 20;

        private const string FACEBOOK = "facebook";
        private const string APPLE_ID = "appleid";
        private const string GOOGLE = "google";
        private const string GAME_CENTER = "gamecenter";
        private const string GOOGLE_PLAY = "googleplay";

        // How long a mailed code stays usable.
        private static readonly TimeSpan CodeLifetime = TimeSpan.FromMinutes(10);

        private readonly object _lock = new object();
        private readonly HttpListener _listener;
        private readonly List<AppInfo> _apps;
        private Thread _acceptThread;
        private bool _started;
        private bool _disposed;

        private readonly AccountStore _store = new AccountStore();
        private readonly Dictionary<string, CodeRequest> _codeRequests = new Dictionary<string, CodeRequest>();
        private readonly Dictionary<string, string> _lastCodes = new Dictionary<string, string>();
        private readonly Dictionary<string, LinkTicket> _linkTickets = new Dictionary<string, LinkTicket>();
        private readonly Dictionary<string, JObject> _registeredDevices = new Dictionary<string, JObject>();

        public StandInServer(int port)
        {
            Origin = "http://127.0.0.1:" + port.ToString(CultureInfo.InvariantCulture);
            _apps = LoadApps();
            _listener = new HttpListener();
            _listener.Prefixes.Add(Origin + "/");
        }

        /// <summary>
        /// "http://127.0.0.1:{port}", without a trailing slash.
        /// </summary>
        public string Origin { get; }

        public void Start()
        {
            lock (_lock)
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(nameof(StandInServer));
                }
                if (_started)
                {
                    throw new InvalidOperationException("already started");
                }
                _started = true;
            }
            _listener.Start();
            _acceptThread = new Thread(AcceptLoop);
            _acceptThread.IsBackground = true;
            _acceptThread.Name = "DorberoIdServer accept";
            _acceptThread.Start();
        }

        /// <summary>
        /// The last code mailed to the email (as printed on the console), or null when none.
        /// </summary>
        public string LastCode(string email)
        {
            if (email == null)
            {
                return null;
            }
            lock (_lock)
            {
                string code;
                return _lastCodes.TryGetValue(AccountStore.EmailKey(email), out code) ? code : null;
            }
        }

        public void Dispose()
        {
            lock (_lock)
            {
                if (_disposed)
                {
                    return;
                }
                _disposed = true;
            }
            try
            {
                if (_listener.IsListening)
                {
                    _listener.Stop();
                }
                _listener.Close();
            }
            catch (ObjectDisposedException)
            {
            }
            if (_acceptThread != null)
            {
                _acceptThread.Join(TimeSpan.FromSeconds(2));
            }
        }

        private void AcceptLoop()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    // Stop() or Close() ends the wait for the next request.
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            string method = context.Request.HttpMethod;
            string path = context.Request.Url.AbsolutePath;
            int status = 200;
            JToken answer;
            try
            {
                answer = Dispatch(method, path.TrimStart('/'), context.Request);
            }
            catch (ApiException e)
            {
                status = e.Status;
                answer = new JObject { ["code"] = e.Code, ["msg"] = e.Message };
            }
            catch (Exception e)
            {
                status = 500;
                answer = new JObject { ["code"] = 500, ["msg"] = "internal error: " + e.Message };
            }

            // Logged before answering, so the line is out by the time the client has the answer.
            Console.WriteLine(method + " " + path + " -> " + status);
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(answer.ToString(Formatting.None));
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine("could not answer " + method + " " + path + ": " + e.Message);
            }
        }

        private JToken Dispatch(string method, string path, HttpListenerRequest request)
        {
            if (path == "api/v1/init")
            {
                RequireMethod(method, "GET", path);
                return new JObject { ["dorberoid"] = new JObject { ["url"] = Origin + "/" } };
            }

            Func<JObject, JToken> handler = FindHandler(path);
            if (handler == null)
            {
                throw new ApiException(404, 404, "unknown path: /" + path);
            }
            RequireMethod(method, "POST", path);
            JObject body = ReadBody(request);
            lock (_lock)
            {
                return handler(body);
            }
        }

        private Func<JObject, JToken> FindHandler(string path)
        {
            switch (path)
            {
                case "v1/init": return Init;
                case "v1/auth": return Auth;
                case "v1/code": return SubmitCode;
                case "v1/me": return Me;
                case "v1/facebook": return req => ServiceSignIn(req, FACEBOOK);
                case "v1/apple": return req => ServiceSignIn(req, APPLE_ID);
                case "v1/google": return req => ServiceSignIn(req, GOOGLE);
                case "v1/googleplay": return req => ServiceSignIn(req, GOOGLE_PLAY);
                case "v1/gamecenter": return req => ServiceSignIn(req, GAME_CENTER);
                case "v1/facebook-link": return req => LinkService(req, FACEBOOK);
                case "v1/apple-link": return req => LinkService(req, APPLE_ID);
                case "v1/google-link": return req => LinkService(req, GOOGLE);
                case "v1/googleplay-link": return req => LinkService(req, GOOGLE_PLAY);
                case "v1/gamecenter-link": return req => LinkService(req, GAME_CENTER);
                case "v1/service-unlink": return UnlinkService;
                case "v1/logout": return LogOut;
                case "v1/kostil": return RegisterDevice;
                default: return null;
            }
        }

        private static void RequireMethod(string method, string expected, string path)
        {
            if (method != expected)
            {
                throw new ApiException(405, 405, "/" + path + " takes " + expected + ", not " + method);
            }
        }

        private static JObject ReadBody(HttpListenerRequest request)
        {
            string text;
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                text = reader.ReadToEnd();
            }
            if (string.IsNullOrWhiteSpace(text))
            {
                return new JObject();
            }
            try
            {
                using (JsonTextReader json = new JsonTextReader(new StringReader(text)))
                {
                    json.DateParseHandling = DateParseHandling.None;
                    JObject body = JToken.ReadFrom(json) as JObject;
                    if (body == null)
                    {
                        throw Invalid("the body must be a JSON object");
                    }
                    return body;
                }
            }
            catch (JsonException e)
            {
                throw Invalid("the body is not valid JSON: " + e.Message);
            }
        }

        // ---- account calls (all run under _lock) ----

        private JToken Init(JObject req)
        {
            short app = AppOf(req);
            string token = Str(req, "tk");
            User user = _store.UserOfToken(token);
            if (user == null)
            {
                user = _store.GuestOfDevice(Str(req, "id"));
                token = _store.NewToken(user);
            }
            else if (!Bool(req, "f"))
            {
                // A session the SDK already holds gets the cached answer unless forced.
                user.UseApp(app);
                return new JObject { ["id"] = user.Id, ["tk"] = token, ["c"] = true, ["on"] = user.Email != null };
            }
            user.UseApp(app);
            JObject answer = Profile(user, token, app);
            answer["on"] = user.Email != null;
            return answer;
        }

        private JToken Auth(JObject req)
        {
            string email = Str(req, "email");
            email = email == null ? null : email.Trim();
            if (string.IsNullOrEmpty(email) || email.IndexOf('@') < 0)
            {
                throw Invalid("email is not valid");
            }
            CodeRequest request = new CodeRequest();
            request.Id = AccountStore.NewSecret("req");
            request.Email = email;
            request.Code = RandomNumberGenerator.GetInt32(100000, 1000000);
            request.Created = DateTime.UtcNow;
            request.App = AppOf(req);
            request.LinkToken = Str(req, "ltk");
            _codeRequests[request.Id] = request;

            string code = request.Code.ToString(CultureInfo.InvariantCulture);
            _lastCodes[AccountStore.EmailKey(email)] = code;
            Console.WriteLine("code for " + email + ": " + code);
            return new JObject { ["req"] = request.Id };
        }

        private JToken SubmitCode(JObject req)
        {
            string id = Str(req, "req");
            CodeRequest request;
            if (id == null || !_codeRequests.TryGetValue(id, out request))
            {
                throw new ApiException(ERROR_REQUEST_EXPIRED, "unknown request id");
            }
            if (DateTime.UtcNow - request.Created >= CodeLifetime)
            {
                throw new ApiException(ERROR_CODE_EXPIRED, "the code has expired");
            }
            long? code = Long(req, "code");
            if (code == null || code.Value != request.Code)
            {
                throw new ApiException(ERROR_CODE_NOT_VALID, "wrong code");
            }
            _codeRequests.Remove(id);

            User user = _store.UserOfEmail(request.Email);
            user.UseApp(request.App);
            LinkTicket ticket;
            if (request.LinkToken != null && _linkTickets.TryGetValue(request.LinkToken, out ticket))
            {
                try
                {
                    AddLink(user, ticket.Type, ticket.Account, ticket.Name);
                    _linkTickets.Remove(request.LinkToken);
                }
                catch (ApiException e)
                {
                    // The sign-in still succeeds; the service account just stays unlinked.
                    Console.WriteLine("link token not linked to user " + user.Id + ": " + e.Message);
                }
            }
            return Profile(user, _store.NewToken(user), request.App);
        }

        private JToken Me(JObject req)
        {
            string token = Str(req, "tk");
            User user = RequireUser(token);
            if (!Bool(req, "f"))
            {
                return new JObject { ["id"] = user.Id, ["tk"] = token, ["c"] = true };
            }
            return Profile(user, token, user.LastApp);
        }

        private JToken ServiceSignIn(JObject req, string type)
        {
            short app = AppOf(req);
            string account;
            string name;
            ReadServiceAccount(req, type, out account, out name);

            User owner = _store.LinkOwner(type, account);
            if (owner != null)
            {
                owner.UseApp(app);
                return Profile(owner, _store.NewToken(owner), app);
            }

            LinkTicket ticket = new LinkTicket();
            ticket.Type = type;
            ticket.Account = account;
            ticket.Name = name;
            string linkToken = AccountStore.NewSecret("ltk");
            _linkTickets[linkToken] = ticket;
            return new JObject { ["ltk"] = linkToken };
        }

        private JToken LinkService(JObject req, string type)
        {
            User user = RequireUser(Str(req, "tk"));
            string account;
            string name;
            ReadServiceAccount(req, type, out account, out name);
            return LinkJson(AddLink(user, type, account, name));
        }

        private JToken UnlinkService(JObject req)
        {
            User user = RequireUser(Str(req, "tk"));
            string id = Str(req, "id");
            string type = Str(req, "type");
            user.Links.RemoveAll(link => link.Id == id && (type == null || link.Type == type));
            return new JObject();
        }

        private JToken LogOut(JObject req)
        {
            string token = Str(req, "tk");
            User user = RequireUser(token);
            if (Bool(req, "all"))
            {
                _store.RevokeAllTokens(user);
            }
            else
            {
                _store.RevokeToken(token);
            }

            User guest = _store.NewUser(null);
            guest.LastApp = user.LastApp;
            _store.SetGuestOfDevice(Str(req, "id"), guest);
            return new JObject
            {
                ["rtk"] = _store.NewToken(user),
                ["id"] = guest.Id,
                ["tk"] = _store.NewToken(guest)
            };
        }

        private JToken RegisterDevice(JObject req)
        {
            string deviceId = Str(req, "id");
            if (string.IsNullOrEmpty(deviceId))
            {
                throw Invalid("device id is empty");
            }
            string token = AccountStore.NewSecret("dtk");
            JObject device = new JObject
            {
                ["id"] = deviceId,
                ["app"] = Str(req, "app"),
                ["p"] = Long(req, "p"),
                ["adid"] = Str(req, "adid"),
                ["locale"] = Str(req, "locale"),
                ["fb"] = Str(req, "fb")
            };
            _registeredDevices[token] = device;
            Console.WriteLine("device " + deviceId + " registered (" + _registeredDevices.Count + " registrations)");
            return new JObject { ["tk"] = token };
        }

        private User RequireUser(string token)
        {
            User user = _store.UserOfToken(token);
            if (user == null)
            {
                throw new ApiException(ERROR_INVALID_OR_EXPIRED_TOKEN, "invalid or expired token");
            }
            return user;
        }

        private Link AddLink(User user, string type, string account, string name)
        {
            Link link;
            int error = _store.TryAddLink(user, type, account, name, out link);
            if (error == ERROR_SERVICE_ACCOUNT_ALREADY_LINKED_TO_ANOTHER_USER)
            {
                throw new ApiException(error, "this " + type + " account is linked to another user");
            }
            if (error != 0)
            {
                throw new ApiException(error, "the user already has a " + type + " account linked");
            }
            return link;
        }

        /// <summary>
        /// The service account is the text after the first ':' of the token or code (the whole
        /// string when it has none); for Game Center it is the team player id (tid.id).
        /// </summary>
        private static void ReadServiceAccount(JObject req, string type, out string account, out string name)
        {
            if (type == GAME_CENTER)
            {
                JObject signature = req["tid"] as JObject;
                account = signature == null ? null : Str(signature, "id");
                if (string.IsNullOrEmpty(account))
                {
                    throw ServiceError(type);
                }
                name = Str(req, "name");
                if (string.IsNullOrEmpty(name))
                {
                    name = account;
                }
                return;
            }

            string token = Str(req, type == FACEBOOK ? "fb" : "code");
            if (string.IsNullOrEmpty(token))
            {
                throw ServiceError(type);
            }
            int colon = token.IndexOf(':');
            account = colon < 0 ? token : token.Substring(colon + 1);
            if (account.Length == 0)
            {
                throw ServiceError(type);
            }
            name = account;
        }

        private static ApiException ServiceError(string type)
        {
            switch (type)
            {
                case FACEBOOK:
                    return new ApiException(ERROR_FACEBOOK_TOKEN_IS_NOT_VALID, "Facebook token is not valid");
                case APPLE_ID:
                    return new ApiException(ERROR_APPLE_TOKEN_IS_NOT_VALID, "Apple token is not valid");
                case GAME_CENTER:
                    return new ApiException(ERROR_GOOGLE_TOKEN_IS_NOT_VALID, "Game Center credentials are not valid");
                default:
                    return new ApiException(ERROR_GOOGLE_TOKEN_IS_NOT_VALID, "Google token is not valid");
            }
        }

        // ---- answers ----

        private JObject Profile(User user, string token, short app)
        {
            JArray apps = new JArray();
            foreach (AppInfo info in _apps)
            {
                apps.Add(new JObject
                {
                    ["id"] = info.Id,
                    ["title"] = info.Title,
                    ["platformId"] = info.PlatformId,
                    ["on"] = user.Apps.Contains(info.Id),
                    ["ico"] = info.Icon
                });
            }
            return new JObject
            {
                ["id"] = user.Id,
                ["app"] = app,
                ["tk"] = token,
                ["email"] = user.Email,
                ["apps"] = apps,
                ["links"] = new JArray(user.Links.Select(LinkJson)),
                ["c"] = false
            };
        }

        private static JObject LinkJson(Link link)
        {
            return new JObject
            {
                ["id"] = link.Id,
                ["type"] = link.Type,
                ["name"] = link.Name,
                ["iid"] = link.Account
            };
        }

        // ---- small helpers ----

        private static List<AppInfo> LoadApps()
        {
            string[] places =
            {
                Path.Combine(AppContext.BaseDirectory, "apps.json"),
                Path.Combine(Path.GetDirectoryName(typeof(StandInServer).Assembly.Location) ?? ".", "apps.json")
            };
            foreach (string place in places)
            {
                if (File.Exists(place))
                {
                    List<AppInfo> apps = JsonConvert.DeserializeObject<List<AppInfo>>(File.ReadAllText(place));
                    return apps ?? new List<AppInfo>();
                }
            }
            throw new FileNotFoundException("apps.json not found beside the server", places[0]);
        }

        private static short AppOf(JObject req)
        {
            long? app = Long(req, "app");
            return app.HasValue && app.Value >= short.MinValue && app.Value <= short.MaxValue ? (short)app.Value : (short)0;
        }

        private static string Str(JObject obj, string key)
        {
            JValue value = obj[key] as JValue;
            if (value == null || value.Value == null)
            {
                return null;
            }
            return Convert.ToString(value.Value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A whole number sent as a JSON number or a numeric string; null otherwise.
        /// </summary>
        private static long? Long(JObject obj, string key)
        {
            long number;
            string text = Str(obj, key);
            return long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? number : (long?)null;
        }

        private static bool Bool(JObject obj, string key)
        {
            JValue value = obj[key] as JValue;
            return value != null && value.Type == JTokenType.Boolean && (bool)value.Value;
        }

        private static ApiException Invalid(string message)
        {
            return new ApiException(ERROR_INVALID_INPUT, message);
        }

        private sealed class ApiException : Exception
        {
            public readonly int Status;
            public readonly int Code;

            public ApiException(int code, string message) : this(400, code, message)
            {
            }

            public ApiException(int status, int code, string message) : base(message)
            {
                Status = status;
                Code = code;
            }
        }

        /// <summary>
        /// What a link token (ltk) stands for: a service account no user has linked yet.
        /// </summary>
        private sealed class LinkTicket
        {
            public string Type;
            public string Account;
            public string Name;
        }

        private sealed class CodeRequest
        {
            public string Id;
            public string Email;
            public int Code;
            public DateTime Created;
            public short App;
            public string LinkToken;
        }

        private sealed class AppInfo
        {
            [JsonProperty("id")]
            public short Id { get; set; }

            [JsonProperty("title")]
            public string Title { get; set; }

            [JsonProperty("platformId")]
            public string PlatformId { get; set; }

            [JsonProperty("ico")]
            public string Icon { get; set; }
        }
    }
}
