/*
 * Fetches a JSON table that maps app build versions to lists of equipment software numbers, and
 * answers whether a given software number is allowed for the running app version. The constructor
 * starts the download in the background. On success it stores a SupportedVersionsTable and emits
 * on WhenSupportedVersionsRetrieved; on a bad payload or an exception it raises an error on that
 * stream instead. If the download throws while Wi-Fi is disabled, it watches Wi-Fi state and
 * retries once Wi-Fi comes back on. The table checks a "*" wildcard list first, then the list
 * stored under the exact build version.
 */
using System;
using System.Threading.Tasks;
using Shire.Core.Services;
using Newtonsoft.Json;
using System.Collections.Generic;
using Shire.Core.Util;
using System.Linq;
using Shire.Core.Wifi;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using fenreVio.Logger;
using Shire.Core.FitPro.Console;

namespace Wolf.Core.Services
{
    public class BleSoftwareNumberCompatibilityService : IBleSoftwareNumberCompatibilityService, IDisposable
    {
        #region Member variables

        const string supportedVersionsJsonUrl = "https://downloads.example/release/compatibility.json";

        /// <summary>
        /// Emits null purely as a signal; subscribers read the result from SupportedVersionsTable.
        /// </summary>
        readonly Subject<object> whenSupportedVersionsRetrieved = new Subject<object>();
        public IObservable<object> WhenSupportedVersionsRetrieved => whenSupportedVersionsRetrieved;

        readonly string appVersion;
        readonly IWifiService wifiService;

        /// <summary>
        /// Set only after a failed download while Wi-Fi is off; cleared when the retry begins, and
        /// disposed in Dispose.
        /// </summary>
        IDisposable wifiConnectionChangedSub;
        
        bool isDownloading;
        public bool HasRetrieved => SupportedVersionsTable?.HasRetrieved ?? false;

        public SupportedVersionsTable SupportedVersionsTable { get; private set; }

        #endregion

        public BleSoftwareNumberCompatibilityService(AppVersionService appVersionService, IWifiService wifiService)
        {
            appVersion = appVersionService.AppVersion;
            this.wifiService = wifiService;

            if (SupportedVersionsTable == null && !isDownloading)
            {
                // Runs off the constructor's thread so construction never waits on the network;
                // until the download finishes, IsSupported returns false.
                Task.Run(DownloadDictionary);
            }
        }

        async Task DownloadDictionary()
        {
            isDownloading = true;
            try
            {
                // Expected shape is an object whose "AppVersions" entry maps build version strings
                // to integer lists, e.g. {"AppVersions": {"*": [10], "2.1": [12, 13]}}.
                Dictionary<string, Dictionary<string, List<int>>> result = await JsonDownloadUtil.DownloadAndParseJson<Dictionary<string, Dictionary<string, List<int>>>>(supportedVersionsJsonUrl);
                // nameof yields the literal "AppVersions", so the JSON key must match the property
                // name exactly under the dictionary's default ordinal comparer.
                if (result?.ContainsKey(nameof(SupportedVersionsTable.AppVersions)) == true && result[nameof(SupportedVersionsTable.AppVersions)] != null)
                {
                    SupportedVersionsTable = new SupportedVersionsTable(result[nameof(SupportedVersionsTable.AppVersions)]);
                    whenSupportedVersionsRetrieved.OnNext(null);
                    return;
                }

                // Reached when the parsed result is null, lacks the AppVersions key, or maps it to
                // null.
                whenSupportedVersionsRetrieved.OnError(new Exception("Could not parse Json, or Json is invalid"));
            }
            catch (Exception ex)
            {
                Log.Error("Ble", "Unable to download compatible software numbers", ex);
                whenSupportedVersionsRetrieved.OnError(ex);

                // A retry is scheduled only when Wi-Fi is disabled at the time of failure; a
                // failure with Wi-Fi enabled schedules nothing.
                if (!wifiService.IsWifiEnabled)
                {
                    wifiConnectionChangedSub?.Dispose();
                    // SkipWhile drops leading Enabled reports so a current Enabled state does not
                    // fire at once; DistinctUntilChanged drops repeats, so only a real change to
                    // Enabled gets through, and a 2-second delay follows before the retry.
                    wifiConnectionChangedSub = wifiService.WhenNetworkStateChanged
                                                          .SkipWhile(x => x == WifiNetworkState.Enabled)
                                                          .DistinctUntilChanged()
                                                          .Where(x => x == WifiNetworkState.Enabled)
                                                          .Delay(TimeSpan.FromSeconds(2))
                                                          .Subscribe(e => HandleWifiChanged());
                }
            }
            finally
            {
                isDownloading = false;
            }
        }

        public bool IsSupported(int softwareNumber)
        {
            // Returns false while the table is not loaded, so nothing counts as supported before a
            // successful download.
            return SupportedVersionsTable?.IsSupported(softwareNumber, appVersion) ?? false;
        }

        async Task HandleWifiChanged()
        {
            // Drops the Wi-Fi watch before retrying, so one reconnection triggers one download; if
            // that download fails again with Wi-Fi off, DownloadDictionary sets up a fresh watch.
            wifiConnectionChangedSub?.Dispose();
            wifiConnectionChangedSub = null;
            await DownloadDictionary();
        }

        public void Dispose()
        {
            wifiConnectionChangedSub?.Dispose();
        }
    }

    public class SupportedVersionsTable
    {
        public Dictionary<string, List<int>> AppVersions { get; private set; }
        /// <summary>
        /// The list stored under the "*" key, or null when there is no table or no such key.
        /// </summary>
        public List<int> WildcardNumbers
        {
            get
            {
                if (AppVersions?.ContainsKey(WildcardKey) != true)
                    return null;

                return AppVersions[WildcardKey];
            }
        }

        public bool HasRetrieved => AppVersions != null;
        const string WildcardKey = "*";

        public SupportedVersionsTable(Dictionary<string, List<int>> appVersions)
        {
            AppVersions = appVersions;
        }

        public bool IsInWildcard(int softwareNumber)
        {
            if (WildcardNumbers?.Contains(softwareNumber) == true)
            {
                Log.Trace("Connection", "Found valid software number in wild card list");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Looks up buildVer as an exact string key; a missing or null entry is logged as an error
        /// and counts as unsupported.
        /// </summary>
        public bool IsSupportedForBuild(int softwareNumber, string buildVer)
        {
            if (!BuildVersionExists(buildVer))
            {
                Log.Error("Connection", $"Unable to find supported software numbers for current version: {buildVer}");
                return false;
            }

            Log.Trace("Connection", $"Found valid software numbers from JSON: {string.Join(", ", AppVersions[buildVer])}");
            return AppVersions[buildVer].Contains(softwareNumber);
        }

        public bool BuildVersionExists(string buildVer)
        {
            if (!string.IsNullOrWhiteSpace(buildVer) && AppVersions?.ContainsKey(buildVer) == true && AppVersions[buildVer] != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks the wildcard first. With {"*": [10], "2.1": [12]}, IsSupported(10, "3.0") is true
        /// without a build lookup, IsSupported(12, "3.0") is false and logs the missing version,
        /// and IsSupported(12, "2.1") is true.
        /// </summary>
        public bool IsSupported(int softwareNumber, string buildVer)
        {
            return IsInWildcard(softwareNumber) || IsSupportedForBuild(softwareNumber, buildVer);
        }
    }
}
