using System;
using System.Threading.Tasks;

namespace Wolf.Core.Services.UploadWorkoutLogs
{
    /// <summary>
    /// Keeps a local queue of failed uploads to retry later.
    /// </summary>
    public interface IFailedUploadMonitor
    {
        /// <summary>
        /// Adds a log item to the queue of logs that should be observed to determine if it need to be posted again
        /// </summary>
        Task AddLogToQueue(UploadWorkoutLogItem workoutLogItem);

        /// <summary>
        /// Removes a log item from the local DB queue
        /// </summary>
        Task RemoveLogItem(Guid logItemId);

        /// <summary>
        /// This method attempts to upload forgotten
        /// logs stored in the local queue
        /// </summary>
        Task AttemptToUploadOldLogs();

        /// <summary>
        /// Starts the Retry Timer to attempt to upload
        /// logs after a period of time.
        /// </summary>
        void StartRetryTimer();
    }
}
