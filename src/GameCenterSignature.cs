/*
 * One Game Center identity signature, serialised with opt-in JSON under the short keys id, key,
 * sign, salt and ts; unmarked members would be skipped.
 */
using Newtonsoft.Json;

namespace BackOfficeSDK
{
    [JsonObject(MemberSerialization.OptIn)]
    internal class GameCenterSignature
    {
        [JsonProperty(PropertyName = "id")]
        public string playerId;
        
        [JsonProperty(PropertyName = "key")]
        public string publicKey;
        
        [JsonProperty(PropertyName = "sign")]
        public string signature;
        
        [JsonProperty(PropertyName = "salt")]
        public string salt;
        
        [JsonProperty(PropertyName = "ts")]
        public ulong timestamp;
    }
}
