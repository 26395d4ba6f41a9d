/*
 * One linked external service. It is returned by the link calls and then added to the account by
 * LinkServicePromise. Its "id" and "type" keys match the fields UnlinkServiceRequestData sends.
 */
using System;
using Newtonsoft.Json;

namespace BackOfficeSDK
{
    [Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    internal class UserServiceData
    {
        [JsonProperty(PropertyName = "id")]
        public string id;

        [JsonProperty(PropertyName = "type")]
        public string type;

        [JsonProperty(PropertyName = "name")]
        public string userName;

        [JsonProperty(PropertyName = "iid")]
        public string internalId;
    }
}
