/*
 * Keeps a capped queue of workout logs whose upload failed, and retries them on a backoff timer or
 * when the network comes back. The constructor starts LoadSavedLogs into `initialization`, and
 * every public method awaits it before touching the list. AddLogToQueue, RemoveLogItem and the
 * upload loop change the list while holding attemptLock, then write it to the secure cache if
 * persistence is on. A retry is skipped while no user is logged in or a workout is running. Logs
 * that upload or fail permanently are dropped, and so are logs whose start is more than seven days
 * old.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Akavache;
using fenreVio.Api;
using fenreVio.Api.Util;
using fenreVio.Collections;
using fenreVio.Logger;
using fenreVio.Mathematics;
using MathNet.Numerics.Random;
using Plugin.Connectivity.Abstractions;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;
using Wolf.Core.Services.PostWorkout;

namespace Wolf.Core.Services.UploadWorkoutLogs
{
  public partial class FailedUploadMonitor : IFailedUploadMonitor
  {
    /// <summary>
    /// When an add pushes the count past 10, the oldest entries at the front of the list are
    /// removed.
    /// </summary>
    private const int MaxQueuedLogs = 10;
    private const string LogsCacheKey = "failedActivityLogs";
    private const string LogTag = nameof(FailedUploadMonitor);
    /// <summary>
    /// Backoff steps in minutes, indexed by currentDelayPosition; the index stops at the last step,
    /// so waits top out near 60 minutes plus jitter.
    /// </summary>
    private static readonly int[] DelayMinutes = new[] { 1, 5, 15, 30, 60 };
    private static readonly TimeSpan ExpirationTime = TimeSpan.FromDays(7);
    /// <summary>
    /// Cache lifetime for the saved queue; entries leave the queue through the code here, not
    /// through cache expiry.
    /// </summary>
    private static readonly TimeSpan Forever = TimeSpan.FromDays(365);
    private readonly string InstanceName;
    private readonly IFenrevioApiService fenrevioApi;
    private readonly ILocalSettings localSettings;
    private readonly IConnectivity connectivity;
    private readonly IActivityLogRepository activityLogRepository;
    private readonly IWorkoutSettings workoutSettings;
    private readonly IBlobCacheService blobCacheService;
    private readonly Random randomizer;
    private readonly IEnumerable<ConsoleState> restrictedConsoleStates;
    /// <summary>
    /// Single-slot semaphore that serializes every change to queuedActivityLogs together with its
    /// save.
    /// </summary>
    private SemaphoreSlim attemptLock;
    private bool connectedToInternet;
    private bool isAttempting;
    private int currentDelayPosition;
    private IDisposable periodicTimerSub;
    private List<UploadWorkoutLogItem> queuedActivityLogs;
    private readonly bool persistLogsOnDisk;
    /// <summary>
    /// Awaited by public methods so that queuedActivityLogs is set before use.
    /// </summary>
    private readonly Task initialization;

    /// <summary>
    /// Uploads wait while a workout runs (warmup, running, cooldown, paused). With persistLogsOnDisk
    /// the queue is kept in the secure cache and read back at once; otherwise it lives in memory.
    /// </summary>
    public FailedUploadMonitor(ILocalSettings localSettings, IFenrevioApiService fenrevioApi, IConnectivity connectivity, IActivityLogRepository activityLogRepository, IBlobCacheService blobCacheService, IWorkoutSettings workoutSettings, string instanceName, bool persistLogsOnDisk)
    {
      this.localSettings = localSettings;
      this.fenrevioApi = fenrevioApi;
      this.connectivity = connectivity;
      this.activityLogRepository = activityLogRepository;
      this.blobCacheService = blobCacheService;
      this.workoutSettings = workoutSettings;
      InstanceName = instanceName;
      this.persistLogsOnDisk = persistLogsOnDisk;
      randomizer = new Random();
      restrictedConsoleStates = new List<ConsoleState> { ConsoleState.WarmUp, ConsoleState.Running, ConsoleState.CoolDown, ConsoleState.Pause };
      attemptLock = new SemaphoreSlim(1, 1);
      // AddLogToQueue and the upload loop do not read this; CheckConnectivity compares it with the
      // new state to detect a change to connected.
      connectedToInternet = connectivity?.IsConnected ?? false;
      if (connectivity != null)
      {
        connectivity.ConnectivityChanged += ConnectivityChanged;
      }

      // Not awaited here, so the constructor returns before the cache read finishes.
      initialization = LoadSavedLogs();
    }

    private async Task LoadSavedLogs()
    {
      if (!persistLogsOnDisk)
      {
        queuedActivityLogs = new List<UploadWorkoutLogItem>();
        return;
      }

      try
      {
        // A missing key raises KeyNotFoundException, which is caught, so the queue starts empty.
        List<UploadWorkoutLogItem> tempActivityLogs = await blobCacheService.Secure.GetObject<List<UploadWorkoutLogItem>>(LogsCacheKey);
        queuedActivityLogs = tempActivityLogs;
      }
      catch (KeyNotFoundException)
      {
        // ignore errors (no activity logs saved?)
      }
      catch (Exception ex)
      {
        Log.Error(LogTag, "Caught exception getting queued logs", ex);
      }

      // Covers both caught exceptions and a stored null value.
      if (queuedActivityLogs == null)
      {
        queuedActivityLogs = new List<UploadWorkoutLogItem>();
      }
    }

    public void StartRetryTimer()
    {
      // Only the first call arms the timer; later calls leave the current backoff alone.
      if (periodicTimerSub == null)
      {
        ResetPeriodicTimer();
      }
    }

    private void ResetPeriodicTimer()
    {
      periodicTimerSub?.Dispose();
      // The timer fires once and does not repeat; the chain continues because each attempt re-arms
      // it through ResetPeriodicTimer.
      periodicTimerSub = Observable.Timer(PeriodBetweenUploadAttempts()).SubscribeWithErrorLogging(_ => { Task.Run(AttemptToUploadOldLogs); });
      // The position advances after scheduling, so the timer just set uses the old step. Example:
      // after AddLogToQueue sets 0, the wait is 1 minute and the position becomes 1, so the next
      // wait is about 5 minutes. The trace below reports this next step.
      currentDelayPosition = MathUtils.Clamp(currentDelayPosition + 1, 0, DelayMinutes.Length - 1);
      Log.Trace("Wifi", $"{nameof(UploadWorkoutLogsService)} (instance: {InstanceName}): Periodic timer reset to {DelayMinutes[currentDelayPosition]} minute(s).");
    }

    private TimeSpan PeriodBetweenUploadAttempts()
    {
      int delayMinutes = DelayMinutes[MathUtils.Clamp(currentDelayPosition, 0, DelayMinutes.Length - 1)];
      if (delayMinutes == 1)
      {
        return TimeSpan.FromMinutes(1);
      }

      // Jitter of up to 25% either way. Example: for 15 minutes with NextDouble 0.6, 15*0.25*0.6 =
      // 2.25 rounds to 2, giving 13 or 17 minutes. The 1-minute step returns early without jitter.
      int max = Convert.ToInt32(delayMinutes * 0.25 * randomizer.NextDouble());
      return TimeSpan.FromMinutes((randomizer.NextBoolean()) ? delayMinutes + max : delayMinutes - max);
    }

    private void ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
    {
      // The event handler is synchronous, so the check and any upload run on the thread pool.
      Task.Run(async () => await CheckConnectivity());
    }

    private async Task CheckConnectivity()
    {
      bool wasConnectedToInternet = connectedToInternet;
      connectedToInternet = connectivity?.IsConnected ?? false;
      // Only a change from offline to online starts an upload; a lost connection or a repeated
      // event does nothing.
      if (wasConnectedToInternet != connectedToInternet && connectedToInternet)
      {
        await AttemptToUploadOldLogs();
      }
    }

    public async Task AddLogToQueue(UploadWorkoutLogItem workoutLogItem)
    {
      await initialization;
      await attemptLock.WaitAsync();
      try
      {
        // Each added item gets a new id, which replaces any id it had; RemoveLogItem and the
        // upload loop match on it.
        workoutLogItem.LogItemId = Guid.NewGuid();
        queuedActivityLogs.Add(workoutLogItem);
        while (queuedActivityLogs.Count > MaxQueuedLogs)
        {
          queuedActivityLogs.RemoveAt(0);
        }

        // A new log restarts the backoff, so the next attempt comes after 1 minute.
        currentDelayPosition = 0;
        ResetPeriodicTimer();
        await SaveQueuedActivityLogsOntoDisk();
      }
      catch (Exception ex)
      {
        Log.Error("Api", $"Could not add activity log to {nameof(UploadWorkoutLogsService)} stack", ex);
      }
      finally
      {
        attemptLock?.Release();
      }
    }

    public async Task AttemptToUploadOldLogs()
    {
      await initialization;
      // An empty queue returns without re-arming the timer, so retries stop until a log is added
      // or the network comes back.
      if (queuedActivityLogs.CountSafe() == 0)
      {
        return;
      }

      Log.Trace("Api", $"{nameof(UploadWorkoutLogsService)} (instance: {InstanceName}): Starting old log upload attempt...");
      // Checked before taking the lock, so a timer tick and a connectivity event that overlap
      // return early instead of waiting for the lock.
      if (isAttempting)
      {
        Log.Trace("Api", $"{nameof(UploadWorkoutLogsService)} (instance: {InstanceName}): Already attempting right now.");
        return;
      }

      // Returns without re-arming the timer; the next attempt then depends on ConnectivityChanged
      // or a new log.
      if (!connectivity.IsConnected)
      {
        Log.Trace("Api", $"{nameof(UploadWorkoutLogsService)} (instance: {InstanceName}): Internet connection required.");
        return;
      }

      if (!fenrevioApi.HasLoggedInUser)
      {
        Log.Trace("Api", $"{nameof(UploadWorkoutLogsService)} (instance: {InstanceName}): Logged in user required.");
        // Re-arms the timer, which also moves the backoff one step longer.
        ResetPeriodicTimer();
        return;
      }

      if (!IsAppropriateToUploadLogs())
      {
        Log.Trace("Api", $"{nameof(UploadWorkoutLogsService)} (instance: {InstanceName}): Inappropriate time to upload logs.");
        ResetPeriodicTimer();
        return;
      }

      await attemptLock.WaitAsync();
      isAttempting = true;
      try
      {
      Log.Trace("Api", $"{nameof(UploadWorkoutLogsService)} (instance: {InstanceName}): Attempt loop began.");
      // Ids are gathered during the loop and removed afterwards, because a List cannot change
      // while it is being enumerated.
      var guidsToRemove = new List<Guid>();
      foreach (UploadWorkoutLogItem logItem in queuedActivityLogs)
      {
        if (logItem?.ActivityLog != null)
        {
          Log.Trace("Api", $"{nameof(FailedUploadMonitor)} (instance: {InstanceName}): Attempting to upload stored workout log: {logItem.LogItemId}");
          DetailedUploadResult result = await activityLogRepository.AttemptToUploadLog(logItem.ActivityLog, true);
          switch (result.Result)
          {
            // Transient results leave the log queued for the next attempt.
            case UploadResult.APIUploadErrorRetry:
              Log.Error("Api", $"{nameof(FailedUploadMonitor)} (instance: {InstanceName}): Encountered API error while trying to re-upload workout log (id: {logItem.LogItemId})--will try again later.");
              break;
            case UploadResult.NoNetwork:
              Log.Error("Api", $"{nameof(FailedUploadMonitor)} (instance: {InstanceName}): Attempted to re-upload workout log (id: {logItem.LogItemId}) with no network--will try again later.");
              break;
            case UploadResult.Timeout:
              Log.Error("Api", $"{nameof(FailedUploadMonitor)} (instance: {InstanceName}): Timed out while attempting to re-upload workout log (id: {logItem.LogItemId})--will try again later.");
              break;
            case UploadResult.SQLiteException:
              Log.Error("Api", $"{nameof(FailedUploadMonitor)} (instance: {InstanceName}): A SQLite Exception occured while attempting to re-upload workout log (id: {logItem.LogItemId})--will try again later.");
              break;
            case UploadResult.UnknownUploadError:
              Log.Error("Api", $"{nameof(FailedUploadMonitor)} (instance: {InstanceName}): An unknown error occurred while attempting to re-upload workout log (id: {logItem.LogItemId})--will try again later.");
              break;
            case UploadResult.Success:
              Log.Trace("Api", $"{nameof(FailedUploadMonitor)} (instance: {InstanceName}): Successfully uploaded workout log (id: {logItem.LogItemId}) on re-upload attempt.");
              // The log's ActivityLog is disposed now, while the item stays in the list until the
              // removal loop below.
              guidsToRemove.Add(logItem.LogItemId);
              logItem.ActivityLog.Dispose();
              break;
            // These results count as permanent, so the log is dropped without retry.
            case UploadResult.UnderMinTime:
            case UploadResult.UnderMinDistance:
            case UploadResult.APIUploadErrorNoRetry:
            case UploadResult.NoResult:
            case UploadResult.NoLog:
              Log.Error("Api", $"{nameof(FailedUploadMonitor)} (instance: {InstanceName}): Encountered error ({result.ToString()}) while trying to re-upload workout log (id: {logItem.LogItemId})--will NOT retry.");
              guidsToRemove.Add(logItem.LogItemId);
              logItem.ActivityLog.Dispose();
              break;
            // Unrecognized results keep the log queued.
            default:
              Log.Error("Workout", $"It looks like we added the {nameof(UploadResult)} case of {result} and did not explicitly handle it explicitly.  This should not happen.");
              break;
          }

          // Checked after the attempt: a log whose Start is more than 7 days old is dropped even
          // after a transient failure. Items that are null or have a null ActivityLog are skipped
          // and stay queued.
          if (!guidsToRemove.Contains(logItem.LogItemId) && DateTime.UtcNow - logItem.ActivityLog.Start > ExpirationTime)
          {
            guidsToRemove.Add(logItem.LogItemId);
            logItem.ActivityLog.Dispose();
          }
        }

      }

      foreach (Guid guid in guidsToRemove)
      {
        queuedActivityLogs.RemoveAll(x => x.LogItemId.Equals(guid));
      }

      await SaveQueuedActivityLogsOntoDisk();
      }
      finally
      {
        // Runs even if an upload throws, so the flag clears, the lock is released and the timer is
        // re-armed; the exception still reaches the caller.
        isAttempting = false;
        attemptLock?.Release();
        ResetPeriodicTimer();
      }
      Log.Trace("Api", $"{nameof(UploadWorkoutLogsService)} (instance: {InstanceName}): Attempt loop ended.");
    }

    private bool IsAppropriateToUploadLogs()
    {
      // A null anywhere along the chain gives no state, which counts as a good time to upload.
      ConsoleState? currentConsoleState = workoutSettings.WorkoutContainer?.Console?.LatestBasicInfo?.CurrentState;
      return IsAppropriateToUploadLogs(currentConsoleState);
    }

    private bool IsAppropriateToUploadLogs(ConsoleState? currentConsoleState)
    {
      // Example: Pause is in the restricted list, so this returns false; a null state returns
      // true.
      return !currentConsoleState.HasValue || !restrictedConsoleStates.Contains(currentConsoleState.Value);
    }

    public async Task RemoveLogItem(Guid logItemId)
    {
      await initialization;
      await attemptLock.WaitAsync();
      try
      {
        // An unknown id removes nothing, but the list is still saved.
        queuedActivityLogs.RemoveAll(x => x.LogItemId.Equals(logItemId));
        await SaveQueuedActivityLogsOntoDisk();
      }
      catch (Exception ex)
      {
        Log.Error("Api", $"Could not add remove log item from {nameof(UploadWorkoutLogsService)} stack", ex);
      }
      finally
      {
        attemptLock?.Release();
      }
    }

    private async Task SaveQueuedActivityLogsOntoDisk()
    {
      // For an instance without persistence, the queue exists only in memory.
      if (!persistLogsOnDisk)
      {
        return;
      }

      // Writes the whole list under one key, replacing what was stored before.
      await blobCacheService.Secure.InsertObject(LogsCacheKey, queuedActivityLogs, Forever);
    }
  }
}
