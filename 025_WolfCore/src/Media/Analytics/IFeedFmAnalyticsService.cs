/*
 * Declares FeedFm music analytics for a workout. It is started and reset, then fed station
 * changes, station loading times, audio settings entry points, the in-workout music state, volume
 * changes, mixer opening or dismissal, and music start or stop. Everything is then bundled into a
 * completed-workout record for an activity log id. The enums below say whether a volume change
 * came from hardware or a slider, which screen it came from, and which channel it changed.
 */
using Wolf.Core.Analytics;
using static Wolf.Core.Analytics.FeedFmAnalytics;
using Shire.Core.Music.FeedFm;

namespace Wolf.Core.Media.Analytics
{
    public interface IFeedFmAnalyticsService
    {
        void Start();
        void Reset();
        void HandleStationChanged(string station);
        void CalculateMaxStationLoadingTime(double loadingTime);
        void AddAudioSettingsEntryPoint(AudioSettingsEntryPoint entryPoint);
        void SetInWorkoutMusicState(bool startingWorkout, MusicState musicState, AudioPlayerAction volumeState);
        void HandleVolumeChange(int value, VolumeChangeLocation volumeChangeLocation, VolumeChangeType volumeChangeType, VolumeChangeSource volumeChangeSource);
        void HandleUserOpenedDismissedVolumeMixer(bool opened);
        void HandleUserStartedStoppedMusic(bool started);
        void SetTSSFirstPlaybackForUser(bool isFirstPlayback);
        FeedFmCompletedWorkoutAnalytics BundleFeedFmAnalytics(string activityLogId);
    }

    public enum VolumeChangeLocation
    {
        Hardware,
        Slider
    }

    public enum VolumeChangeSource
    {
        Pause,
        Mixer,
        Dashboard
    }

    public enum VolumeChangeType
    {
        Master,
        Trainer,
        Music,
        Other
    }
}
