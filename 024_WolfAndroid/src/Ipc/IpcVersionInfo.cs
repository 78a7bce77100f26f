/*
 * Holds version and network details for IPC callers, each defaulting to "Unknown" until
 * GetVersions copies them from the injected getter. WebViewVersion is not stored: it queries the
 * package manager on each read.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Shire.Core.Eru;
using Wolf.Android.Ipc.Interfaces;

namespace Wolf.Android.Ipc
{
    public class IpcVersionInfo : IIpcVersionInfo
    {
        private readonly IVersionInfoGetter _versionInfoGetter;

        public IpcVersionInfo(IVersionInfoGetter versionInfoGetter)
        {
            _versionInfoGetter = versionInfoGetter;
        }

        public string EruVersion { get; set; } = "Unknown";
        public string WolfVersion { get; set; } = "Unknown";
        public string LauncherVersion { get; set; } = "Unknown";
        public string BrainboardVersion { get; set; } = "Unknown";

        /// <summary>
        /// SoftwareNumber has no default and starts at 0.
        /// </summary>
        public int SoftwareNumber { get; set; }

        public string SystemVersion { get; set; } = "Unknown";

        public string IpAddress { get; set; } = "Unknown";

        public string MacAddress { get; set; } = "Unknown";

        public string WebViewVersion
        {
            get
            {
                // Both WebView package names are tried in this order, and the first installed one
                // wins.
                string[] packageNames = { "com.android.webview", "com.google.android.webview" };

                foreach (var packageName in packageNames)
                {
                    try
                    {
                        var packageInfo = Application.Context.PackageManager.GetPackageInfo(packageName, global::Android.Content.PM.PackageInfoFlags.MetaData);
                        return packageInfo.VersionName;
                    }
                    catch (global::Android.Content.PM.PackageManager.NameNotFoundException)
                    {
                        // A missing package moves on to the next name.
                        continue;
                    }
                }

                // Reached only when neither package is installed.
                return "Unknown";
            }
        }

        /// <summary>
        /// Copies every value from the getter's result. A failing call, including a null result,
        /// leaves all properties as they were, so defaults like "Unknown" and SoftwareNumber 0
        /// remain.
        /// </summary>
        public async Task GetVersions()
        {
            try
            {
                var info = await _versionInfoGetter.GetInfo();
                EruVersion = info.EruVersion;
                WolfVersion = info.WolfVersion;
                LauncherVersion = info.LauncherVersion;
                BrainboardVersion = info.BrainboardVersion;
                SoftwareNumber = info.SoftwareNumber;
                SystemVersion = info.SystemVersion;
                IpAddress = info.IpAddress;
                MacAddress = info.MacAddress;
            }
            catch (Exception) { }
        }

    }
}
