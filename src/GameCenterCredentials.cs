/*
 * Holds the Game Center name and signatures for JSON; opt-in mode serialises only the marked
 * fields.
 */
using Newtonsoft.Json;

namespace BackOfficeSDK
{
    [JsonObject(MemberSerialization.OptIn)]
    internal class GameCenterCredentials
    {
        [JsonProperty(PropertyName = "name")]
        public string displayName;
        
        [JsonProperty(PropertyName = "tid")]
        public GameCenterSignature teamPlayerSignature;
        
        /// <summary>
        /// A null value here drops the pid key from the JSON.
        /// </summary>
        [JsonProperty(PropertyName = "pid", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public GameCenterSignature playerSignatureDeprecated;
    }
}
