/*
 * Declares the workout music coordinator, which works with a FeedFm audio service and stock track
 * info under replaceable volume and mute behaviors. It tracks whether the video is inside a music
 * region. Observables report region threshold crossings, audio service and station initialization,
 * music state, track changes, trainer-select station changes and live workout music state. Its
 * calls load FeedFm stations or a legacy mix for a workout, set up and play the audio service, and
 * react to video position, skips and external toggles.
 */
using Shire.Core.Music.FeedFm;
using System;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using Wolf.Core.Analytics;
using Wolf.Core.ControlModels;
using Wolf.Core.Media;
using Wolf.Core.Models;
using Shire.Core.Services.Playback;
using Wolf.Core.Music.Stock;
using Wolf.Core.Util;

namespace Wolf.Core.Music
{
    public interface IMusicService
    {
        /// <summary>
        /// The four collaborators have setters, so they can be swapped after construction.
        /// </summary>
        IAudioService FeedFm { get; set; }
        IWorkoutMusicInfoService Stock { get; set; }
        IVolumeControlBehavior VolumeControl { get; set; }
        IMusicVolumeMutedBehavior MusicVolumeMutedBehavior { get; set; }

        WorkoutStationModel FeedFmStations { get; }
        Mix LegacyMix { get; }
        bool IsUsingFeedFMService { get; }
        bool UserStartedMusicDuringMusicRegion { get; }
        IObservable<bool> WhenVideoMusicRegionThresholdCrossed { get; }
        IObservable<bool> WhenAudioServiceInitialized { get; }
        IObservable<bool> WhenFeedFmStationsInitialized { get; }
        AudioPlayerType ActivePlayerType { get; }

        bool WorkoutHasFeedFmMix { get; }

        WorkoutMusicRegions WorkoutRegions { get; set; }

        bool WorkoutHasMusic { get; }

        bool MusicShouldBeDisabledInMainWorkout { get; }

        bool WorkoutHasLegacyPopMusic { get; }

        string WorkoutMusicUrl { get; }

        BooleanCycle VolumeScreenAvailable { get; }

        IObservable<MusicState> OnFeedFmMusicStateChange { get; }

        MusicState FeedFmMusicState { get; set; }

        IObservable<AudioTrack> OnAudioTrackChanged { get; }

        bool InsideVideoMusicRegion { get; set; }

        bool HasStartedPlayingMusic { get; }

        bool HasInitializedAudioService { get; set; }

        bool IsUsingFeedFmAudioServiceForMusic { get; }

		bool ShouldListAllSelectableStationsFromSdk { get; }

		IObservable<object> OnFeedFmInstantPlaybackReady { get; }

		bool CurrentStationIsTrainerSelect { get; }

		IObservable<bool> CurrentStationIsTrainerSelectChanged { get; }

		LiveWorkoutMusicState LiveWorkoutMusicState { get; }

		IObservable<LiveWorkoutMusicState> LiveWorkoutMusicStateChanged { get; }

		bool CurrentUserHasPreferredStation { get; }

        void SetInitialTssStartTime(float seconds);

        void ClearFeedFmMix();

        Task FetchLegacyMix(string workoutId);

        Task SetFeedFmStationsForWorkoutIfAvailable(Workout subjectWorkout, WorkoutRunnerContext liveWorkoutContext = null);

        void PlayAudioServicePlayerIfEnabled();

        void SetUpFeedFmAudioServiceIfAvailable(bool shouldStartFeedFmServiceAutomatically);

        void UpdateMusicAvailability();

        /// <summary>
        /// Decides from three flags whether FeedFm should start: entering running from warmup, the
        /// workout starting in a music region, and the video currently being inside one.
        /// </summary>
        bool ShouldWorkoutStartWithFeedFm(bool enteringRunningFromWarmup, bool doesWorkoutStartInMusicRegion, bool isVideoCurrentlyInsideMusicRegion);

        void HandleVideoPositionTimeChanged(bool isNowInMusicRegion);

        void HandleUserSkipRequest(bool isWarmup, bool musicShouldBeDisabledInMainWorkout, float lastTrainerVolume);

        bool WorkoutUsingBlankFeedFmMix();

        void PauseOrPlayMusicBasedOnInsideVideoMusicRegion(bool inMusicRegion);

        bool PlayWorkoutAudioServicePlayerIfEnabled();

        bool ShowFeedFmNotification();

        void DismissFeedFmNotification();

        void FeedFmDisabled();

        void HandleExternalFeedFmToggleAction();
    }

	/// <summary>
	/// Live workout music states. The members after Other are declared on one line and keep
	/// counting from it, so Disabled is 3 and Unknown is 9.
	/// </summary>
	public enum LiveWorkoutMusicState
	{
		TssStartingSoon,
		StationChangerStartingSoon,
        Other,
        Disabled, InWorkout, Normal, PostWorkout, PreWorkout, Preempted, Unknown
	}
}
