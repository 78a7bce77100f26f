/*
 * Supplies Android hardware and OS details to the shared hardware-info base. Most values come
 * straight from Build properties. The build number is parsed from the incremental version string,
 * and it decides adaptive streaming support for most device types. The advertising ID lookup uses
 * the application context stored at construction.
 */
namespace Shire.Android.Util.Hardware
{
    using global::Android.Content;
    using global::Android.Provider;
    using global::Google.Ads.Identifier;
    using fenreVio.Logger;
    using System;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using Core.FitPro.Equipment.DataObjects;
    using Core.Util.Hardware;
    using Plugin.DeviceInfo;

    public class HardwareInfo : BaseHardwareInfo, Core.Util.Hardware.IHardwareInfo
    {
        private const string LogTag = nameof(HardwareInfo);
        /// <summary>
        /// Lowest BuildNumber at which device types other than Rizhao and NotRizhao count as
        /// supporting adaptive streaming.
        /// </summary>
        private const int AdaptiveStreamVideoMinimumHardwareBuildNumber = 20170525;

        private readonly Context applicationContext;

        public HardwareInfo(Context applicationContext)
        {
            this.applicationContext = applicationContext;
            // The secure Android ID is read once here and kept for the object's lifetime.
            AnalyticsDeviceId = Settings.Secure.GetString(applicationContext.ContentResolver, Settings.Secure.AndroidId);
        }

        public override int BuildNumber
        {
            get
            {
                var buildNumer = 0;
                // Takes the first run of ten digits, or else eight, in the incremental string:
                // "V1.20170601" gives 20170601. No match gives 0, and so does a ten-digit value
                // above int.MaxValue, because TryParse fails.
                var regex = new Regex(@"[0-9]{10}|[0-9]{8}");
                var match = regex.Match(global::Android.OS.Build.VERSION.Incremental);

                if (match.Success)
                {
                    int.TryParse(match.Value, out buildNumer);
                }

                return buildNumer;
            }
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||. Rizhao and NotRizhao need an SDK level above 16. Every
        /// other type needs BuildNumber of at least 20170525, so a build number of 0 gives false.
        /// </summary>
        public override bool SupportsAdaptiveStreaming => (DeviceInfo.BuiltInType == BuiltInType.Rizhao || DeviceInfo.BuiltInType == BuiltInType.NotRizhao) && (int)global::Android.OS.Build.VERSION.SdkInt > 16 ||
                                                          (DeviceInfo.BuiltInType != BuiltInType.Rizhao && DeviceInfo.BuiltInType != BuiltInType.NotRizhao) && BuildNumber >= AdaptiveStreamVideoMinimumHardwareBuildNumber;

        public override bool IsAndroid => true;

        public override bool IsIos => false;

        public override string OperatingSystem => "Android";

        public override string OperatingSystemVersion => global::Android.OS.Build.VERSION.Release;

        public override string AndroidOsIncrementalVersion => global::Android.OS.Build.VERSION.Incremental;

        public override string AnalyticsDeviceId { get; }

        public override async Task<string> GetAdvertisingId()
        {
            // Built-in devices never report an advertising ID.
            if (DeviceInfo.IsBuiltIn())
            {
                return null;
            }

            try
            {
                // The lookup blocks, so it runs on a pool thread.
                var getIdsTask = Task.Run(() => AdvertisingIdClient.GetAdvertisingIdInfo(applicationContext).Id);
                return await getIdsTask;
            }
            catch (Exception ex)
            {
                // Any failure is logged and turned into null, so callers see either an ID or null.
                Log.Fatal(LogTag, @"Caught exception while trying to get AdvertisingId", ex);
                return null;
            }
        }
    }
}
