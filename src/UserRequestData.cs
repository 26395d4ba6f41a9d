/*
 * Body of the user lookup call: the token to look up and the "f" flag, both always written.
 */
using Newtonsoft.Json;

namespace BackOfficeSDK
{
    [JsonObject(MemberSerialization.OptIn)]
    internal class UserRequestData
    {
        [JsonProperty(PropertyName = "tk")]
        public string token;

        [JsonProperty(PropertyName = "f")]
        public bool forceReturn;
    }
}
