/*
 * Body of the start-up init call. Fields without default ignoring are always written: app, p, the
 * device id under "id", and "f", which is written even when false. The advertising id, locale,
 * token and the two service tokens are left out of the JSON when null.
 */
using Newtonsoft.Json;

namespace BackOfficeSDK
{
    [JsonObject(MemberSerialization.OptIn)]
    internal class InitRequestData
    {
        [JsonProperty(PropertyName = "app")]
        public short applicationId;

        [JsonProperty(PropertyName = "p")]
        public byte platformId;

        [JsonProperty(PropertyName = "id")]
        public string deviceId;

        [JsonProperty(PropertyName = "adid", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string advertisingId;

        [JsonProperty(PropertyName = "locale", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string locale;

        [JsonProperty(PropertyName = "tk", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string token;

        [JsonProperty(PropertyName = "gp", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string googlePlayToken;

        /// <summary>
        /// DorberoIdServer.Init does not set this field or "gp", so those calls leave both out of
        /// the JSON.
        /// </summary>
        [JsonProperty(PropertyName = "gc", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string gameCenterToken;

        [JsonProperty(PropertyName = "f")]
        public bool forceReturn;
    }
}
