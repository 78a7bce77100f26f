/*
 * Declares media analytics over a workout: it is started, can be marked as a live kickout, and is
 * finished with sync data, each returning analytics data.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Wolf.Core.Hollywood.Analytics;

namespace Wolf.Core.Hollywood.Services
{
    public interface IMediaAnalyticsService
    {
        Dictionary<string, object> AnalyticsData { get; }
        void StartWorkout();
        Task<MediaAnalyticsData> SetLiveWorkoutKickout();
        Task<MediaAnalyticsData> FinishWorkoutAsync(MediaAnalyticsSyncDataObject analyticsDataObject);
    }
}
