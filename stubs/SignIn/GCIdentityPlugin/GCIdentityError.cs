// Stand-in for the Game Center identity plugin (GCIdentityPlugin): the error the plugin sends when no identity can be generated.
using System.Text.Json;

namespace GCIdentityPlugin
{
    public class GCIdentityError
    {
        /// <summary>
        /// NSURLErrorNotConnectedToInternet.
        /// </summary>
        private const long NOT_CONNECTED_TO_INTERNET_CODE = -1009;

        public long code;
        public string description;

        /// <summary>
        /// Reads {"code": n, "description": "..."}.
        /// </summary>
        public GCIdentityError(string errorString)
        {
            using (JsonDocument document = JsonDocument.Parse(errorString))
            {
                JsonElement root = document.RootElement;
                description = GCIdentity.ReadString(root, "description");
                if (root.ValueKind == JsonValueKind.Object
                    && root.TryGetProperty("code", out JsonElement codeElement)
                    && codeElement.ValueKind == JsonValueKind.Number)
                {
                    code = codeElement.GetInt64();
                }
            }
        }

        public bool IsNetworkError()
        {
            return code == NOT_CONNECTED_TO_INTERNET_CODE;
        }
    }
}
