/*
 * Collects music-playback analytics for one workout and packages them into a
 * FeedFmCompletedWorkoutAnalytics object. Start creates two muted-volume trackers and sets the
 * enabled state. The Handle, Add, Set and Calculate methods then update counters, timestamp lists
 * and durations as events arrive. BundleFeedFmAnalytics forces the enabled state off, which closes
 * the open enabled and muted spans, and then copies everything into the result. Reset returns the
 * fields to their starting values for the next workout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acr.Collections;
using MvvmCross.Platform;
using Shire.Core.Music.FeedFm;
using Shire.Core.Services;
using Wolf.Core.Analytics;
using static Wolf.Core.Analytics.FeedFmAnalytics;
using Wolf.Core.Media.Services;
using Wolf.Core.Music;

namespace Wolf.Core.Media.Analytics
{
    public class FeedFmAnalyticsService : IFeedFmAnalyticsService
    {
        /// <summary>
        /// Backing field for IsEnabled. Reset writes it directly and so skips the setter's time
        /// accounting and tracker notices.
        /// </summary>
        private bool isEnabled;

        public bool IsEnabled
        {
            get { return isEnabled; }
            // Returns early when the value does not change, so a disable is only processed after
            // an enable. Enabled time is settled using the new value before the field changes.
            // Then both trackers, if Start has created them, open or close their muted spans.
            private set
            {
                if (isEnabled == value) return;
                CalculateTotalTimeEnabled(value);
                isEnabled = value;
                musicMutedVolumeTracker?.FeedFmEnableChanged(isEnabled);
                systemMutedVolumeTracker?.FeedFmEnableChanged(isEnabled);
            }
        }

        private FeedFmCompletedWorkoutAnalytics completedWorkoutAnalytics = new FeedFmCompletedWorkoutAnalytics();

        /// <summary>
        /// SetInWorkoutMusicState replaces these dictionaries rather than filling them, and Reset
        /// clears whichever instance is current.
        /// </summary>
        private Dictionary<string, string> AudioStateAtBeginningOfWorkout = new Dictionary<string, string>();
        private Dictionary<string, string> AudioStateAtEndOfWorkout = new Dictionary<string, string>();

        private string LastStationPlayed { get; set; }
        private string defaultStation;
        private int numberOfStationChanges;

        private List<TimeSpan> durationsBetweenStationChanges = new List<TimeSpan>();

        /// <summary>
        /// Takes the mean of the gaps in seconds and truncates it to whole seconds: gaps of 30 s
        /// and 45 s give 37.5, reported as 37. The result is zero when no gap has been recorded.
        /// </summary>
        private int AverageAmountOfTimeBetweenStationChanges
        {
            get
            {
                if (durationsBetweenStationChanges.IsEmpty())
                {
                    return 0;
                }

                return (int)durationsBetweenStationChanges.Average(x => x.TotalSeconds);
            }
        }

        /// <summary>
        /// Holds one string dictionary for each HandleVolumeChange call.
        /// </summary>
        private readonly List<object> volumeChangeData = new List<object>();
        private int numberOfVolumeChanges;

        private int numberOfVolumeMixerOpens;
        private int numberOfVolumeMixerClosed;

        private readonly List<string> volumeMixerOpenedTS = new List<string>();
        private readonly List<string> volumeMixerClosedTS = new List<string>();

        private int numberOfMusicStarts;
        private int numberOfMusicStops;

        private readonly List<string> musicStartsData = new List<string>();
        private readonly List<string> musicStopsData = new List<string>();

        private double maxStationLoadingTime;

        /// <summary>
        /// Boxed DateTime of the current station's start. It stays null until the first station
        /// change after construction or Reset.
        /// </summary>
        private object firstStationPlayTime;
        /// <summary>
        /// Set on each enable and left unchanged on disable. The setter's no-change guard stops a
        /// second disable from counting the same span twice.
        /// </summary>
        private DateTime? lastTimeEnabled;

        private double totalSecondsEnabled;

        /// <summary>
        /// This list is static, so entry points from every instance land in one list and the counts
        /// below are shared. Reset on any instance clears it.
        /// </summary>
        private static List<AudioSettingsEntryPoint> audioSettingsEntryPoints = new List<AudioSettingsEntryPoint>();

        private AudioSettingsEntryPoint MostCommonAudioSettingsEntryPoint => MostCommonEntryPointInList(audioSettingsEntryPoints);
        private static int NumberOfNotificationTaps => audioSettingsEntryPoints.Count(x => x == AudioSettingsEntryPoint.Notification);
        private static int NumberOfAudioSettingsButtonTaps => audioSettingsEntryPoints.Count(x => x == AudioSettingsEntryPoint.AudioSettingsButton);
        private static int NumberOfPauseOverlayWidgetTaps => audioSettingsEntryPoints.Count(x => x == AudioSettingsEntryPoint.PauseOverlayWidget);

        private FeedFmMutedVolumeTracker musicMutedVolumeTracker;
        private FeedFmMutedVolumeTracker systemMutedVolumeTracker;

        private DateTime workOutStartDateTime;

        private bool tssFirstPlaybackForUser;

        private readonly IMediaSettings media;
        private readonly IFeedFmAvailabilityService feedFmAvailabilityService;
        private readonly ICurrentConsoleService currentConsoleService;

        public FeedFmAnalyticsService(IMediaSettings media, IFeedFmAvailabilityService feedFmAvailabilityService, ICurrentConsoleService currentConsoleService)
        {
            this.media = media;
            this.feedFmAvailabilityService = feedFmAvailabilityService;
            this.currentConsoleService = currentConsoleService;
        }

        /// <summary>
        /// Setting IsEnabled to false first closes any open enabled span and lets the trackers
        /// record muted time, so totalSecondsEnabled and TotalMutedSeconds include time up to now.
        /// The nested dictionaries hold this service's own lists, not copies, so later handler or
        /// Reset calls change their contents.
        /// </summary>
        public FeedFmCompletedWorkoutAnalytics BundleFeedFmAnalytics(string activityLogId)
        {
            IsEnabled = false;

            var workoutTime = (DateTime.Now - workOutStartDateTime).TotalSeconds;

            var volumeChanges = new Dictionary<string, object>
            {
                                { "numberOfVolumeChanges", numberOfVolumeChanges },
                                { "volumeChanges", volumeChangeData }
            };
            var volumeMixerOpenedData = new Dictionary<string, object>
            {
                                { "numberOfVolumeMixerOpens", numberOfVolumeMixerOpens },
                                { "volumeMixerOpenedTS", volumeMixerOpenedTS }
            };
            var volumeMixerClosedData = new Dictionary<string, object>
            {
                                { "numberOfVolumeMixerClosed", numberOfVolumeMixerClosed },
                                { "volumeMixerClosedTS", volumeMixerClosedTS }
            };
            var musicStarts = new Dictionary<string, object>
            {
                                { "numberOfMusicStarts", numberOfMusicStarts.ToString() },
                                { "timestamps", musicStartsData }
            };
            var musicStops = new Dictionary<string, object>
            {
                                { "numberOfMusicStops", numberOfMusicStops.ToString() },
                                { "timestamps", musicStopsData }
            };

            // Leaves audioState null when no IMusicService is registered. In that case the
            // end-of-workout enabled flag and the changed-station flag are both false.
            Mvx.TryResolve(out IMusicService audioState);

            var workoutAnalytics = new FeedFmCompletedWorkoutAnalytics
            {
                AverageAmountOfTimeBetweenStationChanges = AverageAmountOfTimeBetweenStationChanges,
                NumberOfStationChanges = numberOfStationChanges,
                DefaultStation = defaultStation
            };
            // When only one station was ever played, the default station is also reported as the
            // last one.
            workoutAnalytics.LastStationPlayed = LastStationPlayed != null ? LastStationPlayed : defaultStation;
            workoutAnalytics.NumberOfNotificationTaps = NumberOfNotificationTaps;
            workoutAnalytics.NumberOfAudioSettingsButtonTaps = NumberOfAudioSettingsButtonTaps;
            workoutAnalytics.NumberOfPauseOverlayWidgetTaps = NumberOfPauseOverlayWidgetTaps;
            workoutAnalytics.PreferredAudioSettingsEntryPoint = MostCommonAudioSettingsEntryPoint;
            workoutAnalytics.MaxStationLoadingTime = maxStationLoadingTime;
            workoutAnalytics.WolfWorkoutInstanceId = activityLogId != null ? activityLogId : "Activity Log Id was unavailable";
            workoutAnalytics.AudioStateAtBeginningOfWorkout = AudioStateAtBeginningOfWorkout;
            workoutAnalytics.AudioStateAtEndOfWorkout = AudioStateAtEndOfWorkout;
            workoutAnalytics.VolumeChanges = volumeChanges;
            workoutAnalytics.VolumeMixerOpenedData = volumeMixerOpenedData;
            workoutAnalytics.VolumeMixerClosedData = volumeMixerClosedData;
            workoutAnalytics.MusicStarts = musicStarts;
            workoutAnalytics.MusicStops = musicStops;
            // True only when the music service exists and has initialized audio, and media exists
            // and reports that playback is not disabled.
            workoutAnalytics.FeedFmEnabledAtEndOfWorkout = (audioState?.HasInitializedAudioService == true && media?.HasDisabledFeedFmPlayback == false);
            workoutAnalytics.FeedFmTimeEnabled = totalSecondsEnabled;
            workoutAnalytics.FeedFmTimeEnabledButMuted = musicMutedVolumeTracker?.TotalMutedSeconds ?? 0;
            workoutAnalytics.FeedFmTimeEnabledButSystemMuted = systemMutedVolumeTracker?.TotalMutedSeconds ?? 0;
            workoutAnalytics.TotalWorkoutTime = workoutTime;
            workoutAnalytics.TSSFeatureEnabled = feedFmAvailabilityService?.IsFeedFmTrainerSelectFeatureEnabledForDevice() ?? false ;
            workoutAnalytics.TSSProvidedByCeol = audioState?.FeedFmStations?.TrainerSelectStationSet ?? false;
            workoutAnalytics.TSSFirstPlaybackForUser = tssFirstPlaybackForUser;
            workoutAnalytics.HasUserChangedStationBefore = audioState != null && audioState.CurrentUserHasPreferredStation;

            return workoutAnalytics;
        }

        /// <summary>
        /// The first call after construction or Reset names the default station and only stores a
        /// start time. Each later call records the gap since the previous call and counts one
        /// change. For example, calls at 0 s, 40 s and 100 s give gaps of 40 s and 60 s, two
        /// changes and an average of 50.
        /// </summary>
        public void HandleStationChanged(string station)
        {
            if (defaultStation == null)
                defaultStation = station;
            else
                LastStationPlayed = station;

            if (durationsBetweenStationChanges.IsEmpty() && firstStationPlayTime == null)
            {
                firstStationPlayTime = (DateTime.Now);
                return;
            }

            // Uses the full date and time, so a change spanning midnight still yields a positive duration.
            var stationPlayTime = DateTime.Now - (DateTime)firstStationPlayTime;
            firstStationPlayTime = DateTime.Now;

            ++numberOfStationChanges;
            durationsBetweenStationChanges.Add(stationPlayTime);
        }

        public void AddAudioSettingsEntryPoint(AudioSettingsEntryPoint entryPoint)
        {
            audioSettingsEntryPoints.Add(entryPoint);

        }

        /// <summary>
        /// Groups keep first-seen order and the sort is stable, so a tie goes to the entry point
        /// seen first: Notification, Button, Button, Notification gives Notification. An empty list
        /// yields DidNotOpenAudioSettings.
        /// </summary>
        private AudioSettingsEntryPoint MostCommonEntryPointInList(List<AudioSettingsEntryPoint> list)
        {
            return list.IsEmpty() ? AudioSettingsEntryPoint.DidNotOpenAudioSettings : list.GroupBy(i => i).OrderByDescending(grp => grp.Count()).Select(grp => grp.Key).First();
        }

        /// <summary>
        /// Keeps a running maximum that starts from zero, so negative loading times never register.
        /// </summary>
        public void CalculateMaxStationLoadingTime(double loadingTime)
        {
            if (loadingTime > maxStationLoadingTime)
                maxStationLoadingTime = loadingTime;
        }

        /// <summary>
        /// Timestamps are in UTC, formatted with the current culture's default DateTime string.
        /// </summary>
        public void SetInWorkoutMusicState(bool startingWorkout, MusicState musicState, AudioPlayerAction volumeState)
        {
            if(startingWorkout == true) {
                AudioStateAtBeginningOfWorkout = new Dictionary<string, string>
                {
                                            { "audioPlayerState", musicState.ToString() },
                                            { "volumeState", volumeState.ToString() },
                                            { "event_ts", DateTime.UtcNow.ToString() }
                };
            } else {
                AudioStateAtEndOfWorkout = new Dictionary<string, string>
                {
                                            { "audioPlayerState", musicState.ToString() },
                                            { "volumeState", volumeState.ToString() },
                                            { "event_ts", DateTime.UtcNow.ToString() }
                };
            }

        }

        /// <summary>
        /// Volume changes of type Other feed the system tracker and changes of type Music feed the
        /// music tracker; any other type is only logged. Every call, whatever its type, is counted
        /// and stored with a UTC timestamp.
        /// </summary>
        public void HandleVolumeChange(int value, VolumeChangeLocation volumeChangeLocation, VolumeChangeType volumeChangeType, VolumeChangeSource volumeChangeSource)
        {
            switch (volumeChangeType)
            {
                case VolumeChangeType.Other:
                    systemMutedVolumeTracker?.VolumeChanged(value, IsEnabled);
                    break;

                case VolumeChangeType.Music:
                    musicMutedVolumeTracker?.VolumeChanged(value, isEnabled);
                    break;

                default:
                    break;
            }

            var dataBundle = new Dictionary<string, string>
            {
                                    { "event_ts", DateTime.UtcNow.ToString() },
                                    { "newValue", value.ToString() },
                                    { "volumeChangeLocation", volumeChangeLocation.ToString() },
                                    { "volumeChangeType", volumeChangeType.ToString() },
                                    { "volumeChangeSource", volumeChangeSource.ToString() },
            };

            ++numberOfVolumeChanges;
            volumeChangeData.Add(dataBundle);
        }

        /// <summary>
        /// The setter calls this with the new value before the field changes. For example, enabling
        /// at 10:00:00 and disabling at 10:05:30 adds 330 seconds.
        /// </summary>
        private void CalculateTotalTimeEnabled(bool isEnabled)
        {
            if (!isEnabled)
            {
                if (lastTimeEnabled != null)
                {
                    TimeSpan dif = DateTime.Now.Subtract((DateTime)lastTimeEnabled);
                    double totalSecondsDif = TimeSpan.FromTicks(dif.Ticks).TotalSeconds;
                    totalSecondsEnabled += totalSecondsDif;
                }
            }
            else
            {
                lastTimeEnabled = DateTime.Now;
            }
        }
        /// <summary>
        /// Each open or close increments its own counter and appends a UTC timestamp string.
        /// </summary>
        public void HandleUserOpenedDismissedVolumeMixer(bool opened)
        {
            if (opened)
            {
                ++numberOfVolumeMixerOpens;
                volumeMixerOpenedTS.Add(DateTime.UtcNow.ToString());
            }
            else
            {
                ++numberOfVolumeMixerClosed;
                volumeMixerClosedTS.Add(DateTime.UtcNow.ToString());
            }
        }

        /// <summary>
        /// Starting or stopping music also sets IsEnabled, so enabled time and muted spans follow
        /// these calls.
        /// </summary>
        public void HandleUserStartedStoppedMusic(bool started)
        {
            if (started)
            {
                ++numberOfMusicStarts;
                musicStartsData.Add(DateTime.UtcNow.ToString());
            }
            else
            {
                ++numberOfMusicStops;
                musicStopsData.Add(DateTime.UtcNow.ToString());
            }

            IsEnabled = started;
        }

        /// <summary>
        /// Both trackers must exist before IsEnabled is set, because the setter notifies them.
        /// Volumes are scaled by 100 and the music volume is truncated to an integer, so 0.5
        /// becomes 50.
        /// </summary>
        public void Start()
        {
            systemMutedVolumeTracker = new FeedFmMutedVolumeTracker((currentConsoleService.Console?.LatestBasicInfo?.Volume ?? 0) * 100);
            musicMutedVolumeTracker = new FeedFmMutedVolumeTracker((int)(media.MusicVolume * 100));
            workOutStartDateTime = DateTime.Now;
            IsEnabled = !media.HasDisabledFeedFmPlayback;
        }
        public void SetTSSFirstPlaybackForUser(bool isFirstPlayback)
        {
            this.tssFirstPlaybackForUser = isFirstPlayback;
        }

        /// <summary>
        /// Returns all per-workout fields to their start values without going through IsEnabled, so
        /// no enabled time is added and no tracker is notified. The trackers are dropped, and only
        /// Start recreates them, so muted time is not tracked until Start runs again.
        /// </summary>
        public void Reset()
        {
            defaultStation = null;
            LastStationPlayed = null;
            firstStationPlayTime = null;
            firstStationPlayTime = null;
            lastTimeEnabled = null;
            isEnabled = false;
            tssFirstPlaybackForUser = false;

            workOutStartDateTime = DateTime.MinValue;
            systemMutedVolumeTracker = null;
            musicMutedVolumeTracker = null;
            numberOfStationChanges = 0;
            numberOfVolumeChanges = 0;
            maxStationLoadingTime = 0;
            numberOfVolumeMixerOpens = 0;
            numberOfVolumeMixerClosed = 0;
            numberOfMusicStarts = 0;
            numberOfMusicStops = 0;
            maxStationLoadingTime = 0;
            totalSecondsEnabled = 0;
            volumeChangeData.Clear();
            AudioStateAtBeginningOfWorkout.Clear();
            AudioStateAtEndOfWorkout.Clear();
            volumeMixerOpenedTS.Clear();
            volumeMixerClosedTS.Clear();
            musicStartsData.Clear();
            musicStopsData.Clear();
            durationsBetweenStationChanges.Clear();
            audioSettingsEntryPoints.Clear();
            completedWorkoutAnalytics = new FeedFmCompletedWorkoutAnalytics();

        }


    }
}
