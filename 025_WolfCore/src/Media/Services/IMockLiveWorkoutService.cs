/*
 * Declares a mocked live workout. Its settings take a starting and an ending time and expose a
 * schedule id and a stream URL. It can begin captions on a caption monitoring service, pause them,
 * or be cleared.
 */
using Wolf.Core.Hollywood.Services.VideoCaptionMonitoring;

namespace Wolf.Core.Media.Services
{
    public interface IMockLiveWorkoutService
    {
        string MockedLiveWorkoutScheduleId { get; }
        string MockedLiveWorkoutStreamUrl { get; }
        bool IsMockedLiveWorkoutSet { get; }
        bool IsMockedLiveWorkoutRunning { get; }

        void SetMockedLiveWorkoutSettings(int startingTime, int endingTime);

        void BeginMockedLiveWorkoutCaptions(IVideoCaptionMonitoringService vcms);

        void PauseMockedLiveWorkoutCaptions();

        void ClearMockedLiveWorkoutSettings();
    }
}
