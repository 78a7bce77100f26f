using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using Shire.Core.Services.Playback;
using Shire.Core.Source.ErrorHandling;
using Shire.Core.Util;
using Wolf.Core.Services.UploadWorkoutLogs;

namespace Wolf.Core.Services.PostWorkout
{
    /// <summary>
    /// Upload, fetch and delete of activity logs all go through this repository.
    /// </summary>
    public interface IActivityLogRepository
    {
        /// <summary>
        /// Attempts to send logs to the server.
        /// </summary>
        Task<DetailedUploadResult> AttemptToUploadLog(ActivityLog log, bool isRetry = false);

        /// <summary>
        /// Populates the ActivityLog with stats from an in progress workout.
        /// </summary>
        Task<ActivityLogPopulateResult> PopulateActivityLog(string activityLogId, string workoutId, string programId, string challengeId, MetricStats runningStats, WorkoutRunnerContext workoutRunnerContext);

        /// <summary>
        /// Fetches the ActivityLog from the log's ID. Can possibly return null.
        /// </summary>
        Task<ActivityLog> FetchActivityLog(string activityLogId, bool force = false);

        /// <summary>
        /// Deletes the ActivityLog from the log's ID.
        /// </summary>
        Task<ErrorCode> DeleteActivityLog(string activityLogId);

        /// <summary>
        /// Updates the diagnostic stats of the app before the log is posted.
        /// </summary>
        Task UpdateDiagnosticStats();
    }
}
