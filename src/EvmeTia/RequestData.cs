/*
 * Request types serialize their public fields to JSON through ToString, and ServerPostRequest
 * sends that text as the body.
 */
using UnityEngine;

namespace EvmeTia
{
    class InitRequestData : RequestData
    {
        public string app;
        public byte p;
        public string id;
        public string adid;
        public string locale;
        public string fb;
    }

    class RequestData
    {
        public override string ToString()
        {
            return JsonUtility.ToJson(this);
        }
    }
}
