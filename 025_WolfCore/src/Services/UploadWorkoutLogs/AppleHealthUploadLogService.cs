/*
 * Checks an activity log against a minimum duration and, for bike and run workouts only, a minimum
 * distance, then hands it to the activity log repository for upload. The log and its outcome are
 * returned together in an UploadWorkoutLogItem. A log that fails a check is never sent and gets a
 * fixed result instead. After an upload attempt, four transient results (API retry error, unknown
 * error, no network, timeout) put the item on the failed-upload monitor's queue, and every other
 * result is returned without queueing.
 */
using fenreVio.Api.DataObjects;
using fenreVio.Extensions;
using fenreVio.Logger;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Wolf.Core.Services.PostWorkout;

namespace Wolf.Core.Services.UploadWorkoutLogs
{
    ///<inheritdoc cref="IAppleHealthUploadLogService"/>
    public class AppleHealthUploadLogService : IAppleHealthUploadLogService
    {
        private readonly IActivityLogRepository activityLogRepository;
        private readonly IFailedUploadMonitor failedUploadMonitor;
        private readonly IWorkoutSettings workoutSettings;
        public AppleHealthUploadLogService(IActivityLogRepository activityLogRepository, IFailedUploadMonitor failedUploadMonitor, IWorkoutSettings workoutSettings)
        {
            this.activityLogRepository = activityLogRepository;
            this.failedUploadMonitor = failedUploadMonitor;
            this.workoutSettings = workoutSettings;
        }

        /// <summary>
        /// Built anew on each read, so every HasMinimumDistance call makes a fresh two-entry set of
        /// the Bike and Run enum-member attribute strings, which are compared to log.Type.
        /// </summary>
        private HashSet<string> WorkoutTypesThatRequireMinimumDistance => new HashSet<string>
        {
            fenreVio.Api.DataObjects.Workout.WorkoutType.Bike.GetEnumMemberAttributeValue(),
            fenreVio.Api.DataObjects.Workout.WorkoutType.Run.GetEnumMemberAttributeValue()
        };

        public async Task<UploadWorkoutLogItem> UploadLog(ActivityLog log)
        {
            // Created before any check so the caller always gets back the log it passed, null
            // included, with whichever result the branches below set.
            var workoutLogItem = new UploadWorkoutLogItem
            {
                ActivityLog = log
            };

            if (log == null)
            {
                Log.Warn("HealthKit", "Attempted to upload null ActivityLog from AppleHealthUploadLogService");
                // A null log gets NoLog with a HealthKit error code and is neither uploaded nor
                // queued.
                workoutLogItem.UploadResult = new DetailedUploadResult(UploadResult.NoLog, Shire.Core.Source.ErrorHandling.ErrorCode.HealthKitLogNull);
            }
            else if (log.Duration < workoutSettings.MinimumWorkoutDuration)
            {
                Log.Debug("HealthKit", $"Failed to upload ActivityLog in {nameof(AppleHealthUploadLogService)} because its duration ({log.Duration}) is under the minimum required ({workoutSettings.MinimumWorkoutDuration}). Will not retry");
                // The comparison is strictly less-than, so a duration exactly equal to the minimum
                // passes.
                workoutLogItem.UploadResult = UploadResult.UnderMinTime;
            }
            else if (!HasMinimumDistance(log))
            {
                Log.Debug("HealthKit", $"Failed to upload ActivityLog in {nameof(AppleHealthUploadLogService)} because its distance ({(log.Summary?.TotalMeters ?? 0)}) is under the minimum required ({workoutSettings.MinimumWorkoutDistance}). Will not retry");
                workoutLogItem.UploadResult = UploadResult.UnderMinDistance;
            }
            else
            {
                // Reached only when every check passes; the repository's detailed result replaces
                // the item's result.
                workoutLogItem.UploadResult = await activityLogRepository.AttemptToUploadLog(log, false);

                // Only these four results are treated as worth retrying; success and any other
                // failure skip the queue.
                if (workoutLogItem.UploadResult.Result == UploadResult.APIUploadErrorRetry ||
                     workoutLogItem.UploadResult.Result == UploadResult.UnknownUploadError ||
                    workoutLogItem.UploadResult.Result == UploadResult.NoNetwork ||
                    workoutLogItem.UploadResult.Result == UploadResult.Timeout)
                {
                    // The whole item, log included, is queued, and the enqueue is awaited before
                    // the item is returned.
                    await failedUploadMonitor.AddLogToQueue(workoutLogItem);
                }
            }

            return workoutLogItem;
        }

        private bool HasMinimumDistance(ActivityLog log)
        {
            // A null Type is looked up as an empty string, which is never in the set, so that log
            // skips the distance check. For a "Run" log with no Summary the check fails; with
            // TotalMeters equal to the minimum it passes, because the comparison is
            // greater-or-equal.
            if (WorkoutTypesThatRequireMinimumDistance.Contains(log.Type ?? ""))
            {
                if (log.Summary == null)
                {
                    return false;
                }

                return log.Summary.TotalMeters >= workoutSettings.MinimumWorkoutDistance;
            }
            return true;
        }
    }
}
