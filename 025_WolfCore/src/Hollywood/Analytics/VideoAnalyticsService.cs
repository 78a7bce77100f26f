/*
 * Declares the contracts for per-workout media log handling and for gathering video analytics data
 * at the end of a workout.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Logger.Files;

namespace Wolf.Core.Hollywood.Analytics
{
    public interface IMediaAnalyticsService
    {
        void Initialize(string playerLogFileName);
        void StartWorkout();
        Task<List<LogFileUploadResult>> UploadLogs(double totalTimeSpendBufferingSec);
        Task CleanUp();
        /// <summary>
        /// A call made through this interface gets the empty-string default, not the "(no params)"
        /// default declared by the implementation.
        /// </summary>
        void WriteToLog(string methodName, string text = "");
    }

    public interface IVideoAnalyticsService
    {
        Dictionary<string, object> AnalyticsData { get; }
        void StartWorkout();
        Task<VideoAnalyticsData> FinishWorkoutAsync(VideoSyncAnalyticsDataObject analyticsDataObject);
    }
}
