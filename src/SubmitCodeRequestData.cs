/*
 * Second step of email sign-in: the request id from AuthResponseData and the user's numeric code.
 */
using Newtonsoft.Json;

namespace BackOfficeSDK
{
    [JsonObject(MemberSerialization.OptIn)]
    internal class SubmitCodeRequestData
    {
        [JsonProperty(PropertyName = "req")]
        public string requestId;

        [JsonProperty(PropertyName = "code")]
        public uint code;
    }
}
