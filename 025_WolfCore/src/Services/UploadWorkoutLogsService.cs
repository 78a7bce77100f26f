/*
 * Keeps a capped stack of workout activity logs in local settings and retries uploading them with
 * growing gaps. AddLog stores a log under a new Guid, returns the backoff to its first step and
 * restarts the timer. Each timer tick runs AttemptToSendOldLogs on a pool thread, which uploads
 * the stored logs and then removes the ones that succeeded through RemoveLogFromStack. The
 * attemptLock semaphore serialises changes to the stored stack among these three methods, and
 * syncRoot guards the timer and the isAttempting flag.
 */
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Collections;
using fenreVio.Logger;
using fenreVio.Mathematics;
using MoreLinq;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Services;
using Shire.Core.Util.Extensions;
using System;
using Pelrenia.Core.Util;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Pelrenia.Core.Util;
using Pelrenia.Core.Console;

namespace Wolf.Core.Services
{
    /// <summary>
    /// Pairs a log with the Guid used to find and remove it from the stored stack.
    /// </summary>
    public class UploadWorkoutLogsServiceItem
    {
        public Guid Guid { get; set; }
        public ActivityLog ActivityLog { get; set; }
    }

    public class UploadWorkoutLogsService : IUploadWorkoutLogsService, IDisposable
    {
        /// <summary>
        /// Cap handed to local settings each time a log is stacked.
        /// </summary>
        private const int MaxLogsToKeep = 10;

        private readonly IFenrevioApiService fenrevioApi;
        private readonly ILocalSettings localSettings;

        /// <summary>
        /// The position is clamped into the array, so position 0 gives 1 minute and position 4 or
        /// higher gives 60.
        /// </summary>
        private TimeSpan PeriodBetweenWorkoutAttempts => TimeSpan.FromMinutes(delayMinutes[currentDelayPosition.Clamp(0, delayMinutes.Length - 1)]);
        private int currentDelayPosition;
        private readonly int[] delayMinutes;

        private readonly IEnumerable<ConsoleState> restrictedConsoleStates;
        private SemaphoreSlim attemptLock;

        private bool isAttempting;
        private IDisposable periodicTimerSub;
        private readonly object syncRoot = new object();

        /// <summary>
        /// Retries wait 1, 5, 15, 30, then 60 minutes, and none runs while a workout is under way.
        /// </summary>
        public UploadWorkoutLogsService(IFenrevioApiService fenrevioApi, ILocalSettings localSettings)
        {
            this.fenrevioApi = fenrevioApi;
            this.localSettings = localSettings;
            delayMinutes = new[] { 1, 5, 15, 30, 60 };
            restrictedConsoleStates = new List<ConsoleState> { ConsoleState.WarmUp, ConsoleState.Running, ConsoleState.CoolDown, ConsoleState.Pause };
            attemptLock = new SemaphoreSlim(1, 1);
        }

        virtual public void ResetPeriodicTimer()
        {
            lock (syncRoot)
            {
                periodicTimerSub?.Dispose();
                periodicTimerSub = Observable.Interval(PeriodBetweenWorkoutAttempts).SubscribeWithErrorLogging(_ => Task.Run(AttemptToSendOldLogs));
                // The period is read before the position advances, so after AddLog (position 0)
                // the timer fires every minute and the next reset uses 5; later resets go to 15,
                // then 30, then stay at 60. Between resets, Observable.Interval keeps firing at
                // the same period.
                currentDelayPosition = (currentDelayPosition + 1).Clamp(0, delayMinutes.Length - 1);
                Log.Trace("Wifi", $"UploadWorkoutLogsService: Periodic timer reset to {currentDelayPosition} minute(s).");
            }
        }

        public async Task<Guid> AddLog(ActivityLog log)
        {
            // The Guid is returned even when storing fails, since the catch only logs.
            var activityLogItemGuid = Guid.NewGuid();
            // Null after Dispose; the method then continues without taking the lock.
            if (attemptLock != null)
            {
                await attemptLock.WaitAsync();
            }

            try
            {
                var activityLogItem = new UploadWorkoutLogsServiceItem
                {
                    ActivityLog = log,
                    Guid = activityLogItemGuid
                };
                localSettings.AddNewStackedActivityLog(activityLogItem, MaxLogsToKeep);
                currentDelayPosition = 0;
                ResetPeriodicTimer();
            }
            catch (Exception ex)
            {
                Log.Error("Api", "Could not add activity log to UploadWorkoutLogsService stack", ex);
            }
            finally
            {
                attemptLock?.Release();
            }

            return activityLogItemGuid;
        }

        public async Task AttemptToSendOldLogs()
        {
            // Returning here, or when the time is inappropriate, leaves the timer running at its
            // current period without advancing the backoff.
            if ((localSettings?.StackedActivityLogs?.CountSafe() ?? 0) < 1)
            {
                return;
            }
            Log.Trace("Api", "UploadWorkoutLogsService: Starting old log upload attempt...");

            if (!IsAppropriateToUploadLogs())
            {
                Log.Trace("Api", "UploadWorkoutLogsService: Inappropriate time to upload logs.");
                return;
            }
            // isAttempting is checked and set together, so only one caller runs an attempt at a time.
            lock (syncRoot)
            {
                if (isAttempting)
                {
                    Log.Trace("Api", "UploadWorkoutLogsService: Already attempting right now.");
                    return;
                }
                isAttempting = true;
            }

            // Held across all uploads in the loop, so AddLog and removals wait until the loop
            // ends.
            if (attemptLock != null)
            {
                await attemptLock.WaitAsync();
            }

            Log.Trace("Api", "UploadWorkoutLogsService: Attempt loop began.");
            var guidsToRemove = new List<Guid>();
            foreach (var logItem in localSettings?.StackedActivityLogs)
            {
                try
                {
                    // An item with no ActivityLog skips the upload but still reaches the success
                    // lines, so it is removed as well.
                    if (logItem?.ActivityLog != null)
                    {
                        Log.Trace("Api", $"UploadWorkoutLogsService: Attempting to upload stored workout log: {logItem.Guid}");
                        var logId = await AttemptToSendLog(logItem.ActivityLog);
                        // A blank id is turned into an exception so it shares the failure path;
                        // failed items stay stored for the next attempt.
                        if (string.IsNullOrWhiteSpace(logId))
                        {
                            throw new Exception("Could not upload log");
                        }
                    }
                    Log.Trace("Api", $"UploadWorkoutLogService: Successfully uploaded stored workout log: {logItem.Guid}");
                    guidsToRemove.Add(logItem.Guid);
                }
                catch (Refit.ApiException rEx)
                {
                    Log.Error("Api", $"Refit API error attempting to upload logs in UploadWorkoutLogsService: {(int)rEx.StatusCode} {rEx.StatusCode} - stored workout log: {logItem.Guid}");
                }
                catch (Exception ex)
                {
                    Log.Error("Api", $"Error attempting to upload logs in UploadWorkoutLogsService for stored workout log: {logItem.Guid}", ex);
                }
            }
            // Must come before the removals: RemoveLogFromStack waits on this same single-slot
            // semaphore, which is not reentrant, so holding it here would leave the loop waiting
            // forever.
            attemptLock?.Release();

            // The removals each wait for the lock released above and finish before the attempt ends.
            foreach (var x in guidsToRemove)
            {
                await RemoveLogFromStack(x);
            }
            // Cleared only after the removals, so a tick that arrives meanwhile returns early
            // instead of uploading logs that are about to be removed.
            isAttempting = false;

            ResetPeriodicTimer();
            Log.Trace("Api", "UploadWorkoutLogsService: Attempt loop ended.");
        }

        /// <summary>
        /// Returns the server's id for the created log, or null when creation returns nothing; it
        /// is virtual so the upload step can be replaced.
        /// </summary>
        virtual protected async Task<string> AttemptToSendLog(ActivityLog log)
        {
            var logItem = await log.Create(fenrevioApi);
            return logItem?.Id;
        }


        public async Task RemoveLogFromStack(Guid activityLogItemGuid)
        {
            if (attemptLock != null)
            {
                await attemptLock.WaitAsync();
            }

            try
            {
                localSettings.RemoveActivityLogByGuid(activityLogItemGuid);
                Log.Error("Api", $"UploadWorkoutLogsService: Activity log removed from stack: {activityLogItemGuid}");
            }
            catch
            {
                Log.Error("Api", $"UploadWorkoutLogsService: Could not remove activity log with Guid: {activityLogItemGuid}");
            }
            finally
            {
                attemptLock?.Release();
            }
        }

        /// <summary>
        /// Blocks uploads only when a console state is known and is warm-up, running, cool-down or
        /// pause; with no container, console or state, uploads go ahead.
        /// </summary>
        virtual protected bool IsAppropriateToUploadLogs()
        {
            var connectedState = localSettings.WorkoutContainer?.Console?.LatestBasicInfo?.CurrentState;
            if (connectedState.HasValue && restrictedConsoleStates.Contains(connectedState.Value))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Stops the timer and frees the semaphore; setting the fields to null lets the null checks
        /// in the other methods skip the lock afterwards.
        /// </summary>
        public void Dispose()
        {
            periodicTimerSub?.Dispose();
            periodicTimerSub = null;

            attemptLock?.Dispose();
            attemptLock = null;
        }
    }
}
