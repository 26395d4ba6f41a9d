/*
 * Response to the email auth call; its request id is later sent back under the same "req" key by
 * SubmitCode.
 */
using Newtonsoft.Json;

namespace BackOfficeSDK
{
    [JsonObject(MemberSerialization.OptIn)]
    internal class AuthResponseData
    {
        [JsonProperty(PropertyName = "req")]
        public string requestId;
    }
}
