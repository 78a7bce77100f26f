/*
 * Takes periodic snapshots of the running workout into a blob cache so the workout can be
 * restored, and offers static helpers to read or clear that snapshot. An instance saves once on
 * construction and again every 30 seconds. Each save writes the stats, the workout, the console
 * pause times, the last video position and the competition activity log ID under one fixed key
 * with a one-hour expiry, then flushes. GetRecoveryInfo reads that key from the secure cache
 * resolved through Mvx. It falls back to a new manual workout when no cache service is registered
 * or the key is missing, then initializes the stats against the console. Disposing stops the
 * periodic saves.
 */
using System;
using Pelrenia.Core.Util;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;

using Akavache;

using fenreVio.Api.DataObjects;
using fenreVio.Api.Util;
using fenreVio.Logger;

using MvvmCross.Platform;

using Shire.Core.Extensions;
using Shire.Core.FitPro.Console;
using Shire.Core.Services;
using Shire.Core.Source.Services;
using Shire.Core.Util.Extensions;
using Shire.Core.Hollywood;
using Pelrenia.Core.Util;

namespace Wolf.Core.Services.WorkoutContainer
{
  public class RecoveryStateManager : IDisposable
  {
    /// <summary>
    /// The instance saves, the static read and the static clear all use this one key.
    /// </summary>
    private const string CacheKey = "workout-recovery-info";

    private readonly FenreVioProConsole console;
    private readonly IWorkoutContainer container;
    private readonly IVideoService videoService;
    private readonly IBlobCache cache;
    private readonly ICompetitionService competitionService;

    private IDisposable saveInfoSub;

    public RecoveryStateManager(FenreVioProConsole console, IWorkoutContainer container, ICompetitionService competitionService, IVideoService videoService, IBlobCache cache = null)
    {
      this.console = console;
      this.container = container;
      this.videoService = videoService;
      this.competitionService = competitionService;
      // Falls back to the secure cache from IBlobCacheService, which is null if no such service is
      // registered.
      this.cache = cache ?? GetBlobCache();

      saveInfoSub = Observable.Interval(TimeSpan.FromSeconds(30)).
        SubscribeWithErrorLogging(_ => SaveInfo());

      SaveInfo();
    }

    private void SaveInfo()
    {
      // Runs off the caller's thread, and the catch below logs failures so they do not escape into
      // the interval subscription.
      Task.Run(async () =>
      {
        try
        {
          TryGetLastVideoTimeSeconds(out var lastVideoTimeSeconds);

          using (var info = new WorkoutRecoveryInfo(container.Stats, container.Workout, console.PauseOverrideTime,
            console.PausedTime, lastVideoTimeSeconds, competitionService.ActivityLogId))
          {
            // With the one-hour expiry, a snapshot that stops being refreshed lapses; Flush
            // persists it right away.
            await cache.InsertObject(CacheKey, info, TimeSpan.FromHours(1));
            await cache.Flush();
          }
        }
        catch (Exception ex)
        {
          Log.Error("Workout", "Error when trying to insert object into cache", ex);
        }
      });
    }

    private void TryGetLastVideoTimeSeconds(out int? lastVideoTimeSeconds)
    {
      // A position is recorded only for video workouts whose player reports one; otherwise it is
      // null.
      if (container.Workout?.IsVideoWorkout() == true &&
          videoService.PreBufferedVideoPlayer?.LastVideoPositionSeconds is int)
      {
        lastVideoTimeSeconds = (int)videoService.PreBufferedVideoPlayer.LastVideoPositionSeconds;
      }
      else
      {
        lastVideoTimeSeconds = null;
      }
    }

    public static async Task<WorkoutRecoveryInfo> GetRecoveryInfo(FenreVioProConsole console, bool isMetric)
    {
      var cache = GetBlobCache();

      if (cache == null)
      {
        var info = GetManualRecoveryInfo(console, isMetric);
        info?.Stats?.Init(console);

        return info;
      }

      WorkoutRecoveryInfo recoveryInfo;

      try
      {
        recoveryInfo = await cache.GetObject<WorkoutRecoveryInfo>(CacheKey);
      }
      catch (KeyNotFoundException)
      {
        recoveryInfo = GetManualRecoveryInfo(console, isMetric);
      }

      // Runs for both cached and manual info, so restored stats are always bound to the current
      // console.
      recoveryInfo?.Stats?.Init(console);

      return recoveryInfo;
    }

    public static async Task ClearRecoveryInfo()
    {
      var cache = GetBlobCache();

      if (cache != null)
      {
        await cache.InvalidateObject<WorkoutRecoveryInfo>(CacheKey);
        await cache.Flush();
      }
    }

    private static IBlobCache GetBlobCache()
    {
      if (Mvx.TryResolve<IBlobCacheService>(out var cacheService))
      {
        return cacheService.Secure;
      }

      return null;
    }

    private static WorkoutRecoveryInfo GetManualRecoveryInfo(FenreVioProConsole console, bool isMetric)
    {
      // Builds empty stats and a manual workout from the console's latest grade and running time,
      // either of which may be null.
      return new WorkoutRecoveryInfo(new ConsoleStateStats(), Workout.ManualWorkout(isMetric, console?.LatestBasicInfo?.Grade, console?.LatestBasicInfo?.RunningTime));
    }

    #region IDisposable Support
    private bool disposedValue = false;

    protected virtual void Dispose(bool disposing)
    {
      if (!disposedValue)
      {
        if (disposing)
        {
          saveInfoSub?.Dispose();
        }

        // Cleared even when disposing is false.
        saveInfoSub = null;

        disposedValue = true;
      }
    }

    // This code added to correctly implement the disposable pattern.
    public void Dispose()
    {
      // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
      Dispose(true);
    }
    #endregion
  }
}
