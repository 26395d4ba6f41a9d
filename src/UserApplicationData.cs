/*
 * One application entry in the user data. Serializable lets Unity serialize it as well as
 * Newtonsoft. Here platformId is a string, while request bodies send the platform as a byte under
 * "p".
 */
using System;
using Newtonsoft.Json;

namespace BackOfficeSDK
{
    [Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    internal class UserApplicationData
    {
        [JsonProperty(PropertyName = "id")]
        public short id;

        [JsonProperty(PropertyName = "title")]
        public string title;

        [JsonProperty(PropertyName = "platformId")]
        public string platformId;

        /// <summary>
        /// Uses the same "on" key as InitResponseData's registration flag, but for each
        /// application.
        /// </summary>
        [JsonProperty(PropertyName = "on")]
        public bool isRegistered;

        [JsonProperty(PropertyName = "ico")]
        public string iconUrl;
    }
}
