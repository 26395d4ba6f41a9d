/*
 * Init response: the shared user fields plus an "on" flag telling whether the account is
 * registered.
 */
using Newtonsoft.Json;

namespace BackOfficeSDK
{
    [JsonObject(MemberSerialization.OptIn)]
    internal class InitResponseData : UserResponseData
    {
        [JsonProperty(PropertyName = "on")]
        public bool isRegistered;
    }
}
