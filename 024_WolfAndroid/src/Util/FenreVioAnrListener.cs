using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.ANRWatchDog;
using Android.OS;
using fenreVio.CrashReporter.Util;
using MvvmCross.Platform;
using Shire.Core.Services;
using Shire.Core.Util;
using Logger = fenreVio.Logger;

namespace Wolf.Android.Util
{
    /// <summary>
    /// ANR listener to detect ANR errors and persist the stack information to disk to be later reported.
    /// </summary>
    public class FenreVioAnrListener : ANRWatchDog.IANRListener
    {
        const string AnrTag = "ANR";
        readonly IFeatureFlagManager flagManager;

        public FenreVioAnrListener(IFeatureFlagManager flagManager)
        {
            this.flagManager = flagManager;
        }

        /// <summary>
        /// Received when the main thread of the app has been locked for a significant amount of time, and the 
        /// ANR error has been caught.
        /// </summary>
        public async void OnAppNotResponding(ANRError error)
        {
            try
            {
                var mainThreadJavaStack = "NOT_FOUND";
                // Keeps the first "Caused by: " section mentioning the main thread; stays
                // "NOT_FOUND" if none does.
                var stackTrace = error.StackTrace.Split("Caused by: ").FirstOrDefault(threadStack => threadStack.Contains("Thread: main "));
                if (!string.IsNullOrWhiteSpace(stackTrace))
                {
                    mainThreadJavaStack = stackTrace;
                }

                // A missing flag manager counts as disabled, so the ANR is logged but not
                // persisted.
                var enabled = flagManager?.IsFeatureEnabled(FeatureFlags.ANRLoggingFeature) ?? false;

                Logger.Log.Trace(AnrTag, $"App not responding for {error.Duration} ms. ViewModel: {CrashReporterUtil.Instance.CurrentViewModelName()}. "
                                    + $"{FeatureFlags.ANRLoggingFeature.GetLaunchDarklyKey()} enabled: {enabled}. "
                                    + "Main thread java stack trace:\n" + mainThreadJavaStack);

                if (!enabled)
                {
                    return;
                }

                await PersistANR(error).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Logger.Log.Error(AnrTag, "Error processing ANR", e);
            }
        }

        /// <summary>
        /// Generates an <see cref="fenreVioAnrError"/> and persists it to disk to be submitted later at that time that
        /// network connection is restored.
        /// </summary>
        async Task PersistANR(ANRError error)
        {
            Logger.Log.Trace(AnrTag, "Starting ANR error report");

            var anrError = new fenreVioAnrError(error.Message, error.InnerException);
            anrError.SetStackTrace(error.StackTrace);

            // Reports go under the external storage root regardless of DeviceInfo.IsBuiltIn.
            var crashReportFolder = System.IO.Path.Combine(FolderPath.WolfLog, "crashes");
            var appVersion = "Unknown";

            // Falls back to "Unknown" when no version service is registered.
            if (Mvx.TryResolve(out IAppVersionService appVersionService))
            {
                appVersion = appVersionService.MainAppVersionInfo.FullAppVersion;
            }
            anrError.Data.Add("duration", error.Duration);

            await CrashReporterUtil.Instance.PersistError(
                    crashReportFolder,
                    AnrTag,
                    appVersion,
                    $"ANR Duration: {error.Duration} ms",
                    anrError).ConfigureAwait(false);

            Logger.Log.Trace(AnrTag, $"ANR error report persisted locally for submitting later");
        }
    }
}
