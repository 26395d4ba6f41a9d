/*
 * Shared sign-in body for Apple, Google and Google Play: the service credential under "code", with
 * app, platform and previous token. Only locale is dropped when null.
 */
using Newtonsoft.Json;

namespace BackOfficeSDK
{
    [JsonObject(MemberSerialization.OptIn)]
    internal class ServiceAuthRequestData
    {
        [JsonProperty(PropertyName = "code")]
        public string code;

        [JsonProperty(PropertyName = "app")]
        public short applicationId;

        [JsonProperty(PropertyName = "p")]
        public byte platformId;

        [JsonProperty(PropertyName = "locale", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string locale;

        /// <summary>
        /// Always written, as JSON null when there is no previous token.
        /// </summary>
        [JsonProperty(PropertyName = "tk")]
        public string token;
    }
}
