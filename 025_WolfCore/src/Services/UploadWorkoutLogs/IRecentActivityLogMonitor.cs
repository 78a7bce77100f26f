using System;
using fenreVio.Api.DataObjects;
using System.Threading.Tasks;

namespace Wolf.Core.Services.UploadWorkoutLogs
{
    /// <summary>
    /// Logs are removed by item Guid, not by activity log id.
    /// </summary>
    public interface IRecentActivityLogMonitor
    {
        /// <summary>
        /// Adds a log to the monitor table of recent logs posted
        /// </summary>
        Task AddLog(UploadWorkoutLogItem workoutLogItem);

        /// <summary>
        /// Gets the latest activity log from the DB
        /// </summary>
        Task<ActivityLog> GetLatestLog();
        
        /// <summary>
        /// Removes a log from the table based on its log item id.
        /// </summary>
        /// <param name="logItemId">Log item identifier.</param>
        Task RemoveLogItem(Guid logItemId);
    }
}
