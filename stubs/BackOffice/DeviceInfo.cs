// Stand-in for the BackOffice SDK (BackOfficeSDK): the device information the SDK reports.
namespace BackOfficeSDK
{
    public class DeviceInfo
    {
        internal DeviceInfo(string deviceId, string locale, string adid)
        {
            DeviceId = deviceId;
            Locale = locale;
            Adid = adid;
        }

        public string DeviceId { get; }
        public string Locale { get; }
        public string Adid { get; }
    }
}
