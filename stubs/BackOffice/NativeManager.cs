// Stand-in for the BackOffice SDK (BackOfficeSDK): the native device layer; the host sets what the device reports.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace BackOfficeSDK
{
    public static class NativeManager
    {
        /// <summary>
        /// Defaults to an id derived from the machine name, the same on every launch.
        /// </summary>
        public static string DeviceId { get; set; } = CreateMachineDeviceId();

        /// <summary>
        /// The advertising id; null when the device has none (the default).
        /// </summary>
        public static string AdvertiseId { get; set; }

        /// <summary>
        /// Defaults to the current culture's name, "en-US" when that is empty.
        /// </summary>
        public static string Locale { get; set; } = CreateDefaultLocale();

        /// <summary>
        /// Packages the host says are installed on the device.
        /// </summary>
        public static HashSet<string> InstalledApps { get; set; } = new HashSet<string>();

        public static string GetDeviceId()
        {
            return DeviceId;
        }

        public static string GetAdvertiseId()
        {
            return AdvertiseId;
        }

        public static string GetLocale()
        {
            return Locale;
        }

        public static bool IsAppInstalled(string platformId)
        {
            HashSet<string> installedApps = InstalledApps;
            return platformId != null && installedApps != null && installedApps.Contains(platformId);
        }

        /// <summary>
        /// Writes "OpenInstalledApp: &lt;platformId&gt;" to the Unity log where the device would
        /// open the app.
        /// </summary>
        public static void OpenInstalledApp(string platformId)
        {
            Debug.Log("OpenInstalledApp: " + platformId);
        }

        private static string CreateMachineDeviceId()
        {
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes("BackOffice stand-in device:" + Environment.MachineName));
            byte[] guidBytes = new byte[16];
            Array.Copy(hash, guidBytes, guidBytes.Length);
            return new Guid(guidBytes).ToString("D");
        }

        private static string CreateDefaultLocale()
        {
            string name = CultureInfo.CurrentCulture.Name;
            return string.IsNullOrEmpty(name) ? "en-US" : name;
        }
    }
}
