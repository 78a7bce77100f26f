/*
 * Extends the Raygun crash reporter by building an "Extra" custom-data entry before handing off to
 * the base report preparation. PrepareErrorReport gathers enabled feature flags and their web
 * URLs, the device software number, and workout recovery data read from the secure blob cache.
 * Each service is resolved through Mvx, so a missing service becomes a placeholder string instead
 * of an exception. The cache read races a two-second delay, so a slow cache cannot stall the
 * report. Tags are changed in place: BuiltIn is added for built-in devices and InWorkout when a
 * recovered workout was found.
 */
using Akavache;
using fenreVio.Api;
using fenreVio.Api.Util;
using fenreVio.Files;
using fenreVio.Logger.Files;
using fenreVio.Raygun;
using MvvmCross.Platform;
using Newtonsoft.Json;
using Shire.Core.Analytics;
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using Shire.Core.Source.Services;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Wolf.Core.ErrorHandling
{
    public class WolfRayGunCrashReporter : RaygunCrashReporter
    {
        /// <summary>
        /// Key under which workout recovery info is read from the secure cache by GetLastWorkout.
        /// </summary>
        private const string CacheKey = "workout-recovery-info";

        public const string BuiltInTag = "BuiltIn";

        private readonly IDeviceInformation deviceInformation;

        public WolfRayGunCrashReporter(IDeviceInformation deviceInformation,
           IRaygunClient raygun,
           IFenrevioApiService fenrevioApiService,
           ILogFileService logFileService,
           IFileService fileService,
           ICoreAnalytics analytics,
           string branchId,
           string version,
           bool isDebugMode)
           : base(raygun, fenrevioApiService, logFileService, fileService, analytics, branchId, version, isDebugMode)
        {
            this.deviceInformation = deviceInformation;
        }

        protected override async Task PrepareErrorReport(IList<string> tags, IDictionary customData)
        {
            var data = new Dictionary<string, object>();
            var workoutInfo = new Dictionary<string, object>();

            // The Contains check stops the tag from appearing twice if the caller already supplied
            // it.
            if (deviceInformation.IsBuiltIn && !tags.Contains(BuiltInTag))
                tags.Add(BuiltInTag);

            if (Mvx.TryResolve(out IFeatureFlagManager flagManager))
            {
                data.Add("EnabledFeatureFlags", GetEnabledFeatureFlags(flagManager));
                data.Add("WebUrls", GetFeatureFlagWebUrls(flagManager));
            }
            else
                data.Add("FeatureFlags", "[Could not get IFeatureFlagManager]");

            data.Add("softwareVersion", deviceInformation.SoftwareNumber.ToString());

            if (Mvx.TryResolve(out IBlobCacheService blobCache))
            {
                Task<Dictionary<string, object>> recoveryTask = ProcessLastWorkout(blobCache);
                workoutInfo = await recoveryTask;
                // Added only when a workout was read from the cache, and only once.
                if (workoutInfo.Count > 0
                    && !workoutInfo.ContainsKey("WorkoutRecovery")
                    && !workoutInfo.ContainsKey("IBlobCacheService")
                    && !workoutInfo.ContainsKey("WorkoutRecoveryAttempt")
                    && !tags.Contains("InWorkout"))
                    tags.Add("InWorkout");
            }
            else
                workoutInfo.Add("IBlobCacheService", "[Could not get IBlobCacheService]");

            data.Add("WorkoutInfo", workoutInfo);

            // Remove comes before Add because IDictionary.Add throws on an existing key, so this
            // replaces any earlier Extra entry.
            customData.Remove("Extra");
            customData.Add("Extra", data);

            // Base preparation runs last, so it receives the finished tags and the Extra data.
            await base.PrepareErrorReport(tags, customData);
        }

        private async Task<Dictionary<string, object>> ProcessLastWorkout(IBlobCacheService blobCache)
        {
            var workoutInfo = new Dictionary<string, object>();
            try
            {
                int timeout = 2000;
                Task<WorkoutRecoveryInfo> recoveryInfo = GetLastWorkout(blobCache);
                // Races the cache read against a 2000 ms delay. If the delay wins, the read is not
                // cancelled; its result is just ignored and a timeout marker is recorded.
                Task winner = await Task.WhenAny(recoveryInfo, Task.Delay(timeout));
                if (winner == recoveryInfo)
                {
                    // Result does not block here because the task has already finished. If the
                    // read faulted, Result throws and the catch below records the message.
                    if (recoveryInfo.Result.WorkoutId != null)
                    {
                        Dictionary<string, object> recoveryDict = recoveryInfo.Result.ToDictionary("WorkoutId");
                        foreach (KeyValuePair<string, object> kvp in recoveryDict)
                            workoutInfo.Add(kvp.Key, kvp.Value);
                    }
                    else
                        workoutInfo.Add("WorkoutRecovery", "Not Found");
                }
                else
                    workoutInfo.Add("IBlobCacheService", $"Timeout from Blobcache");
            }
            catch (Exception ex)
            {

                // Any failure is recorded under its own key, and that key also keeps the caller
                // from adding the InWorkout tag.
                workoutInfo.Add("WorkoutRecoveryAttempt", ex.Message);
            }
            return workoutInfo;
        }

        async Task<WorkoutRecoveryInfo> GetLastWorkout(IBlobCacheService blobCache) =>
               await blobCache.Secure.GetObject<WorkoutRecoveryInfo>(CacheKey);

        string GetEnabledFeatureFlags(IFeatureFlagManager flagManager)
        {
            var str = new StringBuilder();
            foreach (var flag in FeatureFlagsExtensions.AllFlags)
            {
                var enabled = flagManager.IsFeatureEnabled(flag, false);
                if (enabled)
                {
                    // Uses the LaunchDarkly key when there is one, falling back to ToString. For
                    // example, enabled flags A and B give "A,B,".
                    str.Append(flag.GetLaunchDarklyKey() ?? flag.ToString());
                    str.Append(",");
                }
            }

            // Trims the trailing comma. With no enabled flags the builder is empty and nothing is
            // trimmed.
            if (str.Length >= 2)
                str.Length--; //dont end with a comma.

            return str.ToString();
        }

        Dictionary<string, object> GetFeatureFlagWebUrls(IFeatureFlagManager flagManager)
        {
            var url = new Dictionary<string, object>();
            foreach (var flag in FeatureFlagsExtensions.WebviewFlags)
            {
                var flagStr = flagManager.GetString(flag);
                // Flags with an empty value or no LaunchDarkly key are skipped; two flags sharing
                // a key would make Add throw.
                if (!string.IsNullOrEmpty(flagStr) && !string.IsNullOrEmpty(flag.GetLaunchDarklyKey()))
                    url.Add(flag.GetLaunchDarklyKey(), flagStr);
            }
            return url;
        }
    }
}
