/*
 * Holds analytics for music playback during one completed workout: an enum naming the ways the
 * audio settings can be opened, and a nested class of settable properties covering station
 * changes, taps per entry point, volume and start/stop data, enabled and muted durations, and
 * several boolean flags. Nothing here fills in, checks or sends these values; whoever builds the
 * object sets every property.
 */
using System.Collections.Generic;

namespace Wolf.Core.Analytics
{
    public class FeedFmAnalytics
    {
        public FeedFmAnalytics() { }

        public enum AudioSettingsEntryPoint
        {
            Notification,
            AudioSettingsButton,
            PauseOverlayWidget,
            /// <summary>
            /// Lets a workout where the audio settings were never opened still carry an entry point
            /// value.
            /// </summary>
            DidNotOpenAudioSettings
        }

        public class FeedFmCompletedWorkoutAnalytics
        {
            public int NumberOfStationChanges { get; set; }

            public int AverageAmountOfTimeBetweenStationChanges { get; set; }

            public string DefaultStation { get; set; }

            public string LastStationPlayed { get; set; }

            /// <summary>
            /// Defaults to Notification, the first enum member with value 0, when never assigned.
            /// </summary>
            public AudioSettingsEntryPoint PreferredAudioSettingsEntryPoint { get; set; }

            public int NumberOfNotificationTaps { get; set; }

            public int NumberOfAudioSettingsButtonTaps { get; set; }

            public int NumberOfPauseOverlayWidgetTaps { get; set; }

            public double MaxStationLoadingTime { get; set; }

            public string WolfWorkoutInstanceId { get; set; }

            /// <summary>
            /// These dictionaries stay null until assigned; readers should not assume an empty
            /// dictionary.
            /// </summary>
            public Dictionary<string, string> AudioStateAtBeginningOfWorkout { get; set; }

            public Dictionary<string, string> AudioStateAtEndOfWorkout { get; set; }

            public Dictionary<string, object> VolumeChanges { get; set; }

            public Dictionary<string, object> VolumeMixerOpenedData { get; set; }

            public Dictionary<string, object> VolumeMixerClosedData { get; set; }

            public Dictionary<string, object> MusicStarts { get; set; }

            public Dictionary<string, object> MusicStops { get; set; }

            public bool FeedFmEnabledAtEndOfWorkout { get; set; }

            public double FeedFmTimeEnabled { get; set; }

            public double FeedFmTimeEnabledButMuted { get; set; }

            public double FeedFmTimeEnabledButSystemMuted { get; set; }

            public double TotalWorkoutTime { get; set; }

            public bool TSSFeatureEnabled { get; set; }

            public bool TSSProvidedByCeol { get; set; }

            public bool TSSFirstPlaybackForUser { get; set; }

            public bool HasUserChangedStationBefore { get; set; }
        }
    }
}
