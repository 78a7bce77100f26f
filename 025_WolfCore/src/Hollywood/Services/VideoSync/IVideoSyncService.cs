/*
 * Declares video sync over a session that is started, stopped and cleaned up. It exposes the last
 * video position in seconds and the analytics sync data, and accepts goal-time and caption-status
 * updates.
 */
using Pelrenia.Core.Console;
using fenreVio.Api.DataObjects;
using Wolf.Core.Hollywood.Analytics;

namespace Wolf.Core.Hollywood.Services.VideoSync
{
    public interface IVideoSyncService
    {
        double LastVideoPositionSeconds { get; }
        MediaAnalyticsSyncDataObject AnalyticsData { get; }
        void VideoSessionStarted();
        void VideoSessionStopped();
        void VideoSessionCleanup();
        void UpdateGoalTime(Workout currentWorkout, IFitnessConsole console);
        void UpdateVideoCaptionStatus(VideoCaptionStatus status);
    }
}
