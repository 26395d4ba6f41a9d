/*
 * Body of the unlink call: the session token, and the id and type of the service to remove.
 */
using Newtonsoft.Json;

namespace BackOfficeSDK
{
    [JsonObject(MemberSerialization.OptIn)]
    internal class UnlinkServiceRequestData
    {
        [JsonProperty(PropertyName = "tk")]
        public string token;

        [JsonProperty(PropertyName = "id")]
        public string serviceId;

        [JsonProperty(PropertyName = "type")]
        public string type;
    }
}
