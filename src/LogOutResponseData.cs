/*
 * Logout response: a recovery token, an id and a token under "rtk", "id" and "tk".
 */
using Newtonsoft.Json;

namespace BackOfficeSDK
{
    [JsonObject(MemberSerialization.OptIn)]
    internal class LogOutResponseData
    {
        [JsonProperty(PropertyName = "rtk")]
        public string recoveryToken;

        [JsonProperty(PropertyName = "id")]
        public long id;

        [JsonProperty(PropertyName = "tk")]
        public string token;
    }
}
