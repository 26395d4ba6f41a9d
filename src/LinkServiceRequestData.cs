/*
 * Shared body for the Apple, Google and Google Play link calls. It has no opt-in attribute, and
 * both fields are always written.
 */
using Newtonsoft.Json;

namespace BackOfficeSDK
{
    internal class LinkServiceRequestData
    {
        [JsonProperty(PropertyName = "tk")]
        public string token;

        [JsonProperty(PropertyName = "code")]
        public string code;
    }
}
