/*
 * Request body for the email authentication call built by DorberoIdServer.Auth. With opt-in
 * serialization only the attributed fields are written. email, app and p are always written, and
 * the ignored-default fields are left out when null.
 */
using Newtonsoft.Json;

namespace BackOfficeSDK
{
    [JsonObject(MemberSerialization.OptIn)]
    internal class AuthRequestData
    {
        [JsonProperty(PropertyName = "email")]
        public string email;

        [JsonProperty(PropertyName = "app")]
        public short applicationId;

        [JsonProperty(PropertyName = "p")]
        public byte platformId;

        [JsonProperty(PropertyName = "locale", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string locale;

        [JsonProperty(PropertyName = "tk", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string token;

        /// <summary>
        /// Carries the Facebook token passed to Auth, so it is absent from the JSON unless a link
        /// was requested.
        /// </summary>
        [JsonProperty(PropertyName = "ltk", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string linkToken;
    }
}
