/*
 * Picks and drives the music for a workout. It loads a station model from the Ceol gateway, with a
 * local fallback, or a legacy stream mix, then sets up the IAudioService held in FeedFm and
 * chooses which station to try first from a priority list. Setup has a fixed order.
 * SetFeedFmStationsForWorkoutIfAvailable or FetchLegacyMix must fill FeedFmStations or LegacyMix
 * first, because SetUpFeedFmAudioServiceIfAvailable returns early without a FeedFm mix. That
 * method subscribes to the player and calls SetUpFeedFmMixes, StartFeedFmPlayerSetup starts player
 * init on a background task, and HandleFeedFmPlayerReady plays the chosen station. From then on,
 * video region changes, console state, user toggles and player callbacks routed through
 * IMusicStateService decide play or pause and the PauseMusicType, mirrored into observables such
 * as FeedFmMusicState, AudioTrack and LiveWorkoutMusicStateChanged; ClearFeedFmMix disposes the
 * per-mix subscriptions and resets flags so setup can run again.
 */
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using static fenreVio.Api.DataObjects.LiveWorkouts;
using fenreVio.Api.Gateway;
using fenreVio.Collections;
using fenreVio.CrashReporter;
using fenreVio.Logger;
using MvvmCross.Platform;
using MvvmCross.FieldBinding;
using MvvmCross.Plugins.Messenger;
using Newtonsoft.Json;
using Polly;
using Shire.Core.Extensions;
using Shire.Core.Hollywood;
using Shire.Core.Music.FeedFm;
using Shire.Core.Services;
using Shire.Core.Services.InAppNotifications;
using Shire.Core.Services.Playback;
using Pelrenia.Core;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using Wolf.Core.Analytics;
using Wolf.Core.Media;
using Wolf.Core.Media.Analytics;
using Wolf.Core.Media.Services;
using Wolf.Core.Models;
using Wolf.Core.Music.FeedFm;
using Wolf.Core.Music.ViewModels;
using Wolf.Core.Services;
using Wolf.Core.Services.WorkoutContainer;
using Wolf.Core.Util;

namespace Wolf.Core.Music
{
    public class MusicService : IMusicService
    {
        private const string LogTag = "MusicService";
        /// <summary>
        /// Upper bound for both Ceol retry loops: each tries at most 3 times, with no delay between
        /// tries, then gives up and returns null.
        /// </summary>
        protected const int MaximumCeolRequestAttempts = 3;

        /// <summary>
        /// Background player-init task started by StartFeedFmPlayerSetup; it is replaced on each
        /// setup.
        /// </summary>
        protected Task FeedFmPlayerInitTask { get; private set; }
        /// <summary>
        /// Task started in HandleFeedFmPlayerReady that stores the player's client id on the user;
        /// it is replaced each time the player reports ready.
        /// </summary>
        protected Task FeedFmUpdateClientIdTask { get; private set; }

        /// <summary>
        /// True only when FeedFm holds the concrete FeedFmService and the workout has music of any
        /// kind; the toggle, pause/resume and track-history paths skip their work when it is false.
        /// </summary>
        public bool IsUsingFeedFmAudioServiceForMusic => FeedFm is FeedFmService && WorkoutHasMusic;

        /// <summary>
        /// The SDK provides a list of stations for us to pull as many default stations as needed from and display in the Station Changer grid. However before 6.5, the SDK only provides
        /// around 17 stations and Wolf lists them all dynamically, this flag is so we know not to display them all and instead pull in as many mixes from Ceol to display because Ceol 
        /// is the Source of Truth for stations on 6.5 and higher.
        /// </summary>
        public bool ShouldListAllSelectableStationsFromSdk { get; protected set; }

        /// <summary>
        /// Per-setup subscriptions, each disposed before it is replaced.
        /// CleanUpAudioServiceSubscribers releases all of these except
        /// feedFmUnhandledErrorOccuredSub, which only the FeedFm setter replaces.
        /// </summary>
        private System.IDisposable feedFmPlayerReadySub;
        private System.IDisposable feedFmPlayerStationChangedSub;
        private System.IDisposable feedFmStationChangeAutoPlay;
        private System.IDisposable feedFmUnhandledErrorOccuredSub;
        private System.IDisposable feedFmPlaybackQueuedSub;
        private IAudioService feedFm;
        public IAudioService FeedFm 
        {
            get => feedFm;
            set
            {
                feedFm = value;
                // Recomputed here because the trainer-select flag reads the player's active
                // station as well as FeedFmStations.
                UpdateCurrentStationIsTrainerSelect();

                // Disposing first means errors from a replaced service are no longer handled; with
                // a null value, or a service without the observable, the field ends up null.
                feedFmUnhandledErrorOccuredSub?.Dispose();
                feedFmUnhandledErrorOccuredSub = value?.WhenUnhandledErrorOccurred?.SubscribeWithErrorLogging(HandleAudioServiceUnhandledError);
            }
        }

        private AudioTrack _audioTrack;
        /// <summary>
        /// Last notification posted by ShowFeedFmNotification, kept so the same track is not posted
        /// again while it is still shown; ClearFeedFmMix sets it to null.
        /// </summary>
        private FeedFmNotificationData previousFeedFmNotification;
        private bool _insideVideoMusicRegion;

        /// <summary>
        /// ClearFeedFmMix disposes this and sets it to null; otherwise it is only assigned from
        /// outside.
        /// </summary>
        public Wolf.Core.Music.Stock.IWorkoutMusicInfoService Stock { get; set; }

        public IVolumeControlBehavior VolumeControl { get; set; }

        public IMusicVolumeMutedBehavior MusicVolumeMutedBehavior { get; set; }

        public IMusicStateService MusicStateService { get; }

        #region Publically Observable Facts

        /// <summary>
        /// Emits true once per completed setup, right after HasInitializedAudioService is set and
        /// before the player subscriptions are made.
        /// </summary>
        private Subject<bool> _whenAudioServiceInitialized = new Subject<bool>();
        public System.IObservable<bool> WhenAudioServiceInitialized => _whenAudioServiceInitialized;


        /// <summary>
        /// Emits true from HandleFeedFmPlayerReady, and only when a trainer select station is set;
        /// workouts without one get no value here.
        /// </summary>
        private Subject<bool> _whenFeedFmStationsInitialized = new Subject<bool>();
        public System.IObservable<bool> WhenFeedFmStationsInitialized => _whenFeedFmStationsInitialized;

        /// <summary>
        /// Forwards the player's instant-playback-ready signal with this service as the payload;
        /// nothing is sent when no player is set.
        /// </summary>
        private readonly Subject<object> _onFeedFmInstantPlaybackReady = new Subject<object>();
        public System.IObservable<object> OnFeedFmInstantPlaybackReady => _onFeedFmInstantPlaybackReady;

        private readonly Subject<MusicState> _onFeedFmMusicStateChange = new Subject<MusicState>();
        public System.IObservable<MusicState> OnFeedFmMusicStateChange => _onFeedFmMusicStateChange;
        
        /// <summary>
        /// Starts as Disconnected and is moved by the IMusicStateService callbacks below; assigning
        /// the current value again raises nothing, so subscribers see changes only.
        /// </summary>
        private MusicState _feedFmMusicState = MusicState.Disconnected;
        public MusicState FeedFmMusicState
        {
            get => _feedFmMusicState;
            set
            {
                if (_feedFmMusicState != value)
                {
                    _feedFmMusicState = value;
                    _onFeedFmMusicStateChange.OnNext(_feedFmMusicState);
                }
            }
        }

        private System.Reactive.Subjects.Subject<AudioTrack> _onAudioTrackChanged = new System.Reactive.Subjects.Subject<AudioTrack>();
        public System.IObservable<AudioTrack> OnAudioTrackChanged => _onAudioTrackChanged;

        public AudioTrack AudioTrack
        {
            get => _audioTrack;
            set
            {
                // Raises OnAudioTrackChanged only when the value differs; going from a track to
                // null also raises, with null.
                if (_audioTrack != value)
                {
                    _audioTrack = value;
                    _onAudioTrackChanged.OnNext(_audioTrack);
                }
            }
        }

        private System.Reactive.Subjects.Subject<bool> _onInsideVideoMusicRegionChanged = new System.Reactive.Subjects.Subject<bool>();
        public System.IObservable<bool> OnInsideVideoMusicRegion => _onInsideVideoMusicRegionChanged;

        public bool InsideVideoMusicRegion
        {
            get => _insideVideoMusicRegion;
            set 
            {
                // Only a real change raises the event, so OnInsideVideoMusicRegion fires on region
                // entry and exit, not on every position update.
                if (_insideVideoMusicRegion != value)
                {
                    _insideVideoMusicRegion = value;
                    _onInsideVideoMusicRegionChanged.OnNext(_insideVideoMusicRegion);
                }
            }
        }

        private bool IsFeedFmEnabledInSettings => !mediaSettings.HasDisabledFeedFmPlayback;

        /// <summary>
        /// Needs a station model with at least one specialty or available station and a player. A
        /// null list makes its Count comparison false, so two null lists make this false.
        /// </summary>
        public bool IsUsingFeedFMService => FeedFmStations != null && (FeedFmStations.SpecialtyStations?.Count > 0 || FeedFmStations.AvailableStations?.Count > 0) && FeedFm != null;

        /// <summary>
        /// Stock is reported whenever the condition above fails, including while both FeedFm
        /// station lists are empty.
        /// </summary>
        public AudioPlayerType ActivePlayerType => IsUsingFeedFMService ? AudioPlayerType.FeedFm : AudioPlayerType.Stock;

        #endregion Publically Observable Facts

        #region Observable State Properties

        /// <summary>
        /// Set when the user resumes music inside a video music region. While set, entering a
        /// region does not send a pause signal; leaving a region or a new SetUpFeedFmMixes clears
        /// it.
        /// </summary>
        public bool UserStartedMusicDuringMusicRegion { get; set; }

        /// <summary>
        /// Raised by HandleVideoPositionTimeChanged at each region boundary: true means music
        /// should give way to the video, false means it may resume.
        /// </summary>
        private System.Reactive.Subjects.Subject<bool> _whenVideoMusicRegionThresholdCrossed = new System.Reactive.Subjects.Subject<bool>();
        public System.IObservable<bool> WhenVideoMusicRegionThresholdCrossed => _whenVideoMusicRegionThresholdCrossed;

        /// <summary>
        /// Volume in whole percent for analytics, truncated by the cast: 0.757 becomes 75.
        /// </summary>
        private int LastMusicVolumeAsInt => (int)(mediaSettings.MusicVolume * 100);

        /// <summary>
        /// Starts false and is only pushed when the computed value differs, so a subscriber gets
        /// the current value on subscribe and then changes only.
        /// </summary>
        private readonly BehaviorSubject<bool> currentStationIsTrainerSelectChanged = new BehaviorSubject<bool>(false);
        #endregion

        /// <summary>
        /// Falls back to the enum default when there is no active console or no basic info.
        /// </summary>
        private ConsoleState CurrentConsoleState => currentConsoleService?.ActiveConsole?.LatestBasicInfo?.CurrentState ?? default;

        #region Essential Computed Properties
        /// <summary>
        /// True if any source has music: a FeedFm specialty mix, a legacy stream URL, or the
        /// workout's own metadata.
        /// </summary>
        public bool WorkoutHasMusic =>
                    WorkoutHasFeedFmMix
                    || WorkoutHasLegacyPopMusic
                    || WorkoutContainer?.Workout?.HasMusic() is true;

        // For Migrated Workouts, they may have a FeedFm mix even though they don't actually have any music
        public bool MusicShouldBeDisabledInMainWorkout => WorkoutRegions.IsEntirelyWithinMusicRegion ||
                                                           (WorkoutHasFeedFmMix &&
                                                            (FeedFmStations?.PrimarySpecialtyStation()?.MusicDuringWorkoutDisabled ?? false));

        #endregion

        public string WorkoutTrainerId { get; private set; }

        /// <summary>
        /// Set in SetFeedFmStationsForWorkoutIfAvailable when the run context has schedule info and
        /// a non-default context; passed to the player during setup and reset by ClearFeedFmMix.
        /// </summary>
        protected bool IsWorkoutContextScheduled { get; private set; }

        /// <summary>
        /// Stops SetUpFeedFmAudioServiceIfAvailable from running twice and gates the region
        /// handlers; ClearFeedFmMix sets it back to false.
        /// </summary>
        public bool HasInitializedAudioService { get; set; }

        /// <summary>
        /// Latches true on the first Playing callback received while the video is not paused;
        /// ClearFeedFmMix does not reset it.
        /// </summary>
        public bool HasStartedPlayingMusic { get; private set; }

        /// <summary>
        /// This contains the station & music data retrieved from the workout details call via the IWorkoutSettings as WorkoutContainer.Workout.FeedFMMix
        /// </summary>
        public WorkoutStationModel FeedFmStations 
        {
            get => feedFmStations;
            protected set
            {
                feedFmStations = value;
                // The trainer-select flag reads TrainerSelectStationSet from this model, so it is
                // refreshed on every assignment, including null.
                UpdateCurrentStationIsTrainerSelect();
            }
        }
        private WorkoutStationModel feedFmStations;

        /// <summary>
        /// This is where we will store Music Service data, there are two cases in which, this is set, while using FeedFM we won't have a stream URL.
        /// </summary>
        public Mix LegacyMix { get; protected set; }

        /// <summary>
        /// Assigned from outside; ClearFeedFmMix resets it to the default value of
        /// WorkoutMusicRegions.
        /// </summary>
        public WorkoutMusicRegions WorkoutRegions { get; set; }

        /// <summary>
        /// The primary specialty station must be a FeedFm mix with a non-blank StationId; any
        /// missing link makes this false.
        /// </summary>
        public bool WorkoutHasFeedFmMix => FeedFmStations?.PrimarySpecialtyStation()?.IsFeedFm is true 
                                            && !string.IsNullOrWhiteSpace(FeedFmStations?.PrimarySpecialtyStation()?.StationId);

        /// <summary>
        /// A legacy stream counts only when there is no FeedFm mix, so a FeedFm mix takes
        /// precedence.
        /// </summary>
        public bool WorkoutHasLegacyPopMusic => !string.IsNullOrWhiteSpace(this.LegacyMix?.StreamUrl) && !WorkoutHasFeedFmMix;
        public BooleanCycle VolumeScreenAvailable => _volumeScreenAvailable;
        public readonly BooleanCycle _volumeScreenAvailable = new BooleanCycle(false);

        public bool CurrentStationIsTrainerSelect => currentStationIsTrainerSelectChanged.Value;

        private readonly IWolfAnalytics analytics;

        public IObservable<bool> CurrentStationIsTrainerSelectChanged => currentStationIsTrainerSelectChanged;

        /// <summary>
        /// Starts at Other. Setup, console Loading and ForceTSSPlayThenPause put it back to Other,
        /// while CreatePriorityListOfStations moves it to a starting-soon state during a cooldown.
        /// </summary>
        protected readonly BehaviorSubject<Wolf.Core.Music.LiveWorkoutMusicState> liveWorkoutMusicStateChanged = new BehaviorSubject<LiveWorkoutMusicState>(Wolf.Core.Music.LiveWorkoutMusicState.Other);
        public LiveWorkoutMusicState LiveWorkoutMusicState => liveWorkoutMusicStateChanged.Value;

        public IObservable<Wolf.Core.Music.LiveWorkoutMusicState> LiveWorkoutMusicStateChanged => liveWorkoutMusicStateChanged;

        public string WorkoutMusicUrl
        {
            get
            {
                var workout = workoutSettings?.WorkoutContainer?.Workout;
                // The legacy stream URL takes precedence over the workout's own audio URL; null is
                // returned when neither exists.
                if (!string.IsNullOrWhiteSpace(LegacyMix?.StreamUrl))
                {
                    return LegacyMix.StreamUrl;
                }
                if (workout is not null && workout.HasMusic())
                {
                    return workout.GetWorkoutMetadataAudioUrl();
                }
                return null;
            }
        }

        private IWorkoutContainer WorkoutContainer => workoutSettings?.WorkoutContainer;

        public bool CurrentUserHasPreferredStation
        {
            get
            {
                // Needs a signed-in user whose entry in UserPreferredStations holds at least one
                // station; any missing link gives false.
                if (fenrevioApi?.CurrentlyAuthenticatedUserId != null)
                {
                    return persistentMusicSettings?.UserPreferredStations?.ContainsKey(fenrevioApi.CurrentlyAuthenticatedUserId) is true
                        && persistentMusicSettings.UserPreferredStations[fenrevioApi.CurrentlyAuthenticatedUserId].CountSafe() > 0;
                }
                return false;
            }
        }

        private readonly fenreVio.Api.IFenrevioApiService fenrevioApi;
        private readonly IPersistentMusicSettings persistentMusicSettings;
        private readonly IFeatureFlagManager featureFlagManager;
        private readonly IInAppNotificationService inAppNotificationService;
        private readonly MvvmCross.Plugins.Messenger.IMvxMessenger mvxMessenger;
        private readonly ICrashReporter crashReporter;
        private readonly IFeedFmAnalyticsService feedFmAnalyticsService;
        private readonly ICurrentConsoleService currentConsoleService;
        private readonly Wolf.Core.Services.IWorkoutSettings workoutSettings;
        private readonly Wolf.Core.Media.Services.IMediaSettings mediaSettings;
        private readonly IFeedFmNativeStationService feedFmNativeStationService;
        private readonly IVideoService videoService;

        /// <summary>
        /// Console states in which a workout without a FeedFm mix may still offer the volume
        /// screen; only UpdateMusicAvailability reads this.
        /// </summary>
        private static readonly ConsoleState[] validStatesForVolumeScreen = new ConsoleState[]
        {
            ConsoleState.Running, ConsoleState.Loading, ConsoleState.Disconnected, ConsoleState.Cooldown,
            ConsoleState.Warmup, ConsoleState.Connecting, ConsoleState.VideoPaused, ConsoleState.Finished
        };

        /// <summary>
        /// Stores the dependencies, listens for the in-workout music toggle message, and hands the
        /// player state callbacks to IMusicStateService. The services with default values may be
        /// passed as null.
        /// </summary>
        public MusicService(
            IFenrevioApiService fenrevioApi,
            IWolfAnalytics analytics,
            IFeedFmAnalyticsService feedFmAnalyticsService,
            IInAppNotificationService inAppNotificationService,
            IPersistentMusicSettings persistentMusicSettings,
            ICurrentConsoleService currentConsoleService,
            IWorkoutSettings workoutSettings,
            IFeatureFlagManager featureFlagManager,
            IMediaSettings mediaSettings,
            IMusicStateService musicStateService,
            IVolumeControlBehavior volumeControl = null,
            IMvxMessenger mvxMessenger = null,
            ICrashReporter crashReporter = null,
            IFeedFmNativeStationService feedFmNativeStationService = null,
            IVideoService videoService = null)
        {
            this.fenrevioApi = fenrevioApi;
            this.analytics = analytics;
            this.feedFmAnalyticsService = feedFmAnalyticsService;
            this.inAppNotificationService = inAppNotificationService;
            this.persistentMusicSettings = persistentMusicSettings;
            this.currentConsoleService = currentConsoleService;
            this.workoutSettings = workoutSettings;
            this.featureFlagManager = featureFlagManager;
            this.mediaSettings = mediaSettings;
            this.VolumeControl = volumeControl;
            this.mvxMessenger = mvxMessenger;
            this.crashReporter = crashReporter;
            this.feedFmNativeStationService = feedFmNativeStationService;
            this.videoService = videoService;

            // The MvvmCross messenger holds subscribers weakly by default, so the token is kept in
            // a field to keep the toggle handler alive; with no messenger the field stays null.
            messageTokenFeedFmToggled?.Dispose();
            messageTokenFeedFmToggled = mvxMessenger?.Subscribe<InWorkoutMusicControlsViewModel.InWorkoutFeedFmMusicToggledMessage>(message =>
            {
                HandleExternalFeedFmToggleAction();
            });

            this.MusicStateService = musicStateService;
            // The player reports paused, playing, stopped, ready and loading through these
            // callbacks, which map to FeedFmMusicState; without the service they are not wired at
            // all.
            if (MusicStateService is not null)
            {
                MusicStateService.OnPausedAsync = OnPausedTask;
                MusicStateService.OnPlayingAsync = OnPlayingAsync;
                MusicStateService.OnStoppedAsync = OnStoppedAsync;
                MusicStateService.OnReadyAsync = OnReadyAsync;
                MusicStateService.OnLoadingAsync = OnLoadingAsync;
            }
            else
            {
                Log.Trace("Audio", "MusicStateService is null");
            }
        }

        private void HandleAudioServiceUnhandledError(Exception error)
        {
            Log.Error(LogTag, $"Unhandled Error on IAudioService: {error.Message}", error.InnerException);
            // Reports the workout's stored FeedFm state when the chain exists, otherwise
            // ErrorUnhandled, together with the exception.
            analytics.InWorkoutMusicUnhandledError(workoutSettings?.WorkoutContainer?.Workout, workoutSettings?.WorkoutContainer?.Media?.Music?.FeedFm?.ActiveState.ToMusicState() ?? Shire.Core.Music.FeedFm.MusicState.ErrorUnhandled, error);
        }        

        #region AudioService Setup
        /// <summary>
        /// Wires the player for the current workout. The station model or legacy mix must already
        /// be loaded, since the early returns read them. It runs fully only once until
        /// ClearFeedFmMix resets HasInitializedAudioService.
        /// </summary>
        public void SetUpFeedFmAudioServiceIfAvailable(bool shouldStartFeedFmServiceAutomatically)
        {
            // reset our live workout music starting soon state everytime we start a new setup
            liveWorkoutMusicStateChanged.OnNext(LiveWorkoutMusicState.Other);

            // The live-state reset above runs even on this early return, so a repeated call still
            // clears a stale starting-soon state.
            if (HasInitializedAudioService)
            {
                Log.Trace("Audio", "Not setting up Audio Service, service is already initialized");
                return;
            }

            // Without a FeedFm mix only the legacy mix is logged; the player is never assigned or
            // subscribed in this case.
            if (!WorkoutHasFeedFmMix)
            {
                Log.Trace("Audio", string.Format("{0}: {1} is {2}. Not assigning {3}.",
                            nameof(SetUpFeedFmAudioServiceIfAvailable),
                            nameof(WorkoutHasFeedFmMix),
                            WorkoutHasFeedFmMix,
                            nameof(FeedFm)));
                if (LegacyMix == null)
                {
                    Log.Trace("Audio", $"{nameof(LegacyMix)} is null.");
                    return;
                }
                // A serialization failure is logged instead of thrown, so a mix that cannot be
                // serialized does not abort the call.
                try
                {
                    Log.Trace("Audio", $"{nameof(LegacyMix)}: {JsonConvert.SerializeObject(LegacyMix)}");
                }
                catch (Exception ex)
                {
                    Log.Error("Audio", $"{ex.GetType().Name} occurred while serializing {nameof(LegacyMix)} for logging.", ex);
                }
                return;
            }

            // Check if the IAudioService instance is assigned to the FeedFm property, if it is not,
            // we'll check Mvx for an assigned service.
            // Some people might assign this instance through the IoC instead of constructor injection.
            if (FeedFm == null)
            {
                // Falls back to the IoC container when nothing was injected; assigning through the
                // setter also wires the unhandled-error subscription.
                if (!Mvx.TryResolve(out IAudioService feedFmService))
                {
                    Log.Error("Audio", "SetUpFeedFmAudioServiceIfAvailable: Mvx could not resolve instance of IAudioService");
                    return;
                }

                FeedFm = feedFmService;
                Log.Trace("Audio",
                    message: $"{nameof(SetUpFeedFmAudioServiceIfAvailable)}: " +
                        $"{nameof(FeedFm)} resolved from Mvx: {FeedFm}");
            }
            else
            {
                Log.Trace("Audio",
                    message: $"{nameof(SetUpFeedFmAudioServiceIfAvailable)}: " +
                        $"{nameof(FeedFm)} is already assigned: {FeedFm}");
            }

            if (WorkoutUsingBlankFeedFmMix())
            {
                Log.Trace("Audio", "Not setting up Audio Service, workout is using a blank feed mix");
                return;
            }

            // Marked before subscribing, so a repeat call returns at the first guard.
            HasInitializedAudioService = true;
            _whenAudioServiceInitialized.OnNext(true);

            // Each subscription is disposed before it is recreated, so repeated setups after
            // ClearFeedFmMix do not stack handlers.
            audioServiceWhenPlayStartedSub?.Dispose();
            audioServiceWhenPlayStartedSub = FeedFm.WhenPlayStarted.SubscribeAsyncWithErrorLogging(HandleAudioServicePlayStarted);
                
            // Hands the player to the state service, which then calls OnPausedTask, OnPlayingAsync
            // and the other callbacks wired in the constructor.
            MusicStateService.Init(this.FeedFm);

            audioServiceWhenSkipRequestedSub?.Dispose();
            audioServiceWhenSkipRequestedSub = FeedFm.WhenSkipRequested.SubscribeWithErrorLogging(HandleSkipRequested);

            whenStationOutOfMusicSub?.Dispose();
            whenStationOutOfMusicSub = FeedFm.WhenStationOutOfMusic.SubscribeWithErrorLogging(_ => WhenStationOutOfMusic());

            feedFmPlaybackQueuedSub?.Dispose();
            feedFmPlaybackQueuedSub = FeedFm.WhenInstantPlaybackReady.SubscribeWithErrorLogging(_ => HandleInstantPlaybackReady());

            consoleStateChangedSub?.Dispose();
            // The console returning to Loading resets the live music state, dropping a
            // starting-soon state left over from an earlier cooldown.
            consoleStateChangedSub = currentConsoleService?.Console?.WhenStateChanged?.Subscribe(state =>
            {
                if (state.Current == ConsoleState.Loading)
                {
                    liveWorkoutMusicStateChanged.OnNext(LiveWorkoutMusicState.Other);
                }
            });

            if (WorkoutHasFeedFmMix && WorkoutHasMusic)
            {
                Log.Trace("Audio", "Setting up FeedFm Mix...");

                // Check to see if this is a live workout instance
                FeedFm.SetWorkoutContextScheduled(IsWorkoutContextScheduled);

                // Null station lists become empty lists here, yet SetUpFeedFmMixes still throws if
                // the specialty list is empty or holds a non-FeedFm or blank-id mix.
                SetUpFeedFmMixes(
                    specialtyStations: FeedFmStations.SpecialtyStations ?? new List<Mix>(0),
                    availableStations: FeedFmStations.AvailableStations ?? new List<Mix>(0),
                    trainerSelectStationId: FeedFmStations.TrainerSelectStationId,
                    trainerId: FeedFmStations.TrainerId,
                    shouldStartFeedFmServiceAutomatically);

                Log.Trace("Audio", $"{nameof(WorkoutRegions.ContainsMusicRegions)}: {WorkoutRegions.ContainsMusicRegions}");
                // The threshold handler is only subscribed when the workout has video music
                // regions that music must give way to.
                if (WorkoutRegions.ContainsMusicRegions)
                {
                    workoutCrossedMusicRegionThresholdSub?.Dispose();
                    workoutCrossedMusicRegionThresholdSub = WhenVideoMusicRegionThresholdCrossed?.SubscribeWithErrorLogging(HandleWhenMusicRegionThresholdCrossed);
                }

                if (workoutSettings?.WorkoutContainer?.WorkoutRunner is LiveWorkoutRunner)
                {
                    HandleLiveWorkoutStartingState(shouldStartFeedFmServiceAutomatically);
                }
            }
            else
            {
                Log.Trace("Audio", $"Not setting up Audio Service, WorkoutHasFeedFmMix is {WorkoutHasFeedFmMix} and WorkoutHasMusic is {WorkoutHasMusic}");
            }
        }

        /// <summary>
        /// Three cases. With auto-start and music enabled, the player is told a live workout is
        /// starting. With music disabled by the user, it is paused as User. With no auto-start and
        /// music enabled, nothing happens.
        /// </summary>
        private void HandleLiveWorkoutStartingState(bool shouldStartFeedFmServiceAutomatically)
        {
            if (shouldStartFeedFmServiceAutomatically && !mediaSettings.HasDisabledFeedFmPlayback)
            {
                FeedFm.LiveWorkoutStarting();
            }
            else if (mediaSettings.HasDisabledFeedFmPlayback)
            {
                this.feedFm.Pause(PauseMusicType.User);
            }
        }

        private void HandleInstantPlaybackReady()
        {
            if (isDisposed || feedFm == null)
            {
                return;
            }
            _onFeedFmInstantPlaybackReady?.OnNext(this);
        }
        /// <summary>
        /// This is either called from the AudioService Result Handler, or after we get an error and revert back to using Safe Bike PopMusic.
        /// We need the ability to update the music region availability if we switch to PopMusic.
        /// </summary>
        public void UpdateMusicAvailability()
        {
            // The volume screen is on whenever a FeedFm mix, a player and music all exist;
            // otherwise console state decides.
            if (WorkoutHasFeedFmMix && FeedFm is not null && this.WorkoutHasMusic)
            {
                _volumeScreenAvailable.SetTrue();
                ForceUpdateDisabledPausedStateInCooldownIfNecessary();
            }
            else if (currentConsoleService?.ActiveConsole?.LatestBasicInfo?.CurrentState is not null && validStatesForVolumeScreen.Contains(currentConsoleService.ActiveConsole.LatestBasicInfo.CurrentState))
            {
                // Other workouts in a listed console state get the screen only if they are video
                // workouts. Example: a video workout with no music while Disconnected is first set
                // true here, then forced false below.
                _volumeScreenAvailable.Value = workoutSettings?.WorkoutContainer?.Workout?.IsVideoWorkout() is true;
                if (currentConsoleService.ActiveConsole.LatestBasicInfo.CurrentState == Pelrenia.Core.Console.ConsoleState.Disconnected && !WorkoutHasMusic)
                {
                    _volumeScreenAvailable.Value = false;
                }
            }
            else
            {
                // Console states outside validStatesForVolumeScreen hide the screen.
                _volumeScreenAvailable.SetFalse();
            }
        }

        private void ForceUpdateDisabledPausedStateInCooldownIfNecessary()
        {
            if (isDisposed)
            {
                return;
            }

            // A TssStartingSoon pause left over while the console is Disconnected is re-evaluated
            // through the outside-region path of PauseOrPlayMusicBasedOnInsideVideoMusicRegion.
            if ((FeedFm.PauseType == PauseMusicType.TssStartingSoon) && (CurrentConsoleState == ConsoleState.Disconnected))
            {
                PauseOrPlayMusicBasedOnInsideVideoMusicRegion(false);
            }
        }

        /// <summary>
        /// Validates the specialty list, then replaces FeedFmStations and starts player init. Null,
        /// empty, non-FeedFm or blank-id specialty lists throw before any state changes.
        /// </summary>
        protected void SetUpFeedFmMixes(IReadOnlyList<fenreVio.Api.DataObjects.Mix> specialtyStations, IReadOnlyList<fenreVio.Api.DataObjects.Mix> availableStations, string trainerSelectStationId = null, string trainerId = null, bool shouldPlayWhenReady = true)
        {
            if (specialtyStations is null)
            {
                throw new ArgumentNullException(nameof(specialtyStations));
            }
            if (specialtyStations.Count <= 0)
            {
                throw new ArgumentException($"Parameter must contain Mixes.", nameof(specialtyStations));
            }
            if (specialtyStations.Any(x => !x.IsFeedFm))
            {
                throw new ArgumentException("Parameter must be a list of FeedFM mixes.", nameof(specialtyStations));
            }
            if (specialtyStations.Any(x => string.IsNullOrWhiteSpace(x.StationId)))
            {
                throw new ArgumentNullException(nameof(specialtyStations), $"{nameof(specialtyStations)}. Internal station names must not be null or empty.");
            }

            // This check reads the model already in FeedFmStations, not the lists passed in, so a
            // model holding a FeedFm mix must be loaded first.
            if (WorkoutHasFeedFmMix && this.FeedFm != null)
            {
                // A new mix starts with no record of the user resuming inside a region.
                UserStartedMusicDuringMusicRegion = false;
                // The override flag has no parameter, so it is carried over from the previous
                // model (as loaded from Ceol); a blank trainer select id is stored as null.
                FeedFmStations = new WorkoutStationModel(specialtyStations, availableStations)
                {
                    TrainerSelectStationId = String.IsNullOrWhiteSpace(trainerSelectStationId) ? null : trainerSelectStationId,
                    TrainerId = trainerId,
                    OverrideUserPreferenceWithDefaultStation = FeedFmStations?.OverrideUserPreferenceWithDefaultStation ?? false
                };

                StartFeedFmPlayerSetup(shouldPlayWhenReady);
            }
            else
            {
                Log.Trace("Audio", $"Not setting up FeedFM service - WorkoutHasFeedFmMix is {WorkoutHasFeedFmMix} and FeedFm is {FeedFm}");
            }
        }

        /// <summary>
        /// Returns the first of the user's saved stations, in saved order, that the workout lists
        /// (or any station when all SDK stations are listable) and that the player offers. Returns
        /// "" when there is no user, no entry or no match. Example: saved [A, B], workout lists
        /// only B, player offers both: A fails the workout check, so B is returned.
        /// </summary>
        protected virtual string GetUsersPreferredStationIfAvailable(List<string> specialtyStations, List<string> availableStations, List<string> feedFmSdkStations)
        {
            var stationToPlay = "";

            if (fenrevioApi?.CurrentlyAuthenticatedUserId != null)
            {
                if (persistentMusicSettings?.UserPreferredStations != null)
                {
                    if (!persistentMusicSettings.UserPreferredStations.ContainsKey(fenrevioApi.CurrentlyAuthenticatedUserId))
                    {
                        return "";
                    }

                    var userPreferredStations = persistentMusicSettings.UserPreferredStations[fenrevioApi.CurrentlyAuthenticatedUserId];

                    if (userPreferredStations.Count > 0)
                    {
                        foreach (var station in userPreferredStations)
                        {
                            if (availableStations.Contains(station) ||
                                specialtyStations.Contains(station) ||
                                ShouldListAllSelectableStationsFromSdk)
                            {
                                if (feedFmSdkStations.Contains(station))
                                {
                                    stationToPlay = station;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return stationToPlay;
        }
        
        private void WhenStationOutOfMusic()
        {
            // Recovery excludes this station's id when picking the next station from the priority
            // list.
            var currentStation = feedFm.ActiveStation;

            if (currentStation.FirstPlay)
            {
                Log.Trace("Audio", $"First Play Station {currentStation} ran out of music");
                StartFeedFmPlayerSetup(); // If we are out of music on our first play just restart the player setup
            }

            Log.Trace("Audio", $"Station {currentStation} ran out of music");
            PlayPrioritizedStation(excludeStationId: currentStation.Id); // otherwise exclude our current station and restart the setup
        }

        /// <summary>
        /// Runs once per setup when the player reports it is available. Availability and volume are
        /// updated before a station is chosen, and the client id update then runs in the
        /// background.
        /// </summary>
        protected void HandleFeedFmPlayerReady(string clientId, bool shouldPlayWhenReady = true)
        {
            // A clear between setup and this signal leaves FeedFmStations null; that is treated as
            // a setup failure, which clears the mix again and reports the issue.
            if (FeedFm == null || FeedFmStations == null)
            {
                HandleFeedFmPlayerSetupFailure(new NullReferenceException($"{nameof(IAudioService)} is null."));
                return;
            }

            UpdateMusicAvailability();

            VolumeControl?.UpdateAudioServicePlayerToAppropriateVolumeAsync();
            // The stored start offset applies only to the trainer select station; see
            // PlayPrioritizedStation.
            PlayPrioritizedStation(shouldPlayWhenReady, initialStartAt: initialTssPlaylistStartTime);
            FeedFmUpdateClientIdTask = UpdateUserClientId(clientId);

            if (FeedFmStations?.TrainerSelectStationSet ?? false)
            {
                _whenFeedFmStationsInitialized.OnNext(true);
            }
        }

        /// <summary>
        /// Offset in seconds into the trainer select playlist, used when the player becomes ready
        /// and reset by ClearFeedFmMix.
        /// </summary>
        float initialTssPlaylistStartTime = 0;
        public void SetInitialTssStartTime(float seconds)
        {
            // Negative values clamp to zero: -5 becomes 0, while 42.5 is kept as is.
            if (seconds < 0)
            {
                this.initialTssPlaylistStartTime = 0;
                return;
            }
            this.initialTssPlaylistStartTime = seconds;
        }

        private void UpdateCurrentStationIsTrainerSelect()
        {
            // True only while a trainer select station is configured and the player's active
            // station still has its first play; a missing player or station counts as false.
            var trainerSelectStationIsPlaying = FeedFmStations?.TrainerSelectStationSet is true
                                                && feedFm?.ActiveStation?.FirstPlay is true;

            if (CurrentStationIsTrainerSelect != trainerSelectStationIsPlaying)
            {
                currentStationIsTrainerSelectChanged.OnNext(trainerSelectStationIsPlaying);
            }
        }

        /// <summary>
        /// Tries stations in priority order until one is accepted. Example: list [T, U, S1] with
        /// excludeStationId T leaves [U, S1]; if the player has no U, the loop moves on to S1 and
        /// stops once that switch is accepted.
        /// </summary>
        private void PlayPrioritizedStation(bool shouldPlayWhenReady = true, string excludeStationId = null, float initialStartAt = 0)
        {
            // Reads FeedFmStations without null checks, so a model must be loaded before this
            // runs; HandleFeedFmPlayerReady checks for it first.
            var specialtyStations = FeedFmStations.SpecialtyStationIDs();
            var availableStations = FeedFmStations.AvailableStationIDs();

            var trainerSelectStationId = FeedFmStations.TrainerSelectStationSet ? FeedFmStations.TrainerSelectStationId : null;

            // Gets the permission from ceol for if we should fall back to user preference for stations
            var overrideUserPreference = FeedFmStations.OverrideUserPreferenceWithDefaultStation || mediaSettings.SecretSettingFeedFmOverrideUserStation;

            var listOfStation = CreatePriorityListOfStations(specialtyStations, availableStations, trainerSelectStationId, trainerId: FeedFmStations.TrainerId, overrideUserPreference);

            if (!string.IsNullOrWhiteSpace(excludeStationId))
            {
                listOfStation.RemoveAll(station => station == excludeStationId);
            }

            foreach (var stationId in listOfStation)
            {
                // Only the trainer select station gets the start offset; every other station
                // starts from zero.
                var trackSeconds = stationId == trainerSelectStationId ? initialStartAt : 0;
                var autoPlaySpecialtyStation = shouldPlayWhenReady;

                var switched = SwitchToFeedFmStation(
                    stationId: stationId,
                    shouldPlayWhenReady: autoPlaySpecialtyStation,
                    startAt: trackSeconds);
                
                // The first station the player takes (or already has), or one that reports
                // IsPlaying, ends the loop; a station the player does not offer is passed over.
                // (The player switches and plays on the main thread later, so IsPlaying alone is
                // not yet true here.)
                if (switched || FeedFm.IsPlaying)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Builds the order in which stations are tried, each id at most once. The trainer select
        /// station comes first if it has not been listened to. Then come the user's preferred
        /// station, the trainer favorite, the workout's specialty stations the player offers, its
        /// available stations, and finally, when allowed, every other selectable SDK station. A
        /// specialty station that overrides user preference goes to the front; when
        /// overrideUserPreference is set, every specialty station does.
        /// </summary>
        private List<string> CreatePriorityListOfStations(List<string> specialtyStations, List<string> availableStations, string trainerSelectStationId = null, string trainerId = null, bool overrideUserPreference = false)
        {
            var priorityStationList = new List<string>();

            // Add Introductory Station, This will ALWAYS BE the Trainer Select Station
            if (!string.IsNullOrWhiteSpace(trainerSelectStationId))
            {
                // Reason why we are doing this here is because, the TSS is also part of our available/specialty music lists,
                // Also so we don't add it if, it doesn't have its first play anymore.
                var trainerSelectionStation = FeedFm.Stations?.FirstOrDefault(x => x.Id == trainerSelectStationId && x.FirstPlay);
                // The station must be found with FirstPlay set and HasListened false; a missing
                // station gives null, which does not equal false, so nothing is added.
                if (trainerSelectionStation?.HasListened == false)
                {
                    priorityStationList.Add(trainerSelectStationId);
                    feedFmAnalyticsService.SetTSSFirstPlaybackForUser(true);
                    // During a cooldown, queuing the trainer select station marks music as
                    // starting soon.
                    if (CurrentConsoleState == ConsoleState.Cooldown)
                    {
                        liveWorkoutMusicStateChanged.OnNext(LiveWorkoutMusicState.TssStartingSoon);
                    }
                }
            }

            // Any state other than the enum default becomes StationChangerStartingSoon when a live
            // runner is in cooldown.
            if (LiveWorkoutMusicState != default(LiveWorkoutMusicState))
            {
                if (WorkoutContainer?.WorkoutRunner is LiveWorkoutRunner && CurrentConsoleState == ConsoleState.Cooldown)
                {
                    liveWorkoutMusicStateChanged.OnNext(LiveWorkoutMusicState.StationChangerStartingSoon);
                }
            }

            // Ids of the player's selectable stations, sorted by SortOrder (null treated as empty)
            // and then DisplayName; later steps only accept ids found here.
            var feedFmSdkStations = FeedFm.Stations.Where(x => x?.IsSelectableStation ?? false).OrderBy(x => x.SortOrder ?? string.Empty).ThenBy(x => x.DisplayName).Select(station => station.Id).ToList();

            // The feature check needs an IFeedFmAvailabilityService from the container; without
            // one, the trainer favorite step is skipped.
            bool IsFeedFmTrainerFavoritesFeatureForDevice()
            {
                if (Mvx.TryResolve<IFeedFmAvailabilityService>(out var feedFmAvailabilityService))
                {
                    return feedFmAvailabilityService.IsFeedFmTrainerFavoritesFeatureEnabledForDevice();
                }
                return false;
            }
            var isFeedFmTrainerFavoritesFeaturedEnabledForDevice = IsFeedFmTrainerFavoritesFeatureForDevice();

            // Adding Trainer Default Station
            // This only happens if the instructor id is manually added to the workout
            string trainerFavoriteStationId = null;
            if (isFeedFmTrainerFavoritesFeaturedEnabledForDevice && trainerId.HasValue())
            {
                // The favorite is the first player station tied to this trainer id; it is added to
                // the SDK list and the available list so the later filters accept it.
                trainerFavoriteStationId = FeedFm.Stations.FirstOrDefault(x => x.TFSTrainerId == trainerId)?.Id;
                if (trainerFavoriteStationId.HasValue())
                {
                    if (!feedFmSdkStations.Contains(trainerFavoriteStationId))
                    {
                        feedFmSdkStations.Add(trainerFavoriteStationId);
                    }

                    if (!availableStations.Contains(trainerFavoriteStationId))
                    {
                        availableStations.Add(trainerFavoriteStationId);
                    }
                }
            }

            // User Preferred Music
            if (featureFlagManager.IsFeatureEnabled(FeatureFlags.WolfFeedFMStationChanger))
            {
                // Only with the station changer flag on does the user's saved choice join the
                // list.
                var station = GetUsersPreferredStationIfAvailable(specialtyStations, availableStations, feedFmSdkStations);
                if (!station.IsNullOrWhitespace())
                {
                    priorityStationList.Add(station);
                }
            }

            // Skipped when the favorite was already added as the user's preferred station.
            if (trainerFavoriteStationId.HasValue() && !priorityStationList.Contains(trainerFavoriteStationId))
            {
                priorityStationList.Add(trainerFavoriteStationId);
            }

            // Example: list [T, U] with specialty [S1, S2] where only S2 overrides. S1 is appended
            // and S2 inserted at 0, giving [S2, T, U, S1]. With two overriding stations, the later
            // one ends up first, because each insert goes to index 0.
            var otherSpecialtyStations = specialtyStations.Where(id => feedFmSdkStations.Contains(id)).Except(priorityStationList);
            if (otherSpecialtyStations != null)
            {
                otherSpecialtyStations.DoForEach(id =>
                {
                    if (overrideUserPreference || StationShouldOverrideUserPreference(id))
                    {
                        priorityStationList.Insert(0, id);
                    }
                    else
                    {
                        priorityStationList.Add(id);
                    }
                });
            }
            // Available stations follow the specialty ones and are kept only when the player
            // offers them and they are not already listed.
            priorityStationList.AddRange(availableStations.Where(station => feedFmSdkStations.Contains(station)).Except(priorityStationList));

            // Only with the fallback model are all remaining selectable stations appended, in the
            // sort order of feedFmSdkStations.
            if (ShouldListAllSelectableStationsFromSdk)
            {
                priorityStationList.AddRange(feedFmSdkStations.Except(priorityStationList));
            }

            return priorityStationList;
        }

        /// <summary>
        /// Reads the flag from the player's station list; an unknown id or a missing list gives
        /// false.
        /// </summary>
        private bool StationShouldOverrideUserPreference(string stationId)
        {
            return FeedFm?.Stations?.FirstOrDefault(x => x.Id == stationId)?.OverridesUserPreference ?? false;
        }

        /// <summary>
        /// Resets all per-workout music state so SetUpFeedFmAudioServiceIfAvailable can run again.
        /// The FeedFm player itself, its error subscription and the messenger token stay in place.
        /// </summary>
        public void ClearFeedFmMix()
        {
            fenreVio.Logger.Log.Trace(LogTag, $"{nameof(ClearFeedFmMix)} called.");

            FeedFmStations = null;
            LegacyMix = null;
            Stock?.Dispose();
            Stock = null;
            _volumeScreenAvailable.SetFalse();
            WorkoutRegions = default;
            CleanUpAudioServiceSubscribers();
            previousFeedFmNotification = null;
            AudioTrack = null;
            ShouldListAllSelectableStationsFromSdk = false;
            initialTssPlaylistStartTime = 0;
            IsWorkoutContextScheduled = false;
            HasInitializedAudioService = false;

            // Music is reported as stopped only while a workout is still loaded.
            if (workoutSettings?.WorkoutContainer?.Workout != null)
            {
                feedFmAnalyticsService?.HandleUserStartedStoppedMusic(false);
            }
        }

        /// <summary>
        /// Loads the legacy mix. A failed request is logged and leaves LegacyMix unchanged. If the
        /// first mix is a FeedFm mix, the first non-FeedFm one is used instead: [feed, pop] gives
        /// pop, and [feed] gives null.
        /// </summary>
        public async Task FetchLegacyMix(string workoutId)
        {
            List<Mix> mixes = null;

            try 
            { 
                mixes = await Mix.GetWorkoutMixes(this.fenrevioApi, workoutId);
            }
            catch(Exception ex)
            {
                fenreVio.Logger.Log.Error("Audio", $"{ex.GetType().Name} occurred in {nameof(FetchLegacyMix)}.", ex);
            }

            // We want to find if there is an instance of Wolf Core returning a mix that isn't FeedFM
            if (mixes?.CountSafe() > 0)
            {
                LegacyMix = mixes.FirstOrDefault();

                if (LegacyMix?.IsFeedFm ?? false)
                {
                    fenreVio.Logger.Log.Trace("Audio", $"{nameof(FetchLegacyMix)} was called, but {nameof(LegacyMix)} is a FeedFM mix. Falling back to the first non-FeedFM mix...");
                    LegacyMix = mixes.FirstOrDefault(x => !x.IsFeedFm);
                }
            }
        }

        /// <summary>
        /// Fills FeedFmStations for a workout, trying Ceol first when its flag is on and using the
        /// local fallback otherwise or on failure. ShouldListAllSelectableStationsFromSdk records
        /// which source won: false for Ceol, true for the fallback.
        /// </summary>
        public async Task SetFeedFmStationsForWorkoutIfAvailable(Workout subjectWorkout, WorkoutRunnerContext liveWorkoutContext = null)
        {
            // Cleared so that WorkoutHasLegacyPopMusic and WorkoutMusicUrl cannot pick up a
            // previous workout's stream.
            LegacyMix = null;

            if (subjectWorkout == null)
            {
                fenreVio.Logger.Log.Trace("Audio", $"{nameof(SetFeedFmStationsForWorkoutIfAvailable)} called, but {nameof(subjectWorkout)} was null.");
                FeedFmStations = null;
                return;
            }

            // Same test as in GetTrainerSelectStationIfAvailable: schedule info is present and the
            // context is not the enum default.
            IsWorkoutContextScheduled = (liveWorkoutContext?.ScheduleInfo != null && liveWorkoutContext.Context != default(Workout.WorkoutContext));

            var isCeolApiEnabled = featureFlagManager?.IsFeatureEnabled(FeatureFlags.WolfFeedFmCeolService, defaultValue: false) ?? false;
            fenreVio.Logger.Log.Trace("Audio", $"{FeatureFlags.WolfFeedFmCeolService} flag enabled: {isCeolApiEnabled}");
            
            if (isCeolApiEnabled == true)
            {
                // A null result (no id, failed requests or an unusable response) drops through to
                // the fallback below.
                var feedFmStations = await GetWorkoutStationFromCeol(subjectWorkout, liveWorkoutContext).ConfigureAwait(false);
                FeedFmStations = feedFmStations;
                if (FeedFmStations != null)
                {
                    fenreVio.Logger.Log.Trace("Audio", $"{nameof(GetWorkoutStationFromCeol)} returned {nameof(WorkoutStationModel)} successfully.");
                    ShouldListAllSelectableStationsFromSdk = false;
                    return;
                }
                else
                {
                    fenreVio.Logger.Log.Error("Audio", $"{nameof(GetWorkoutStationFromCeol)} called, but did not return a {nameof(WorkoutStationModel)} successfully. See prior log statements for details.");
                }
            }

            FeedFmStations = FeedFmStationsFallback(subjectWorkout);
            ShouldListAllSelectableStationsFromSdk = true;
        }

        /// <summary>
        /// Builds a model from the native station service; an exception or a null mix gives a model
        /// with empty lists. The same list object is passed as both constructor arguments.
        /// </summary>
        private WorkoutStationModel FeedFmStationsFallback(Workout subjectWorkout)
        {
            Mix fallbackMix = null;
            try
            {
                fallbackMix = feedFmNativeStationService?.FeedFmMixForWorkout(subjectWorkout);
            }
            catch (Exception ex)
            {
                fenreVio.Logger.Log.Error("Workout", $"Error in {nameof(SetFeedFmStationsForWorkoutIfAvailable)}", ex);
            }

            var mixes = new List<Mix>();
            if (fallbackMix != null)
            {
                mixes.Add(fallbackMix);
            }

            return new WorkoutStationModel(mixes, mixes)
            {
                TrainerId = subjectWorkout?.Metadata?.TrainerId,
            };
        }

        public void FeedFmDisabled()
        {
            DismissFeedFmNotification();
        }
        #endregion

        #region Ceol API
        /// <summary>
        /// Returns null for a blank workout id, a null or empty parsed mix list, or any exception.
        /// Otherwise it returns a model built from the Ceol response, with the trainer select id
        /// looked up in a separate request.
        /// </summary>
        private async Task<WorkoutStationModel> GetWorkoutStationFromCeol(Workout subjectWorkout, WorkoutRunnerContext liveWorkoutContext = null)
        {
            if (String.IsNullOrWhiteSpace(subjectWorkout?.Id))
            {
                fenreVio.Logger.Log.Trace("Audio", "Workout Id is empty, not making Ceol API call.");
                return null;
            }

            try
            {
                var ceolResponse = await AttemptToGetMixesFromCeolV2(subjectWorkout).ConfigureAwait(false);
                var specialtyStations = ceolResponse.ToFeedFmMixes();

                if (specialtyStations == null || specialtyStations.Count == 0)
                {
                    fenreVio.Logger.Log.Error("Audio", $"Error trying to parse Mix from {nameof(CeolWorkoutMusicInfo)}.");
                    fenreVio.Logger.Log.Error("Audio", $"Ceol response: {(ceolResponse == null ? "<null>" : JsonConvert.SerializeObject(ceolResponse))}");
                    return null;
                }
                else
                {
                    fenreVio.Logger.Log.Trace("Audio", $"Mix parsed from Ceol response: {JsonConvert.SerializeObject(specialtyStations)}");
                }

                // The response's default mix becomes a one-element list passed as the model's
                // first argument, with the parsed mixes as the second.
                var availableStations = new List<Mix>(1) { ceolResponse.DefaultToFeedFmMix() };
                return new WorkoutStationModel(availableStations, specialtyStations)
                {
                    TrainerSelectStationId = await GetTrainerSelectStationIfAvailable(subjectWorkout, liveWorkoutContext).ConfigureAwait(false),
                    TrainerId = subjectWorkout?.Metadata?.TrainerId,
                    OverrideUserPreferenceWithDefaultStation = ceolResponse.OverridesUserPreference
                };
            }
            catch (Exception ex)
            {
                fenreVio.Logger.Log.Error("Audio", "Could not parse response from Ceol service.", ex);
            }

            return null;
        }

        /// <summary>
        /// Returns a station id only for a scheduled live context on a device where the trainer
        /// select feature is enabled; blank ids become null.
        /// </summary>
        private async Task<string> GetTrainerSelectStationIfAvailable(Workout workout, WorkoutRunnerContext liveWorkoutContext = null)
        {
            var isWorkoutContextScheduled = (liveWorkoutContext?.ScheduleInfo != null && liveWorkoutContext.Context != default(Workout.WorkoutContext));
            if (workout is null || !isWorkoutContextScheduled || 
                !Mvx.TryResolve(out IFeedFmAvailabilityService feedFmAvailabilityService) || 
                !feedFmAvailabilityService.IsFeedFmTrainerSelectFeatureEnabledForDevice())
            {
                return null;
            }

            string subjectTrainerSelectId;
            subjectTrainerSelectId = await GetStationIdForTSSWorkoutFromCeolIfAvailable(liveWorkoutContext.ScheduleInfo).ConfigureAwait(false);
            return subjectTrainerSelectId.IsNullOrWhitespace() ? null : subjectTrainerSelectId;
        }

        /// <summary>
        /// Tries up to MaximumCeolRequestAttempts times, and a null response counts as a failure. A
        /// non-null response returns its StationId even when that is empty.
        /// </summary>
        private async Task<string> GetStationIdForTSSWorkoutFromCeolIfAvailable(WorkoutInfo liveWorkoutInfo)
        {
            int attempts = 0;
            while (attempts < MaximumCeolRequestAttempts)
            {
                try
                {
                    var response = await fenrevioApi.GetGatewayService<IIFitCeolApi>().GetLiveWorkoutMusicInfo(liveWorkoutInfo.Id).ConfigureAwait(false);

                    if (response is not null)                        
                    {
                        return response.StationId;
                    }
                    else
                    {
                        throw new Exception($"Expected non-null response from {nameof(IIFitCeolApi)} GetLiveWorkoutMusicInfo call.");
                    }
                }
                catch (Exception ex)
                {
                    fenreVio.Logger.Log.Error("Audio", $"Ceol request attempt failure {attempts + 1}/{MaximumCeolRequestAttempts}.", ex);
                }
                attempts++;
            }
            return null;
        }

        /// <summary>
        /// Same retry pattern, but each failure is also sent to analytics, and running out of
        /// attempts sends a fallback event. Analytics errors are caught and logged, so they cannot
        /// end the loop early.
        /// </summary>
        private async Task<CeolWorkoutMusicInfo> AttemptToGetMixesFromCeolV2(Workout subjectWorkout)
        {
            for (int attempts = 0; attempts < MaximumCeolRequestAttempts; attempts++)
            {
                try
                {
                    var ceolResponse = await fenrevioApi.GetGatewayService<IIFitCeolApi>()
                                                    .GetWorkoutMixes(subjectWorkout.Id)
                                                        .ConfigureAwait(false);

                    if (ceolResponse is not null)
                    {
                        return ceolResponse;
                    }
                    else
                    {
                        // Throwing sends a null response through the same log-and-retry path as a
                        // request error.
                        throw new Exception($"Expected non-null response from {nameof(IIFitCeolApi)} GetWorkoutMixes call.");
                    }
                }
                catch (Exception ex)
                {
                    fenreVio.Logger.Log.Error("Audio", $"Ceol request attempt failure {attempts + 1}/{MaximumCeolRequestAttempts}.", ex);
                    
                    if (analytics is not null)
                    {
                        try
                        {
                            await analytics.InWorkoutCeolAttemptFailure(subjectWorkout, ex).ConfigureAwait(false);
                        }
                        catch (Exception exception)
                        {
                            fenreVio.Logger.Log.Error("Analytics", "Error when trying to report Ceol attempt failure.", exception);
                        }
                    }
                }
            }

            fenreVio.Logger.Log.Error("Audio", "Ceol request attempts exceeded. Returning null from AttemptToGetMixesFromCeolV2.");

            if (analytics is not null)
            {
                try
                {
                    await analytics.InWorkoutCeolFailureFallback(subjectWorkout).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    fenreVio.Logger.Log.Error("Analytics", "Error when trying to report Ceol failure fallback.", ex);
                }
            }

            return null;
        }
        #endregion

        #region IAudioService
        /// <summary>
        /// Subscribes to the player-ready and station-changed signals first, then starts player
        /// init on a background task, so a ready signal raised during init already has a listener.
        /// Only the first ready signal is used; an error on that stream clears the mix.
        /// </summary>
        private void StartFeedFmPlayerSetup(bool shouldPlayWhenReady = true)
        {
            feedFmPlayerReadySub?.Dispose();
            feedFmPlayerReadySub = FeedFm.WhenPlayerAvailable.Take(1).Subscribe(
                clientId => HandleFeedFmPlayerReady(clientId, shouldPlayWhenReady),
                HandleFeedFmPlayerSetupFailure
            );

            feedFmPlayerStationChangedSub?.Dispose();
            feedFmPlayerStationChangedSub = FeedFm.WhenStationChanged.SubscribeWithErrorLogging(_ =>
            {
                fenreVio.Logger.Log.Info(LogTag, nameof(HandleAudioServiceStationChanged));
                HandleAudioServiceStationChanged();
            });

            FeedFmPlayerInitTask = Task.Run(async () =>
            {
                await UpdateUserAndInitFeedFmAudioService();
            });
        }

        /// <summary>
        /// A station change refreshes the trainer-select flag and reapplies the volume settings.
        /// </summary>
        private void HandleAudioServiceStationChanged(AudioPlayerStation station = null)
        {
            UpdateCurrentStationIsTrainerSelect();
            VolumeControl?.UpdatePlayerVolumesFromSettingsAsync();
        }

        /// <summary>
        /// Refreshes the signed-in user and initialises the player with the user's stored client
        /// id, or null when there is none. Disposal, a missing player, a null user or a refresh
        /// exception end it without init.
        /// </summary>
        private async Task UpdateUserAndInitFeedFmAudioService()
        {
            if (isDisposed) return;

            if (FeedFm == null)
            {
                fenreVio.Logger.Log.Error(LogTag, $"{nameof(UpdateUserAndInitFeedFmAudioService)} called, but {nameof(FeedFm)} property was null.");
                return;
            }

            User currentUser;
            try
            {
                currentUser = await fenrevioApi.RefreshCurrentlyAuthenticatedUser().ConfigureAwait(false);

                if (currentUser == null)
                {
                    fenreVio.Logger.Log.Error(LogTag, $"{nameof(UpdateUserAndInitFeedFmAudioService)} called, but calling {nameof(fenreVio.Api.IFenrevioApiService.RefreshCurrentlyAuthenticatedUser)} returned null.");
                    return;
                }
            }
            catch (Exception ex)
            {
                fenreVio.Logger.Log.Error(LogTag, $"{nameof(UpdateUserAndInitFeedFmAudioService)} called, but calling {nameof(fenreVio.Api.IFenrevioApiService.RefreshCurrentlyAuthenticatedUser)} threw an exception.", ex);
                return;
            }

            // After the await, it's possible the class be disposed.
            // Also, make sure to guard against the possibility that it the class is 
            // disposed before this point and this field is null.
            if (FeedFm == null)
            {
                fenreVio.Logger.Log.Error(LogTag, $"{nameof(UpdateUserAndInitFeedFmAudioService)} called, but {nameof(FeedFm)} property was null after retrieving the current user.");
                return;
            }

            FeedFm.Init(currentUser.HasFeedFmClientId ? currentUser.FeedFmClientId : null);
        }

        /// <summary>
        /// Returns true when the player is already on this station or accepts the switch; a blank
        /// id throws. After a real switch, autoplay waits for the first WhenStationChanged event
        /// for that id. With a start offset above zero, no autoplay is set up here. When the player
        /// is already on the station, play is requested at once.
        /// </summary>
        protected bool SwitchToFeedFmStation(string stationId, bool shouldPlayWhenReady = true, float startAt = 0)
        {
            if (string.IsNullOrWhiteSpace(stationId))
            {
                throw new ArgumentNullException(nameof(stationId));
            }

            var changedStation = this.FeedFm?.ActiveStation.Id != stationId;
            // Any autoplay left from an earlier switch is dropped, so an old target cannot start
            // playback later.
            feedFmStationChangeAutoPlay?.Dispose();
            if (shouldPlayWhenReady && changedStation && startAt <= 0)
            {
                feedFmStationChangeAutoPlay?.Dispose();
                feedFmStationChangeAutoPlay =
                    FeedFm?.WhenStationChanged
                        .Where(x => x.Id == stationId)
                        .Take(1)
                        .SubscribeWithErrorLogging(_ => PlayAudioServicePlayerIfEnabled());
            }

            // The player reports whether it took the switch; a null player counts as false.
            var switched = this.FeedFm?.ChangeToStationWithId(stationId, startAt) == true;
            if (shouldPlayWhenReady && !changedStation)
            {
                PlayAudioServicePlayerIfEnabled();
            }
            feedFmAnalyticsService.HandleStationChanged(stationId);
            // Staying on the current station counts as success, so PlayPrioritizedStation stops
            // looping.
            return switched || !changedStation;
        }

        /// <summary>
        /// Plays unless something forces a pause: a TssStartingSoon pause is reissued as is, and a
        /// user-disabled setting or a live cooldown with a starting-soon state pauses as User.
        /// </summary>
        public void PlayAudioServicePlayerIfEnabled()
        {
            if (FeedFm == null)
            {
                fenreVio.Logger.Log.Error(LogTag, $"Cannot call {nameof(IAudioService.Play)} on a null FeedFm service.");
                return;
            }

            // Reissuing the TssStartingSoon pause and returning keeps that pause in place until
            // something else changes the pause type.
            var pausedForTss = FeedFm.PauseType == PauseMusicType.TssStartingSoon;
            if (pausedForTss)
            {
                FeedFm.Pause(PauseMusicType.TssStartingSoon);
                return;
            }

            // A live cooldown with any state other than Other keeps music paused even when the
            // user has music enabled.
            var overrideUserSetting = this.LiveWorkoutMusicState != LiveWorkoutMusicState.Other && WorkoutContainer?.WorkoutRunner is LiveWorkoutRunner && CurrentConsoleState == ConsoleState.Cooldown;
            if (mediaSettings.HasDisabledFeedFmPlayback || overrideUserSetting)
            {
                this.FeedFm.Pause(PauseMusicType.User);

                // Fiddling with the trainer select station pause/play shenanigans
                if (mediaSettings.HasDisabledFeedFmPlayback && CurrentStationIsTrainerSelect && 
                   WorkoutContainer?.WorkoutRunner?.RunContext?.Context != default(Workout.WorkoutContext) &&
                   FeedFm.ActiveTrack is null && CurrentConsoleState.IsRunningState())
                {
                    // Reached when music is disabled by the user but the trainer select station is
                    // current in a running, non-default context with no active track; the player
                    // is started and paused at once, and the live state goes back to Other.
                    ForceTSSPlayThenPause();
                }
            }
            else
            {
                this.FeedFm.Play();
                feedFmAnalyticsService.HandleUserStartedStoppedMusic(true);
            }
        }

        private void ForceTSSPlayThenPause()
        {
            FeedFm.Play();
            FeedFm.Pause(PauseMusicType.User);
            liveWorkoutMusicStateChanged?.OnNext(LiveWorkoutMusicState.Other);
        }

        /// <summary>
        /// Stores the player's client id on the user when it differs from the one on file, then
        /// re-reads the user to check that it was kept. Blank ids, refresh failures and a matching
        /// id end early; a mismatch after the update is only logged.
        /// </summary>
        private async Task UpdateUserClientId(string newClientId)
        {
            if (string.IsNullOrWhiteSpace(newClientId))
            {
                Log.Error(LogTag, $"{nameof(UpdateUserClientId)} called with {nameof(newClientId)} value: {newClientId ?? "<null>"}. Not updating User.");
                return;
            }

            User currentUser;
            try
            {                
                currentUser = await fenrevioApi.RefreshCurrentlyAuthenticatedUser().ConfigureAwait(false);

                if (currentUser == null)
                {
                    Log.Error(LogTag, $"{nameof(UpdateUserClientId)} called, but {nameof(fenrevioApi.CurrentlyAuthenticatedUser)} is null.");
                    return;
                }
            }
            catch(Exception ex)
            {
                Log.Error(LogTag, $"{nameof(UpdateUserClientId)} called, but calling {nameof(fenrevioApi.RefreshCurrentlyAuthenticatedUser)} thorwed exception.", ex);
                return;
            }

            // A null stored id never equals the new id, so the update goes ahead.
            if (currentUser.FeedFmClientId?.Equals(newClientId) == true)
            {
                // No need to update the User, the newClientId is the same one as the current user
                // has on file already.
                Log.Trace(LogTag, "FeedFmClientId is being reused for this user. Not updating User.");
                return;
            }

            try
            {
                Log.Trace(LogTag, "Updating FeedFmClientId for current User...");
                currentUser.FeedFmClientId = newClientId;
                await UpdateUserWithApi(currentUser).ConfigureAwait(false);

                // The user is read again to confirm the new id; a mismatch is logged, not retried.
                var updatedUser = await this.fenrevioApi.RefreshCurrentlyAuthenticatedUser().ConfigureAwait(false);

                Log.Trace(LogTag, "User updated.");
                if (updatedUser is null || !(updatedUser.FeedFmClientId?.Equals(newClientId) is true))
                {
                    Log.Error(LogTag, "Something went wrong in UpdateUserClientId.");
                    Log.Error(LogTag, "newClientId and FeedFmClientId are mismatched after update.");
                }
            }
            catch (Exception ex)
            {
                Log.Error(LogTag, $"Updating FeedFmClientId for current User failed.", ex);
            }
        }

        /// <summary>
        /// Virtual, so subclasses may replace the update call; a null user is returned without a
        /// call.
        /// </summary>
        protected virtual async Task<User> UpdateUserWithApi(User user)
        {

            if (user is not null)
            {
                await user.Update(this.fenrevioApi).ConfigureAwait(false);
            }
            
            return user;
        }

        private void HandleFeedFmPlayerSetupFailure(Exception error)
        {
            fenreVio.Logger.Log.Error(LogTag, $"Error handling {nameof(IAudioService)} {nameof(IAudioService.WhenPlayerAvailable)} observable. Clearing FeedFM mix.", error);
            // Clearing here lets a later SetUpFeedFmAudioServiceIfAvailable start again from
            // scratch.
            this.ClearFeedFmMix();
            this.analytics.InWorkoutMusicServiceIssue(this.workoutSettings.WorkoutContainer.Workout, this.FeedFm?.ActiveTrack, MusicState.Disconnected);
        }
        #endregion

        #region Music State

        /// <summary>
        /// False when the user disabled music or the workout starts inside a music region. Example:
        /// entering running from warmup into a workout that begins in a region gives false even
        /// while the video is not yet inside it.
        /// </summary>
        public bool ShouldWorkoutStartWithFeedFm(bool enteringRunningFromWarmup, bool doesWorkoutStartInMusicRegion, bool isVideoCurrentlyInsideMusicRegion)
        {
            return (!mediaSettings.HasDisabledFeedFmPlayback) && !WorkoutStartingInMusicRegion(enteringRunningFromWarmup, doesWorkoutStartInMusicRegion, isVideoCurrentlyInsideMusicRegion);
        }
 

        private bool WorkoutStartingInMusicRegion(bool enteringRunningFromWarmup, bool doesWorkoutStartInMusicRegion, bool isVideoCurrentlyInsideMusicRegion)
        {
            var retVal = isVideoCurrentlyInsideMusicRegion ||
                (enteringRunningFromWarmup && doesWorkoutStartInMusicRegion);

            return retVal;
        }

        public void HandleVideoPositionTimeChanged(bool isNowInMusicRegion)
        {
            // Before setup, or outside a running console state, this only resets the flag.
            if (!HasInitializedAudioService || !CurrentConsoleState.IsRunningState())
            {
                InsideVideoMusicRegion = false;
                return;
            }
            if (InsideVideoMusicRegion != isNowInMusicRegion)
            {
                // The event is raised before InsideVideoMusicRegion changes, so a handler run
                // during OnNext still sees the previous state;
                // HandleWhenMusicRegionThresholdCrossed uses that to detect leaving a region.
                // Entering a region after the user resumed music sends false, so music is not
                // paused.
                _whenVideoMusicRegionThresholdCrossed?.OnNext(isNowInMusicRegion && !UserStartedMusicDuringMusicRegion);
                if (UserStartedMusicDuringMusicRegion && !isNowInMusicRegion && CurrentConsoleState.IsRunningState())
                {
                    // Leaving a region ends the user's override, so the next region pauses music
                    // again.
                    UserStartedMusicDuringMusicRegion = false;
                }

                InsideVideoMusicRegion = isNowInMusicRegion;
                fenreVio.Logger.Log.Trace(LogTag, $"Video music region crossed. New {nameof(InsideVideoMusicRegion)} value: {InsideVideoMusicRegion}");
            }
        }

        /// <summary>
        /// With no music there is nothing to do. In warmup, music disabled for the main workout
        /// mutes and pauses with TssStartingSoon. A workout beginning in a music region with
        /// audible trainer volume (at least 0.001) mutes and pauses, keeping a User pause as User.
        /// Everything else goes to PlayAudioServicePlayerIfEnabled.
        /// </summary>
        public void HandleUserSkipRequest(bool isWarmup, bool musicShouldBeDisabledInMainWorkout, float lastTrainerVolume)
        {
            if (!WorkoutHasMusic)
            {
                // Nothing currently to do if a track is skipped - we don't have any status notifications handler
                // hooked up for Pop Music, so volume checks based off of UserStartedMusicDuringMusicRegion
                // will fail.
                return;
            }

            // music disabled in main section in rehab - mute music during warmup
            if (isWarmup && musicShouldBeDisabledInMainWorkout)
            {
                FeedFm?.SetVolume(0);
                FeedFm?.Pause(PauseMusicType.TssStartingSoon);
                return;
            }

            if (isWarmup)
            {
                if (WorkoutRegions.BeginsWithMusicRegion && lastTrainerVolume >= 0.001f)
                {
                    // It's in warmup and running the service would cause music to play
                    // mute the music player, pause it, and wait for cool down (to resume).
                    var feedFmPausedByUserPreference = feedFm?.PauseType == PauseMusicType.User;
                    FeedFm?.SetVolume(0);
                    FeedFm?.Pause(feedFmPausedByUserPreference ? PauseMusicType.User : PauseMusicType.VideoMusicRegion);
                    return;
                }
            }

            PlayAudioServicePlayerIfEnabled();
        }

        /// <summary>
        /// Flips the user's setting unless music is enabled and only paused by the user or a
        /// region. It then resumes from a User or region pause and pauses from an Other pause.
        /// Example: enabled and paused by Other flips to disabled and pauses; disabled and paused
        /// by User flips to enabled and resumes.
        /// </summary>
        protected void PauseOrResumePlayback()
        {
            if (isDisposed || !IsUsingFeedFmAudioServiceForMusic)
            {
                return;
            }

            var userPreferredAndPaused = !mediaSettings.HasDisabledFeedFmPlayback && 
                                         (feedFm.PauseType is PauseMusicType.User || feedFm.PauseType is PauseMusicType.VideoMusicRegion);

            if (!userPreferredAndPaused)
            {
                mediaSettings.HasDisabledFeedFmPlayback = !mediaSettings.HasDisabledFeedFmPlayback;
            }

            if (feedFm.PauseType is PauseMusicType.User || feedFm.PauseType is PauseMusicType.VideoMusicRegion)
            {
                PauseOrResumeFeedFmPlayback(true);
            }
            else if (feedFm.PauseType is PauseMusicType.Other)
            {
                PauseOrResumeFeedFmPlayback(false);
            }
        }
        /// <summary>
        /// Maps the player's pause reason to FeedFmMusicState and reapplies volume settings; any
        /// other pause type leaves the state unchanged.
        /// </summary>
        private async Task OnPausedTask()
        {
            switch (this.FeedFm?.PauseType)
            {
                case PauseMusicType.User:
                    FeedFmMusicState = MusicState.UserDisabled;
                    await (VolumeControl?.UpdatePlayerVolumesFromSettingsAsync() ?? Task.CompletedTask);
                    break;
                case PauseMusicType.VideoMusicRegion:
                    FeedFmMusicState = MusicState.VideoMusicRegion;
                    await (VolumeControl?.UpdatePlayerVolumesFromSettingsAsync() ?? Task.CompletedTask);
                    break;
                case PauseMusicType.Cooldown:
                    FeedFmMusicState = MusicState.CooldownPause;
                    await (VolumeControl?.UpdatePlayerVolumesFromSettingsAsync() ?? Task.CompletedTask);
                    break;
                case PauseMusicType.TssStartingSoon:
                    FeedFmMusicState = MusicState.TSSStartingSoonOrHolidayMix;
                    await (VolumeControl?.UpdatePlayerVolumesFromSettingsAsync() ?? Task.CompletedTask);
                    break;
            }
        }

        /// <summary>
        /// Playing reports are ignored while the video is paused; otherwise the state, the started
        /// flag and the current track are updated.
        /// </summary>
        private async Task OnPlayingAsync()
        {
            if(CurrentConsoleState != ConsoleState.VideoPaused)
            {
                FeedFmMusicState = MusicState.Playing;
                HasStartedPlayingMusic = true;
                UpdateCurrentTrackFromPlayHistory();
            }
        }

        private async Task OnStoppedAsync()
        {
            FeedFmMusicState = MusicState.Off;
        }

        /// <summary>
        /// During a live cooldown a ready player is shown as user-disabled, whatever the setting
        /// says.
        /// </summary>
        private async Task OnReadyAsync()
        {
            if (WorkoutContainer?.WorkoutRunner is LiveWorkoutRunner && CurrentConsoleState == ConsoleState.Cooldown)
            {
               FeedFmMusicState = MusicState.UserDisabled;
            } else
            {
               FeedFmMusicState = mediaSettings.HasDisabledFeedFmPlayback ? MusicState.UserDisabled : MusicState.Ready;
            }
            await (VolumeControl?.UpdatePlayerVolumesFromSettingsAsync() ?? Task.CompletedTask);
        }

        /// <summary>
        /// Loading is shown as Ready, except while the video is paused.
        /// </summary>
        private async Task OnLoadingAsync()
        {
            if (CurrentConsoleState != ConsoleState.VideoPaused)
            {
                FeedFmMusicState = MusicState.Ready;
                await (VolumeControl?.UpdatePlayerVolumesFromSettingsAsync() ?? Task.CompletedTask);
            }
        }

        /// <summary>
        /// Takes the last track in the player's history and assigns it only when its metadata
        /// differs from the current track, which avoids repeated change events for the same track.
        /// </summary>
        private void UpdateCurrentTrackFromPlayHistory()
        {
            if (isDisposed)
            {
                return;
            }

            var track = TryGetLastTrackFromAudioServiceHistory();
            if (IsUsingFeedFmAudioServiceForMusic && track is not null && !AudioTrack.IsMetadataEqual(AudioTrack, track))
            {
                AudioTrack = track;
            }
        }
        #endregion

        #region Events From ViewModels
        /// <summary>
        /// Applies the current setting rather than flipping it: enabled resumes, disabled pauses
        /// and dismisses the notification.
        /// </summary>
        public void HandleExternalFeedFmToggleAction()
        {
            if (isDisposed || !IsUsingFeedFmAudioServiceForMusic)
            {
                return;
            }

            PauseOrResumeFeedFmPlayback(!mediaSettings.HasDisabledFeedFmPlayback);
        }

        /// <summary>
        /// Music disabled for the main workout while running overrides region state. Inside a
        /// region the pause is User if the player was user-disabled, otherwise VideoMusicRegion.
        /// Outside, play is tried, and a disabled setting becomes a User pause.
        /// </summary>
        public void PauseOrPlayMusicBasedOnInsideVideoMusicRegion(bool inMusicRegion)
        {
            if (MusicDisabledDuringMainWorkoutAndWorkoutModeIsRunning())
            {
                FeedFm?.Pause(PauseMusicType.TssStartingSoon);
                DismissFeedFmNotification();
                return;
            }

            if (inMusicRegion)
            {
                // PausedDisabled is kept as a User pause instead of being relabelled as a region
                // pause.
                var wasUserPaused = feedFm?.ActiveState == AudioPlayerState.PausedDisabled;
                FeedFm?.Pause(wasUserPaused ? PauseMusicType.User : PauseMusicType.VideoMusicRegion);
                DismissFeedFmNotification();
            }
            else
            {
                var didPlayFeedFmPlayer = PlayWorkoutAudioServicePlayerIfEnabled();
                if (!didPlayFeedFmPlayer)
                {
                    if (mediaSettings.HasDisabledFeedFmPlayback)
                    {
                        FeedFm?.Pause(PauseMusicType.User);
                    }
                }
            }
        }
        #endregion Events From ViewModels

        #region Audio Service Subscribers
        private IDisposable audioServiceWhenPlayStartedSub;
        private IDisposable audioServiceWhenStateChangedSub;
        private IDisposable audioServiceWhenSkipRequestedSub;
        private IDisposable whenStationOutOfMusicSub;
        private IDisposable workoutCrossedMusicRegionThresholdSub;
        private IDisposable consoleStateChangedSub;
        /// <summary>
        /// While set, play-start events are ignored and UpdateAudioTrack only fills an empty track.
        /// </summary>
        private bool musicWasInitializingWhenWarmupEnded;
        private void HandleSkipRequested(bool skipRequested)
        {
            // Only actual skip requests are reported, with the volume in percent and the runner's
            // id.
            if (skipRequested)
            {
                analytics?.InWorkoutMusicAction(WorkoutContainer?.Workout, AudioPlayerAction.SkipRequest, AudioPlayerType.FeedFm, this.LastMusicVolumeAsInt, WorkoutContainer?.WorkoutRunner?.WolfGeneratedId);
            }
        }

        /// <summary>
        /// Pauses or resumes at a region boundary. userExitingMusicRegion is computed before the
        /// flag is overwritten. On exit, with a known track, music enabled and not disabled for the
        /// main workout, play is requested again and the track notification is shown.
        /// </summary>
        private void HandleWhenMusicRegionThresholdCrossed(bool inMusicRegion)
        {
            if (!HasInitializedAudioService || !CurrentConsoleState.IsRunningState())
            {
                InsideVideoMusicRegion = false;
                return;
            }

            var userExitingMusicRegion = InsideVideoMusicRegion && !inMusicRegion;
            InsideVideoMusicRegion = inMusicRegion;

            PauseOrPlayMusicBasedOnInsideVideoMusicRegion(inMusicRegion);

            if (userExitingMusicRegion && this.AudioTrack != null && IsFeedFmEnabledInSettings && !MusicShouldBeDisabledInMainWorkout)
            {
                PlayWorkoutAudioServicePlayerIfEnabled();
                ShowFeedFmNotification();
            }
        }

        /// <summary>
        /// Availability and volume are updated before the new track is recorded; disposal or the
        /// initializing flag skips all of it.
        /// </summary>
        protected virtual async Task HandleAudioServicePlayStarted(AudioTrack track)
        {
            if (isDisposed || musicWasInitializingWhenWarmupEnded)
            {
                return;
            }

            UpdateMusicAvailability();

            await (VolumeControl?.UpdatePlayerVolumesFromSettingsAsync() ?? Task.CompletedTask);

            UpdateAudioTrack(track);
        }

        /// <summary>
        /// This is for the edge case where they download early and then start the ride directly
        /// afterwards from the workout details screen. The logic that causes this doesn't seem to want to work nicely. 
        /// If you die's, and then press start, while using FeedFM. Starting the workout will then trigger an unstable state for the music service that will result in the inability to initialize FeedFM. 
        /// You can also do this if you navigate away, and return to the screen. The Details page uses the SmartDownloadService, and it's in a weird state.
        /// </summary>        
        private void UpdateAudioTrack(AudioTrack track)
        {
            if (isDisposed || musicWasInitializingWhenWarmupEnded)
            {
                // While the flag is set, only the first track is kept and later ones are dropped.
                if (musicWasInitializingWhenWarmupEnded && AudioTrack == null)
                {
                    AudioTrack = track;
                }
                return;
            }

            AudioTrack = track;
        }
        #endregion

        #region Workout Music Interface/State Updates
        /// <summary>
        /// true resumes through PlayWorkoutAudioServicePlayerIfEnabled and, if play went ahead
        /// inside a region, records the user's override; false pauses as User and dismisses the
        /// notification.
        /// </summary>
        private void PauseOrResumeFeedFmPlayback(bool feedEnabled)
        {
            if (isDisposed)
            {
                return;
            }

            if (feedEnabled)
            {
                if (PlayWorkoutAudioServicePlayerIfEnabled())
                {
                    feedFmAnalyticsService.HandleUserStartedStoppedMusic(true);
                    if (InsideVideoMusicRegion)
                    {
                        UserStartedMusicDuringMusicRegion = true;
                    }

                }
            }
            else
            {
                this.FeedFm?.Pause(PauseMusicType.User);
                DismissFeedFmNotification();
                feedFmAnalyticsService.HandleUserStartedStoppedMusic(false);
            }
        }

        /// <summary>
        /// Returns false when disposed, disabled by the user, or in a live warmup state (the enum
        /// default or StationChangerStartingSoon, which also pauses as User). Otherwise it plays,
        /// or pauses for a region, and returns true; the notification is shown only when the player
        /// was not already playing.
        /// </summary>
        public bool PlayWorkoutAudioServicePlayerIfEnabled()
        {
            if (isDisposed)
            {
                return false;
            }

            if (mediaSettings.HasDisabledFeedFmPlayback)
            {
                return false;
            }

            if (this.FeedFm is not null)
            {
                var oldState = FeedFm.ActiveState;

                if (LiveWorkoutMusicState == default(LiveWorkoutMusicState) || LiveWorkoutMusicState == LiveWorkoutMusicState.StationChangerStartingSoon)
                {
                    fenreVio.Logger.Log.Trace("Audio", "Trying to play music while still in warm-up of a live workout.");
                    FeedFm.Pause(PauseMusicType.User);
                    return false;
                }

                // workout wants to play, but it's in music region
                if (InsideVideoMusicRegion)
                {
                    fenreVio.Logger.Log.Trace("Audio", "Workout in VMR, Calling Temporary Pause on FeedFm");
                    FeedFm.Pause(PauseMusicType.VideoMusicRegion);
                }
                else
                {
                    fenreVio.Logger.Log.Trace("Audio", "Calling Play on FeedFm");
                    FeedFm.Play();
                    if (oldState != AudioPlayerState.Playing)
                    {
                        fenreVio.Logger.Log.Trace("Audio", $"Showing notification for ${AudioTrack}");
                        ShowFeedFmNotification();
                    }
                }
            }

            feedFmAnalyticsService.HandleUserStartedStoppedMusic(true);

            return true;
        }

        /// <summary>
        /// Posts a track notification unless there is no track, container or runner, the workout is
        /// not applicable for music outside warmup and cooldown, or the last notification is still
        /// up for a track with the same metadata.
        /// </summary>
        public bool ShowFeedFmNotification()
        {
            if (isDisposed)
            {
                return false;
            }

            // No track available - no notification
            if (AudioTrack is null)
            {
                Log.Error("Audio", "Attempted to show notification for a null AudioTrack");
                return false;
            }

            var container = WorkoutContainer;
            if (container is null)
            {
                fenreVio.Logger.Log.Error("Audio", $"Attempted to show Feed.fm notification for {AudioTrack} but {nameof(WorkoutContainer)} was null.");
                return false;
            }

            var hasWorkoutNotApplicableForMusic = FeedFmNativeStationService.WorkoutNotApplicableForMusic(container.Workout);

            var runner = container.WorkoutRunner;
            if (runner == null)
            {
                fenreVio.Logger.Log.Error("Audio", $"Attempted to show Feed.fm notification for {AudioTrack} but workoutRunner was null.");
                return false;
            }

            var shouldShowNotification = runner.HasStartedWarmUp || runner.HasStartedCoolDown;

            if (!shouldShowNotification && hasWorkoutNotApplicableForMusic)
            {
                return false;
            }

            // Don't show the same notification - so First check if previous was dismissed.
            var previousNotificationDismissed = previousFeedFmNotification?.Dismissed ?? true;

            // If it wasn't dismissed, check for the same notification has been shown, then move on
            if (!previousNotificationDismissed)
            {
                if (AudioTrack.IsMetadataEqual(previousFeedFmNotification?.AudioTrack, AudioTrack))
                {
                    return false;
                }
            }

            // Remembered so the next call can detect a repeat.
            var newData = new FeedFmNotificationData(AudioTrack);

            inAppNotificationService?.Post(newData);
            previousFeedFmNotification = newData;

            return true;
        }

        public void DismissFeedFmNotification()
        {
            Log.Trace("Audio", "Dismissing Feed.FM notification");
            // Dismisses every notification of this type, not only the last one posted.
            inAppNotificationService?.DismissAll(typeof(FeedFmNotificationData));
        }

        /// <summary>
        /// Use this only if FeedFm is disposed and could be null.
        /// </summary>
        /// <returns>The track.</returns>
        private AudioTrack TryGetLastTrackFromAudioServiceHistory()
        {
            return this.FeedFm?.PlayHistory?.LastOrDefault();
        }
        #endregion

        #region Logic
        private bool MusicDisabledDuringMainWorkoutAndWorkoutModeIsRunning()
        {
            // Region-only workouts, or a mix that disables music in the main workout, keep music
            // paused only while the console is in a running state.
            return (WorkoutRegions.IsEntirelyWithinMusicRegion || MusicShouldBeDisabledInMainWorkout) && CurrentConsoleState.IsRunningState();
        }

        public bool WorkoutUsingBlankFeedFmMix()
        {
            if (WorkoutHasFeedFmMix)
            {
                // __** The Workout Station Model and Mixes can never be null if WorkoutHasFeedFmMix returns true **__
                return string.IsNullOrWhiteSpace(this.FeedFmStations?.PrimarySpecialtyStation()?.StationId);
            }
            return false;
        }
        #endregion

        #region Cleanup

        private IDisposable messageTokenFeedFmToggled;
        private bool isDisposed;

        /// <summary>
        /// Drops every per-setup subscription and nulls the fields, so a second call does nothing.
        /// The FeedFm error subscription and the messenger token are not part of this set.
        /// </summary>
        private void CleanUpAudioServiceSubscribers()
        {
            feedFmPlayerReadySub?.Dispose();
            feedFmPlayerReadySub = null;
            feedFmPlayerStationChangedSub?.Dispose();
            feedFmPlayerStationChangedSub = null;
            feedFmStationChangeAutoPlay?.Dispose();
            feedFmStationChangeAutoPlay = null;
            whenStationOutOfMusicSub?.Dispose();
            whenStationOutOfMusicSub = null;
            feedFmPlaybackQueuedSub?.Dispose();
            feedFmPlaybackQueuedSub = null;
            consoleStateChangedSub?.Dispose();
            consoleStateChangedSub = null;
            audioServiceWhenPlayStartedSub?.Dispose();
            audioServiceWhenPlayStartedSub = null;
            audioServiceWhenSkipRequestedSub?.Dispose();
            audioServiceWhenSkipRequestedSub = null;
            workoutCrossedMusicRegionThresholdSub?.Dispose();
            workoutCrossedMusicRegionThresholdSub = null;
        }

        #endregion
    }
}
