using System;
using fenreVio.Api.DataObjects;
using System.Threading.Tasks;

namespace Wolf.Core.Services.UploadWorkoutLogs
{
    /// <summary>
    /// Uploads a log and gives back an item whose id is used with RemoveLogItem.
    /// </summary>
    public interface IUploadWorkoutLogsService
    {
        /// <summary>
        /// Uploads the activity log.
        /// </summary>
        Task<UploadWorkoutLogItem> UploadLog(ActivityLog log, fenreVio.Api.DataObjects.Workout.WorkoutContext workoutContext);

        /// <summary>
        /// Removes the log item.
        /// </summary>
        Task RemoveLogItem(Guid logItemId);
    }
}
