/*
 * Request body for Game Center sign-in. The class has no opt-in attribute, so Newtonsoft
 * serializes every public field. Any new public field without a JsonProperty attribute would
 * therefore be sent under its C# name.
 */
using Newtonsoft.Json;

namespace BackOfficeSDK
{
    internal class GameCenterAuthRequestData
    {
        [JsonProperty(PropertyName = "app")]
        public short applicationId;

        [JsonProperty(PropertyName = "p")]
        public byte platformId;

        [JsonProperty(PropertyName = "locale", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string locale;

        [JsonProperty(PropertyName = "tk")]
        public string token;

        [JsonProperty(PropertyName = "name")]
        public string displayName;

        [JsonProperty(PropertyName = "tid")]
        public GameCenterSignature teamPlayerSignature;

        /// <summary>
        /// Omitted from the JSON when null; "tid" has no such handling and is written even when
        /// null.
        /// </summary>
        [JsonProperty(PropertyName = "pid", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public GameCenterSignature playerSignatureDeprecated;
    }
}
