/*
 * Body of the Facebook link call: session token plus Facebook token, both always written.
 */
using Newtonsoft.Json;

namespace BackOfficeSDK
{
    [JsonObject(MemberSerialization.OptIn)]
    internal class LinkFacebookRequestData
    {
        [JsonProperty(PropertyName = "tk")]
        public string token;

        [JsonProperty(PropertyName = "fb")]
        public string facebookToken;
    }
}
