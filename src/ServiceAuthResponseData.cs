/*
 * Sign-in response: the user fields plus a link token under "ltk".
 */
using Newtonsoft.Json;

namespace BackOfficeSDK
{
    [JsonObject(MemberSerialization.OptIn)]
    internal class ServiceAuthResponseData : UserResponseData
    {
        [JsonProperty(PropertyName = "ltk")]
        public string linkToken;
    }
}
