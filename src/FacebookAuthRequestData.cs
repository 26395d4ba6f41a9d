/*
 * Request body for Facebook sign-in: the Facebook token under "fb", with app, platform and
 * previous token. Only locale is dropped when null.
 */
using Newtonsoft.Json;

namespace BackOfficeSDK
{
    [JsonObject(MemberSerialization.OptIn)]
    internal class FacebookAuthRequestData
    {
        [JsonProperty(PropertyName = "fb")]
        public string facebookToken;

        [JsonProperty(PropertyName = "app")]
        public short applicationId;

        [JsonProperty(PropertyName = "p")]
        public byte platformId;

        [JsonProperty(PropertyName = "locale", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string locale;

        /// <summary>
        /// No default ignoring here, so a missing previous token is written as JSON null.
        /// </summary>
        [JsonProperty(PropertyName = "tk")]
        public string token;
    }
}
