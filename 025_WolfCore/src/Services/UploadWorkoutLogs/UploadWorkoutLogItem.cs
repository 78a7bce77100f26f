/*
 * Carries one activity log through upload, with its queue id and the detailed result of the
 * attempt.
 */
using System;
using fenreVio.Api.DataObjects;

namespace Wolf.Core.Services.UploadWorkoutLogs
{
    public class UploadWorkoutLogItem
    {
        public Guid LogItemId { get; set; }

        public ActivityLog ActivityLog { get; set; }

        public DetailedUploadResult UploadResult { get; set; }

        /// <summary>
        /// True only when a result exists and its Result is Success. A null UploadResult gives
        /// false.
        /// </summary>
        public bool UploadSuccess => this.UploadResult?.Result == Wolf.Core.Services.UploadWorkoutLogs.UploadResult.Success;

        public UploadWorkoutLogItem()
        {
            this.LogItemId = Guid.Empty;
            // Starts in the NoResult state: the enum value is converted to a DetailedUploadResult,
            // and the id stays empty until something assigns one.
            this.UploadResult = Wolf.Core.Services.UploadWorkoutLogs.UploadResult.NoResult;
        }

        public UploadWorkoutLogItem(Guid logItemId, ActivityLog log) : this()
        {
            this.LogItemId = logItemId;
            this.ActivityLog = log;
        }
    }
}
