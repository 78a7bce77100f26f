/*
 * Declares session start and stop calls, a last position in seconds, a buffering notice, and
 * goal-time updates from a workout and console.
 */
namespace Wolf.Core.Services
{
    using fenreVio.Api.DataObjects;
    using Shire.Core.FitPro.Console;

    public interface IVideoSyncService
    {
        double LastVideoPositionSeconds { get; }

        void VideoSessionStarted();

        void VideoSessionStopped();

        void UpdateGoalTime(Workout currentWorkout, FenreVioProConsole console);

        void NotifyVideoBufferingStarted();
    }
}
