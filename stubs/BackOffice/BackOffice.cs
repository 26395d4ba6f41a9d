// Stand-in for the BackOffice SDK (BackOfficeSDK): the parent SDK's entry point; analytics events go to the Unity log.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

namespace BackOfficeSDK
{
    public static class BackOffice
    {
        private const string VERSION = "1.0.0-standin";

        private static readonly object DorberoIdLock = new object();
        private static long _dorberoId;

        /// <summary>
        /// Read from NativeManager on every access; never null.
        /// </summary>
        public static DeviceInfo DeviceInfo
        {
            get
            {
                return new DeviceInfo(NativeManager.GetDeviceId(), NativeManager.GetLocale(), NativeManager.GetAdvertiseId());
            }
        }

        public static string GetVersion()
        {
            return VERSION;
        }

        /// <summary>
        /// Android 1, iOS 2, anything else 0.
        /// </summary>
        public static byte GetPlatformId()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    return 1;
                case RuntimePlatform.IPhonePlayer:
                    return 2;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Keeps the id for the events; the stand-in has no use for the token.
        /// </summary>
        public static void SetDorberoId(long id, string token)
        {
            lock (DorberoIdLock)
            {
                _dorberoId = id;
            }
        }

        /// <summary>
        /// Writes "BackOffice event &lt;name&gt; dorberoId=&lt;id&gt; " and then the params as
        /// key=value separated by spaces: strings, then longs, then doubles, each sorted by key.
        /// </summary>
        public static void SendEvent(string eventName, CustomParams customParams)
        {
            long dorberoId;
            lock (DorberoIdLock)
            {
                dorberoId = _dorberoId;
            }

            var parts = new List<string>();
            if (customParams != null)
            {
                AddSorted(parts, customParams.MapString, value => value);
                AddSorted(parts, customParams.MapLong, value => value.ToString(CultureInfo.InvariantCulture));
                AddSorted(parts, customParams.MapDouble, value => value.ToString(CultureInfo.InvariantCulture));
            }

            var line = new StringBuilder();
            line.Append("BackOffice event ").Append(eventName);
            line.Append(" dorberoId=").Append(dorberoId.ToString(CultureInfo.InvariantCulture)).Append(' ');
            line.Append(string.Join(" ", parts));
            Debug.Log(line.ToString());
        }

        private static void AddSorted<T>(List<string> parts, Dictionary<string, T> map, Func<T, string> format)
        {
            if (map == null)
                return;
            foreach (KeyValuePair<string, T> pair in map.OrderBy(p => p.Key, StringComparer.Ordinal))
            {
                parts.Add(pair.Key + "=" + format(pair.Value));
            }
        }
    }
}
