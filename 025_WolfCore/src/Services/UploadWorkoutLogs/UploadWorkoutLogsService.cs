/*
 * Decides whether a finished activity log should be uploaded, and tracks it until the upload is
 * settled. The workout is fetched only to learn its type. Logs that are null, too short, or too
 * short in distance for a non-strength workout get a result and nothing else. Any other log is
 * first added to the failed-upload queue marked NoNetwork, and only then sent. A success moves the
 * item from that queue to the recent-log monitor and preloads the post-workout webview. A no-retry
 * API error only drops the item from the queue. Every other result leaves the item queued for a
 * later re-upload.
 */
using System;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using static fenreVio.Api.DataObjects.Workout;
using fenreVio.CrashReporter;
using fenreVio.Logger;
using Shire.Core.Api.FenreVio.DataObjects;
using Shire.Core.Source.ErrorHandling;
using Shire.Core.Util;
using Wolf.Core.Services.Api;
using Wolf.Core.Services.PostWorkout;
using Wolf.Core.ViewModels.PostWorkout;

namespace Wolf.Core.Services.UploadWorkoutLogs
{
    public class UploadWorkoutLogsService : IUploadWorkoutLogsService
    {
        private readonly IActivityLogRepository activityLogRepository;
        private readonly IFailedUploadMonitor failedUploadMonitor;
        private readonly ILocalSettings localSettings; 
        private readonly IFenrevioApiService apiService;
        private readonly IWorkoutApiService workoutApiService;
        private readonly ICrashReporter crashReporter;
        private readonly IRecentActivityLogMonitor recentActivityLogMonitor;
        private readonly IWorkoutSettings workoutSettings;

        /// <summary>
        /// A single timer shared by all calls. It is reset at the start of UploadLog, marked
        /// between stages, and finished just before the item is returned.
        /// </summary>
        private ExecutionTimer uploadProfiler { get; set; } = new ExecutionTimer($"{nameof(UploadWorkoutLogsService)}.{nameof(UploadLog)}", false);

        public UploadWorkoutLogsService(
            IActivityLogRepository activityLogRepository,
            IFailedUploadMonitor failedUploadMonitor,
            ILocalSettings localSettings,
            IFenrevioApiService apiService,
            IWorkoutApiService workoutApiService,
            ICrashReporter crashReporter, 
            IRecentActivityLogMonitor recentActivityLogMonitor,
            IWorkoutSettings workoutSettings)
        {
            this.activityLogRepository = activityLogRepository;
            this.failedUploadMonitor = failedUploadMonitor;
            this.localSettings = localSettings;
            this.apiService = apiService;
            this.workoutApiService = workoutApiService;
            this.crashReporter = crashReporter;
            this.recentActivityLogMonitor = recentActivityLogMonitor;
            this.workoutSettings = workoutSettings;
        }
        
        public virtual async Task<UploadWorkoutLogItem> UploadLog(ActivityLog log, WorkoutContext workoutContext)
        {
            this.uploadProfiler.ResetAndStart();
            var workoutLogItem = new UploadWorkoutLogItem
            {
                ActivityLog = log
            };

            // fetch the workout to determine its type for filtering
            // (this failing should not prevent the log from uploading)
            Workout workout = null;
            // The null-conditional lets a null log skip the fetch, so it reaches the null check
            // below without throwing.
            if (!string.IsNullOrWhiteSpace(log?.WorkoutId))
            {
                try
                {
                    workout = await this.workoutApiService.Get(log.WorkoutId).ConfigureAwait(false);
                }
                catch (Exception exception)
                {
                    Log.Error("Api", $"Could not fetch workout object in {nameof(UploadWorkoutLogsService)}", exception);
                }
            }

            // Checked after the fetch, which never runs for a null log. The error report is
            // fire-and-forget, and SendErrorReport catches its own failures.
            if (log == null)
            {
                _ = this.SendErrorReport(new UploadWorkoutLogServiceLogNullException());
                workoutLogItem.UploadResult = new DetailedUploadResult(UploadResult.NoLog, (ErrorCode)79006);
            }
            // Don't upload workouts that don't meet minimum time
            else if (log.Duration < this.workoutSettings.MinimumWorkoutDuration)
            {
                // Filtered logs are never queued, so they are not retried.
                workoutLogItem.UploadResult = UploadResult.UnderMinTime;
            }
            // Don't upload workouts that don't meet minimum distance unless a strength workout
            else if ((workout?.Type != WorkoutType.Strength && (log.Summary?.TotalMeters == null || log.Summary?.TotalMeters < this.workoutSettings.MinimumWorkoutDistance)))
            {
                // Reached when the workout is not strength, and that includes a null workout, when
                // the fetch failed or there was no id. A missing TotalMeters counts as too short.
                // For example, a strength workout with 0 meters passes, while an unknown workout
                // with null meters lands here.
                workoutLogItem.UploadResult = UploadResult.UnderMinDistance;
            }
            else
            {             
                // Set the type as strength if the workout type is strength
                if (workout != null && 
                    workout.IsStrengthWorkout())
                {
                    // Sets the string "strength", the lowercased enum name.
                    log.Type = WorkoutType.Strength.ToString().ToLowerInvariant();
                }

                this.uploadProfiler.Mark("AddLogToQueue");
                // Add to queue for re-upload
                workoutLogItem.UploadResult = UploadResult.NoNetwork;
                // Queued before the attempt, so a crash or an exception thrown by
                // AttemptToUploadLog still leaves the log stored for re-upload.
                await this.failedUploadMonitor.AddLogToQueue(workoutLogItem);

                this.uploadProfiler.Mark("AttemptToUploadLog");
                // try to upload log
                var result = workoutLogItem.UploadResult = await this.activityLogRepository.AttemptToUploadLog(log);

                this.uploadProfiler.Mark("RemoveLogFromQueue");
                // Results not matched below, such as network failures or retryable errors, keep
                // the item in the failed-upload queue.
                switch (result.Result)
                {
                    // If the log was uploaded, remove it from queue
                    case UploadResult.Success:
                        // Awaited before AddLog, because AddLog replaces LogItemId with a new
                        // Guid. Removing afterwards could use the wrong id.
                        await this.failedUploadMonitor.RemoveLogItem(workoutLogItem.LogItemId);
                        // Not awaited, so the returned item may get its new LogItemId after this
                        // method returns.
                        _ = this.recentActivityLogMonitor.AddLog(workoutLogItem);

                        //workouts that have been successfully uploaded should be preloaded in the webview
                        PostWorkoutWebviewViewModel.PreloadWebview(workoutLogItem.ActivityLog.Id, workoutContext);
                        break;
                    // Only when there was an unrecoverable API error (eg 400 Bad Request), will we remove from queue
                    case UploadResult.APIUploadErrorNoRetry:
                        // The API refused the log outright, so retrying it would not help.
                        await this.failedUploadMonitor.RemoveLogItem(workoutLogItem.LogItemId);
                        break;
                }
            }
            
            this.uploadProfiler.Finish();

            // clean up resources
            workout?.Dispose();

            // Filtered logs come back with only their result set and an empty LogItemId.
            return workoutLogItem;
        }

        /// <summary>
        /// Clears the id from both the recent-log monitor and the failed-upload queue, one after
        /// the other. An exception from the first call stops the second.
        /// </summary>
        public async Task RemoveLogItem(Guid logItemId)
        {
            await this.recentActivityLogMonitor.RemoveLogItem(logItemId);
            await this.failedUploadMonitor.RemoveLogItem(logItemId);
        }

        /// <summary>
        /// Swallows and logs any reporting failure, so the fire-and-forget call in UploadLog never
        /// leaves a faulted task behind.
        /// </summary>
        private async Task SendErrorReport(Exception exception)
        {
            try
            {
                await this.crashReporter.ReportError($"{exception.GetType()}: {exception.Message}", exception).ConfigureAwait(false);
            }
            catch (Exception reportSendException)
            {
                Log.Error("Workout", $"Error in {nameof(ActivityLogRepository)}.{nameof(SendErrorReport)}", reportSendException);
            }
        }
    }

    public class UploadWorkoutLogServiceLogNullException : Exception
    {
        /// <summary>
        /// CrashReporter receives this fixed text through exception.Message in SendErrorReport.
        /// </summary>
        public override string Message => "Workout Log object null. No upload will be attempted.";
    }
}
