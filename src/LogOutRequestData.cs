/*
 * Body of the logout call. The token and the device id under "id" are always written. "all"
 * appears only when true, and the advertising id and locale only when not null.
 */
using Newtonsoft.Json;

namespace BackOfficeSDK
{
    [JsonObject(MemberSerialization.OptIn)]
    internal class LogOutRequestData
    {
        [JsonProperty(PropertyName = "tk")]
        public string token;

        [JsonProperty(PropertyName = "all", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool logOutFromAllDevices;

        [JsonProperty(PropertyName = "id")]
        public string deviceId;

        [JsonProperty(PropertyName = "adid", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string advertisingId;

        [JsonProperty(PropertyName = "locale", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string locale;
    }
}
