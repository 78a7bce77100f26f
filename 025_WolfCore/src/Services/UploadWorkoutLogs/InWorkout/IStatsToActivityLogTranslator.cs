using fenreVio.Api.DataObjects;
using Shire.Core.Util;
using System.Threading.Tasks;

using ActivityLog = fenreVio.Api.DataObjects.ActivityLog;


namespace Wolf.Core.Services.UploadWorkoutLogs.InWorkout
{
    /// <summary>
    /// Turns workout metric stats into an activity log for upload.
    /// </summary>
    public interface IStatsToActivityLogTranslator
    {
        /// <summary>
        /// Converts from stats to activity log.
        /// </summary>
        /// <returns>The to activity log.</returns>
        /// <param name="metricStats">Stats.</param>
        Task<ActivityLog> ToActivityLog(MetricStats metricStats);
    }
}
