/*
 * Creates this run's memory report with a 10-second sampling interval. Once, at construction, it
 * fills in the device's total memory and low-memory threshold from the activity manager.
 */
using System;
using Android.App;
using Wolf.Core.Util;

namespace Wolf.Android.Util.Monitoring
{
    public interface IMemoryUtilizationMonitor
    {
        MemoryUtilizationReport Report { get; }
    }

    /// <summary>
    /// Holds the memory report of this run, with the device's total memory and low-memory threshold filled in.
    /// </summary>
    public class MemoryUtilizationMonitor : IMemoryUtilizationMonitor
    {
        private static readonly TimeSpan SamplingInterval = TimeSpan.FromSeconds(10);

        public MemoryUtilizationMonitor(MainApplication application)
        {
            Report = new MemoryUtilizationReport(SamplingInterval);
            var activityManager = application?.GetSystemService(global::Android.Content.Context.ActivityService) as ActivityManager;
            if (activityManager != null)
            {
                var memoryInfo = new ActivityManager.MemoryInfo();
                activityManager.GetMemoryInfo(memoryInfo);
                // Bytes become KB by integer division, so 3,221,225,472 bytes gives 3,145,728 KB.
                // Without an activity manager, these two fields keep the report's own initial
                // values.
                Report.AndroidTotalMemoryKb = memoryInfo.TotalMem / 1024;
                Report.AndroidThresholdMemoryKb = memoryInfo.Threshold / 1024;
            }
        }

        public MemoryUtilizationReport Report { get; }
    }
}
