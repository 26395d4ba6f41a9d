// Stand-in for the DorberoId account server's user store (the real one can't be had here):
// users, session tokens, each device's guest, email accounts and linked service accounts, all
// in memory. Not thread-safe by itself; StandInServer only calls it under its one lock.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;

namespace DorberoIdServer
{
    internal sealed class AccountStore
    {
        private long _nextUserId = 1001;
        private long _nextLinkId = 1;
        private readonly Dictionary<long, User> _users = new Dictionary<long, User>();
        private readonly Dictionary<string, long> _tokens = new Dictionary<string, long>();
        private readonly Dictionary<string, long> _deviceGuests = new Dictionary<string, long>();
        private readonly Dictionary<string, long> _emailUsers = new Dictionary<string, long>();

        public User NewUser(string email)
        {
            User user = new User();
            user.Id = _nextUserId++;
            user.Email = email;
            _users[user.Id] = user;
            return user;
        }

        public string NewToken(User user)
        {
            string token = NewSecret("tk");
            _tokens[token] = user.Id;
            return token;
        }

        /// <summary>
        /// The user of a valid token, or null for a null, unknown or revoked one.
        /// </summary>
        public User UserOfToken(string token)
        {
            long userId;
            if (string.IsNullOrEmpty(token) || !_tokens.TryGetValue(token, out userId))
            {
                return null;
            }
            return _users[userId];
        }

        public void RevokeToken(string token)
        {
            _tokens.Remove(token);
        }

        public void RevokeAllTokens(User user)
        {
            foreach (string token in _tokens.Where(pair => pair.Value == user.Id).Select(pair => pair.Key).ToList())
            {
                _tokens.Remove(token);
            }
        }

        /// <summary>
        /// The device's guest, made on the device's first call; without a device id, a fresh guest
        /// that no device keeps.
        /// </summary>
        public User GuestOfDevice(string deviceId)
        {
            long userId;
            if (string.IsNullOrEmpty(deviceId))
            {
                return NewUser(null);
            }
            if (_deviceGuests.TryGetValue(deviceId, out userId))
            {
                return _users[userId];
            }
            User guest = NewUser(null);
            _deviceGuests[deviceId] = guest.Id;
            return guest;
        }

        public void SetGuestOfDevice(string deviceId, User guest)
        {
            if (!string.IsNullOrEmpty(deviceId))
            {
                _deviceGuests[deviceId] = guest.Id;
            }
        }

        /// <summary>
        /// The email's user, made on its first sign-in. Emails match without regard to case.
        /// </summary>
        public User UserOfEmail(string email)
        {
            long userId;
            string key = EmailKey(email);
            if (_emailUsers.TryGetValue(key, out userId))
            {
                return _users[userId];
            }
            User user = NewUser(email);
            _emailUsers[key] = user.Id;
            return user;
        }

        public User LinkOwner(string type, string account)
        {
            return _users.Values.FirstOrDefault(user => user.Links.Any(link => link.Type == type && link.Account == account));
        }

        /// <summary>
        /// Links the service account to the user, or answers the error code that forbids it:
        /// 9 when another user has it, 8 when the user already has an account of that service.
        /// </summary>
        public int TryAddLink(User user, string type, string account, string name, out Link link)
        {
            link = null;
            User owner = LinkOwner(type, account);
            if (owner != null && owner != user)
            {
                return StandInServer.ERROR_SERVICE_ACCOUNT_ALREADY_LINKED_TO_ANOTHER_USER;
            }
            if (user.Links.Any(existing => existing.Type == type))
            {
                return StandInServer.ERROR_ANOTHER_SERVICE_ACCOUNT_LINKED;
            }
            link = new Link();
            link.Id = (_nextLinkId++).ToString(CultureInfo.InvariantCulture);
            link.Type = type;
            link.Account = account;
            link.Name = name;
            user.Links.Add(link);
            return 0;
        }

        public static string EmailKey(string email)
        {
            return email.Trim().ToLowerInvariant();
        }

        /// <summary>
        /// A random, unguessable id such as "tk_3f9c...": 32 hex digits after the prefix.
        /// </summary>
        public static string NewSecret(string prefix)
        {
            return prefix + "_" + Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
        }
    }

    internal sealed class User
    {
        public long Id;
        public string Email;
        public short LastApp;
        public readonly HashSet<short> Apps = new HashSet<short>();
        public readonly List<Link> Links = new List<Link>();

        /// <summary>
        /// Marks an app the user came with (0, no app, is ignored).
        /// </summary>
        public void UseApp(short app)
        {
            if (app != 0)
            {
                Apps.Add(app);
                LastApp = app;
            }
        }
    }

    internal sealed class Link
    {
        public string Id;
        public string Type;
        public string Account;
        public string Name;
    }
}
