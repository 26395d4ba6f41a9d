/*
 * User data returned by the code and lookup calls, and the base class of the init and sign-in
 * responses. A key missing from the JSON leaves its field at the default: null for strings, the
 * array and the list, and 0 or false otherwise.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BackOfficeSDK
{
    [JsonObject(MemberSerialization.OptIn)]
    internal class UserResponseData
    {
        [JsonProperty(PropertyName = "id")]
        public long id;

        [JsonProperty(PropertyName = "app")]
        public short applicationId;

        [JsonProperty(PropertyName = "tk")]
        public string token;

        [JsonProperty(PropertyName = "email")]
        public string email;

        [JsonProperty(PropertyName = "apps")]
        public UserApplicationData[] applications;

        [JsonProperty(PropertyName = "links")]
        public List<UserServiceData> links;

        /// <summary>
        /// Flag under "c"; nothing here reads it.
        /// </summary>
        [JsonProperty(PropertyName = "c")]
        public bool cached;
    }
}
