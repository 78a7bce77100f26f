/*
 * Builds one failed-upload monitor per log source. The "WolfGenerated" monitor is created at once
 * and saves its queue to the secure cache. The "AppleHealthGenerated" monitor keeps its queue in
 * memory only.
 */
using System;
using fenreVio.Api;
using fenreVio.Api.Util;
using Plugin.Connectivity.Abstractions;
using Wolf.Core.Services.PostWorkout;

namespace Wolf.Core.Services.UploadWorkoutLogs
{
  public sealed class FailedUploadMonitorResolver : IFailedUploadMonitorResolver
  {
    public IFailedUploadMonitor WolfGenerated { get; }
    public Lazy<IFailedUploadMonitor> AppleHealthGenerated { get; }

    public FailedUploadMonitorResolver(ILocalSettings localSettings, IFenrevioApiService fenrevioApi, IConnectivity connectivity, IActivityLogRepository activityLogRepository, IBlobCacheService cacheService, IWorkoutSettings workoutSettings)
    {
      WolfGenerated = new FailedUploadMonitor(localSettings, fenrevioApi, connectivity, activityLogRepository, cacheService, workoutSettings, "WolfGenerated", true);
      // Lazy defers construction, so this monitor does not subscribe to connectivity until Value
      // is first read.
      AppleHealthGenerated = new Lazy<IFailedUploadMonitor>(() => new FailedUploadMonitor(localSettings, fenrevioApi, connectivity, activityLogRepository, cacheService, workoutSettings, "AppleHealthGenerated", false));
    }
  }
}
