// Stand-in for the BackOffice SDK (BackOfficeSDK): the parameters of an analytics event.
using System.Collections.Generic;

namespace BackOfficeSDK
{
    /// <summary>
    /// Putting a key again replaces its value in that map; ints are kept as longs.
    /// </summary>
    public class CustomParams
    {
        public Dictionary<string, string> MapString { get; } = new Dictionary<string, string>();
        public Dictionary<string, long> MapLong { get; } = new Dictionary<string, long>();
        public Dictionary<string, double> MapDouble { get; } = new Dictionary<string, double>();

        public void PutString(string key, string value)
        {
            MapString[key] = value;
        }

        public void PutInt(string key, int value)
        {
            MapLong[key] = value;
        }

        public void PutLong(string key, long value)
        {
            MapLong[key] = value;
        }
    }
}
