// Stand-in for the Game Center identity plugin (GCIdentityPlugin): generates the local player's identity signature from the engine's Social user.
using System;
using System.Collections;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine;

namespace GCIdentityPlugin
{
    /// <summary>
    /// GenerateIdentity / GenerateIdentityDeprecated answer on a later frame by sending
    /// "OnIdentitySuccess" (identity JSON) or "OnIdentityError" (error JSON) to the GameObject of
    /// the given name. The player is signed in when UnityHost.SocialUserId is set when the request
    /// starts.
    /// </summary>
    public class GCIdentity
    {
        /// <summary>
        /// Where the stand-in says its (not existing) signing key is.
        /// </summary>
        private const string PUBLIC_KEY_URL = "https://gamecenter.standin.example/public-key/standin-1.cer";

        /// <summary>
        /// GKErrorNotAuthenticated.
        /// </summary>
        private const long NOT_AUTHENTICATED_ERROR_CODE = 6;

        /// <summary>
        /// Writes '+' and other base64 characters as they are rather than as \u escapes.
        /// </summary>
        private static readonly JsonWriterOptions WriterOptions = new JsonWriterOptions
        {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        public string playerId;
        public string publicKey;
        public string signature;
        public string salt;
        public long timestamp;

        /// <summary>
        /// Reads the identity JSON the plugin sends.
        /// </summary>
        public GCIdentity(string identityString)
        {
            using (JsonDocument document = JsonDocument.Parse(identityString))
            {
                JsonElement root = document.RootElement;
                playerId = ReadString(root, "playerId");
                publicKey = ReadString(root, "publicKey");
                signature = ReadString(root, "signature");
                salt = ReadString(root, "salt");
                if (root.ValueKind == JsonValueKind.Object
                    && root.TryGetProperty("timestamp", out JsonElement timestampElement)
                    && timestampElement.ValueKind == JsonValueKind.Number)
                {
                    timestamp = timestampElement.GetInt64();
                }
            }
        }

        /// <summary>
        /// The team player identity.
        /// </summary>
        public static void GenerateIdentity(string gameObjectName)
        {
            Generate(gameObjectName, "T:");
        }

        /// <summary>
        /// The game player identity.
        /// </summary>
        public static void GenerateIdentityDeprecated(string gameObjectName)
        {
            Generate(gameObjectName, "G:");
        }

        private static void Generate(string gameObjectName, string playerIdPrefix)
        {
            string socialUserId = UnityHost.SocialUserId;
            string methodName;
            string message;
            if (socialUserId != null)
            {
                methodName = "OnIdentitySuccess";
                message = CreateIdentityJson(playerIdPrefix + socialUserId);
            }
            else
            {
                methodName = "OnIdentityError";
                message = CreateErrorJson(NOT_AUTHENTICATED_ERROR_CODE, "The requested operation could not be completed because local player has not been authenticated.");
            }

            GCIdentityRunner.Instance.StartCoroutine(SendOnNextFrame(gameObjectName, methodName, message));
        }

        private static IEnumerator SendOnNextFrame(string gameObjectName, string methodName, string message)
        {
            yield return null;

            GameObject target = GameObject.Find(gameObjectName);
            if (target != null)
            {
                target.SendMessage(methodName, message);
            }
            else
            {
                Debug.LogWarning("GCIdentity: object " + gameObjectName + " not found, " + methodName + " dropped");
            }
        }

        private static string CreateIdentityJson(string playerId)
        {
            byte[] saltBytes = RandomNumberGenerator.GetBytes(16);
            string salt = Convert.ToBase64String(saltBytes);
            long timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            // The signature is the base64 SHA-256 of playerId, the base64 salt text and the
            // decimal timestamp, made with no key at all; Game Center instead signs the player ID,
            // bundle ID, big-endian timestamp and raw salt with Apple's private key, so a server
            // that checks it against a real public key rejects this one.
            byte[] signed = Encoding.UTF8.GetBytes(playerId + salt + timestamp.ToString(CultureInfo.InvariantCulture));
            string signature = Convert.ToBase64String(SHA256.HashData(signed));

            var buffer = new System.IO.MemoryStream();
            using (var writer = new Utf8JsonWriter(buffer, WriterOptions))
            {
                writer.WriteStartObject();
                writer.WriteString("playerId", playerId);
                writer.WriteString("publicKey", PUBLIC_KEY_URL);
                writer.WriteString("signature", signature);
                writer.WriteString("salt", salt);
                writer.WriteNumber("timestamp", timestamp);
                writer.WriteEndObject();
            }
            return Encoding.UTF8.GetString(buffer.ToArray());
        }

        internal static string CreateErrorJson(long code, string description)
        {
            var buffer = new System.IO.MemoryStream();
            using (var writer = new Utf8JsonWriter(buffer, WriterOptions))
            {
                writer.WriteStartObject();
                writer.WriteNumber("code", code);
                writer.WriteString("description", description);
                writer.WriteEndObject();
            }
            return Encoding.UTF8.GetString(buffer.ToArray());
        }

        internal static string ReadString(JsonElement root, string name)
        {
            if (root.ValueKind == JsonValueKind.Object
                && root.TryGetProperty(name, out JsonElement element)
                && element.ValueKind == JsonValueKind.String)
            {
                return element.GetString();
            }
            return null;
        }
    }
}
