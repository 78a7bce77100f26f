/*
 * Contract for a video session lifecycle that tracks the last video position, gathers sync
 * analytics and updates the goal time from the current workout and console.
 */
namespace Wolf.Core.Hollywood
{
    using Shire.Core.FitPro.Console;
    using fenreVio.Api.DataObjects;
    public interface IVideoSyncService
    {
        double LastVideoPositionSeconds { get; }
        VideoSyncAnalyticsDataObject AnalyticsData { get; }
        void VideoSessionStarted();
        void VideoSessionStopped();
        void VideoSessionCleanup();
        void UpdateGoalTime(Workout currentWorkout, FenreVioProConsole console);
        void UpdateVideoCaptionStatus(VideoCaptionStatus status);
    }
}
