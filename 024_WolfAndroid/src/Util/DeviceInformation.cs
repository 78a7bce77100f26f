/*
 * Gathers display, memory and built-in console facts about the running Android device for shared
 * code. The constructor copies the display metrics into settable size fields once, then restores
 * stored values from the device_information shared preferences. Properties such as IsTablet,
 * DisplaySizeInches and the memory figures ask the application's resources or the activity manager
 * again on every read. Each software number is written back to the same preferences when it is
 * set, with null stored as -1, and LoadFromCache turns any negative stored value back into null.
 */
using System;
using Android.App;
using Android.Content.Res;
using DisplayMetrics = Android.Util.DisplayMetrics;
using fenreVio.Logger;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.ShireMvx;

namespace Wolf.Android.Util
{
    /// <summary>
    /// The screen, memory and built-in facts of this device, read from the application's resources and the
    /// activity manager. The built-in flags are the device's (its stored device_information preferences).
    /// </summary>
    public class DeviceInformation : IDeviceInformation
    {
        /// <summary>
        /// Android's smallest-width threshold in dp: a configuration whose shorter side is at least
        /// this wide counts as a tablet.
        /// </summary>
        private const int TabletSmallestWidthDp = 600;
        private const int DefaultSoftwareNumber = 0;
        private const string Tag = "DeviceInformation";
        private const string PreferencesName = "device_information";

        private readonly MainApplication application;

        public DeviceInformation(MainApplication application)
        {
            this.application = application;
            // The metrics are read once here, so the size fields below keep the values from
            // construction, while DisplayWidthPixels and DisplayHeightPixels read the current
            // metrics each time.
            var metrics = DisplayMetrics;
            if (metrics != null)
            {
                PixelScreenWidth = metrics.WidthPixels;
                PixelScreenHeight = metrics.HeightPixels;
                // The safe area is the whole screen, which matches the zero safe-area paddings
                // below.
                PixelSafeAreaWidth = metrics.WidthPixels;
                PixelSafeAreaHeight = metrics.HeightPixels;
                ScreenPixelDensity = metrics.Density;
                // Pixels divided by density gives dp, truncated. For example, 1600 px at density
                // 2.0 gives 800. A density of zero or less falls back to the raw pixel count so
                // the division is never made.
                ScreenWidth = metrics.Density > 0 ? (int)(metrics.WidthPixels / metrics.Density) : metrics.WidthPixels;
                ScreenHeight = metrics.Density > 0 ? (int)(metrics.HeightPixels / metrics.Density) : metrics.HeightPixels;
            }
            LoadFromCache();
        }

        private DisplayMetrics DisplayMetrics => application?.Resources?.DisplayMetrics;
        private Configuration Configuration => application?.Resources?.Configuration;

        /// <summary>
        /// With no configuration, the width counts as 0, so the device is not a tablet.
        /// </summary>
        public bool IsTablet => (Configuration?.SmallestScreenWidthDp ?? 0) >= TabletSmallestWidthDp;

        public double DisplaySizeInches
        {
            get
            {
                // The physical width and height come from pixels divided by the dots per inch on
                // each axis, and the diagonal is their hypotenuse. For example, 1200 px at 200
                // xdpi is 6 in, and 1600 px at 200 ydpi is 8 in, which gives 10 in. Missing
                // metrics or a non-positive dpi give 0.
                var metrics = DisplayMetrics;
                if (metrics == null || metrics.Xdpi <= 0 || metrics.Ydpi <= 0)
                    return 0;
                var width = metrics.WidthPixels / metrics.Xdpi;
                var height = metrics.HeightPixels / metrics.Ydpi;
                return Math.Sqrt(width * width + height * height);
            }
        }

        public double DisplayWidthPixels => DisplayMetrics?.WidthPixels ?? 0;
        public double DisplayHeightPixels => DisplayMetrics?.HeightPixels ?? 0;
        public double? FontScale => Configuration?.FontScale;
        public int? DpiDensity => DisplayMetrics == null ? (int?)null : (int)DisplayMetrics.DensityDpi;
        /// <summary>
        /// Trim removes the space between the two parts when the manufacturer or model is empty.
        /// </summary>
        public string DeviceName => $"{(global::Android.OS.Build.Manufacturer)} {(global::Android.OS.Build.Model)}".Trim();
        public string DeviceOrientation => (Configuration?.Orientation ?? Orientation.Undefined).ToString();

        public double SafeAreaPaddingLeft => 0;
        public double SafeAreaPaddingTop => 0;
        public double SafeAreaPaddingRight => 0;
        public double SafeAreaPaddingBottom => 0;

        public long TotalMemory => MemoryInfo?.TotalMem ?? 0;
        public long AvailableMemory => MemoryInfo?.AvailMem ?? 0;
        public long LowMemoryThreshold => MemoryInfo?.Threshold ?? 0;

        /// <summary>
        /// A new MemoryInfo is filled on every read, so each of the three memory properties makes
        /// its own query and sees the values of that moment. Without an activity manager, all three
        /// are 0.
        /// </summary>
        private ActivityManager.MemoryInfo MemoryInfo
        {
            get
            {
                var activityManager = application?.GetSystemService(global::Android.Content.Context.ActivityService) as ActivityManager;
                if (activityManager == null)
                    return null;
                var memoryInfo = new ActivityManager.MemoryInfo();
                activityManager.GetMemoryInfo(memoryInfo);
                return memoryInfo;
            }
        }

        public bool IsStrengthMirror { get; set; }
        public bool UseHeadlessBikeTheme { get; set; }
        public bool IsBuiltIn { get; set; }
        public BuiltInType BuiltInType { get; set; }
        public int ScreenWidth { get; set; }
        public int ScreenHeight { get; set; }
        public int PixelScreenWidth { get; set; }
        public int PixelScreenHeight { get; set; }
        public int PixelSafeAreaWidth { get; set; }
        public int PixelSafeAreaHeight { get; set; }
        public float ScreenPixelDensity { get; set; }
        public string LastBuiltInOSVersion { get; set; }

        public int WolfDefaultSoftwareNumber => DefaultSoftwareNumber;
        /// <summary>
        /// Null means no number is known. Keep stores null as -1 in the preferences.
        /// </summary>
        private int? spoofedSoftwareNumber, latestSoftwareNumber;

        /// <summary>Kept in the device's preferences, as the number the console reported is, so both last over a restart.</summary>
        public int? SpoofedSoftwareNumber { get => spoofedSoftwareNumber; set => Keep(nameof(SpoofedSoftwareNumber), spoofedSoftwareNumber = value); }
        /// <summary>
        /// The assignment expression updates the field first and passes the new value to Keep, so a
        /// read straight after the set returns it even before the preference write reaches disk.
        /// </summary>
        public int? LatestSoftwareNumber { get => latestSoftwareNumber; set => Keep(nameof(LatestSoftwareNumber), latestSoftwareNumber = value); }

        /// <summary>A spoofed number wins over the one the console reported, which wins over the default.</summary>
        public int SoftwareNumber => SpoofedSoftwareNumber ?? LatestSoftwareNumber ?? WolfDefaultSoftwareNumber;

        /// <summary>A built-in console running the headless bike theme.</summary>
        public bool IsHeadlessBikeVault => IsBuiltIn && UseHeadlessBikeTheme;

        public int BuildNumber { get; set; }
        /// <summary>
        /// The build serial is reported only for a strength mirror. Every other device gets null.
        /// </summary>
        public string StrengthMirrorSerialNumber => IsStrengthMirror ? global::Android.OS.Build.Serial : null;
        public uint NumberOfWorkouts { get; set; }

        /// <summary>Restores the values the platform code stored on an earlier run (kept in the app's preferences).</summary>
        public void LoadFromCache()
        {
            // A null application or preferences object leaves every value as the constructor set
            // it.
            var preferences = application?.GetSharedPreferences(PreferencesName, global::Android.Content.FileCreationMode.Private);
            if (preferences == null)
                return;
            // A missing key returns -1, so a number that was never stored and a stored null both
            // come back as null.
            var latest = preferences.GetInt(nameof(LatestSoftwareNumber), -1);
            latestSoftwareNumber = latest < 0 ? (int?)null : latest;
            var spoofed = preferences.GetInt(nameof(SpoofedSoftwareNumber), -1);
            spoofedSoftwareNumber = spoofed < 0 ? (int?)null : spoofed;
            // These reads use the current property value as the default, so a key that was never
            // stored leaves that property unchanged.
            LastBuiltInOSVersion = preferences.GetString(nameof(LastBuiltInOSVersion), LastBuiltInOSVersion);
            // a console's own tablet: its provisioning stores these
            IsBuiltIn = preferences.GetBoolean(nameof(IsBuiltIn), IsBuiltIn);
            BuiltInType = (BuiltInType)preferences.GetInt(nameof(BuiltInType), (int)BuiltInType);
            // The count is stored as a long and narrowed to uint here.
            NumberOfWorkouts = (uint)preferences.GetLong(nameof(NumberOfWorkouts), NumberOfWorkouts);
        }

        /// <summary>
        /// Apply updates the in-memory preferences at once and writes them to disk in the
        /// background. With no application, nothing is stored.
        /// </summary>
        private void Keep(string name, int? number) =>
            application?.GetSharedPreferences(PreferencesName, global::Android.Content.FileCreationMode.Private)?.Edit().PutInt(name, number ?? -1).Apply();

        /// <summary>
        /// Each memory figure in the message comes from a separate query, so available and total
        /// memory are not read at the same instant.
        /// </summary>
        public void LogDeviceInfo()
        {
            Log.Info(Tag, $"Device: {DeviceName}, tablet: {IsTablet}, display: {CreateDisplayResolutionString()} ({DisplaySizeInches:0.0}\"), " +
                          $"density: {DpiDensity}, font scale: {FontScale}, built-in: {IsBuiltIn} ({BuiltInType}), software number: {SoftwareNumber}, " +
                          $"memory: {AvailableMemory}/{TotalMemory} (low at {LowMemoryThreshold})");
        }

        /// <summary>
        /// The formatting is done by the shared DeviceInformationExtensions, which is given this
        /// instance.
        /// </summary>
        public string CreateDisplayResolutionString() => DeviceInformationExtensions.CreateDisplayResolutionString(this);
    }
}
