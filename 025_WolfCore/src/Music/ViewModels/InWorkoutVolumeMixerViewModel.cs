/*
 * Backs an in-workout volume mixer with music, trainer and system sliders, and keeps them in step
 * with the media service, stored settings and the console's own volume. The constructor subscribes
 * to console running state and FeedFm player state, then registers the change handlers tied by
 * [DependsOn] to MusicVolume, TrainerVolume, SystemVolumeFromSlider and IsConsoleRunning. Init
 * loads labels and starting values and, on built-in or strength-mirror devices, shows the system
 * slider and listens for console volume changes. Each slider's Touched/Released pair brackets a
 * drag: touching sets a sliding flag and publishes a changed message, and releasing commits
 * volumes, logs analytics and publishes a released message. DoClose commits volumes and then
 * disposes every subscription.
 */
using System;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Akavache;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Util;
using fenreVio.Mathematics;
using MathNet.Numerics;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using Shire.Core.Ble.Headphone;
using Shire.Core.Extensions;
using Shire.Core.Music.FeedFm;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.Services;
using Shire.Core.Util;
using Pelrenia.Core;
using Pelrenia.Core.Console;
using Pelrenia.Core.Facades;
using Pelrenia.Core.Util;
using Wolf.Core.Analytics;
using Wolf.Core.Media;
using Wolf.Core.Media.Analytics;
using Wolf.Core.Media.Services;
using Wolf.Core.Services;
using Wolf.Core.Services.Platform;
using Wolf.Core.Services.WorkoutContainer;
using Wolf.Core.Util;
using Wolf.Core.ViewModels;
using static Shire.Core.Extensions.WorkoutExtensions;
using static Wolf.Core.Resources.AppStrings;

namespace Wolf.Core.Music.ViewModels
{
    public class InWorkoutVolumeMixerViewModel : BaseViewModel
    {
        /// <summary>
        /// Cache keys under which the volume in effect before a mute toggle is saved; nameof makes
        /// each key string equal to the constant's own name.
        /// </summary>
        private const string Tag = "Music";
        private const string PreMuteMusicVolumeKey = nameof(PreMuteMusicVolumeKey);
        private const string PreMuteTrainerVolumeKey = nameof(PreMuteTrainerVolumeKey);
        private const string PreMuteSystemVolumeKey = nameof(PreMuteSystemVolumeKey);
        
        /// <summary>
        /// Payload for the AnimateVisibility interaction: the target visibility, a completion
        /// source the receiver completes when the animation ends, and a cancellation token.
        /// </summary>
        public class VisibilityAnimationRequest
        {
            public readonly bool Visible;
            public readonly TaskCompletionSource<object> Tcs;
            public readonly CancellationToken Token;

            public VisibilityAnimationRequest(bool visible, TaskCompletionSource<object> tcs, CancellationToken token)
            {
                Visible = visible;
                Tcs = tcs;
                Token = token;
            }
        }
        
        public const int SecondsToKeepAliveAfterInteraction = 15;
        /// <summary>
        /// Level restored when unmuting the system slider if no pre-mute value can be read from the
        /// cache.
        /// </summary>
        private const float DefaultSystemVolume = 0.25f;
        
        /// <summary>
        /// Makes UpdateMusicVolumeAvailability load the stored music volume only the first time the
        /// music slider becomes visible.
        /// </summary>
        private bool hasSetInitialMusicVolume;
        /// <summary>
        /// While true, console volume reports are ignored and UpdateSystemVolume leaves
        /// SystemVolume unsnapped, so an in-progress drag is not overwritten.
        /// </summary>
        private bool isUserSlidingSystemVolume;
        private bool isUserSlidingTrainerVolume;
        private bool isUserSlidingMusicVolume;
        /// <summary>
        /// Raised only inside CheckToAdjustSystemVolume so that lifting the system value to match
        /// music or trainer does not make UpdateSystemVolume rescale those same volumes.
        /// </summary>
        private bool ignoreSystemVolumeSliderUpdate;
        /// <summary>
        /// Subscriptions held for the lifetime of the view model; Dispose releases and nulls each
        /// one.
        /// </summary>
        private IDisposable musicTracksLoadedSub, timerTickSub, dismissTimerSub, volumeMetricSub, 
            consoleStateSub, feedFmServiceStateChanged, musicVolumeChanged;
        /// <summary>
        /// Time of the last system volume sent to the console; unforced UpdateSystemVolume calls
        /// within 200 ms of it are dropped.
        /// </summary>
        private DateTime lastSystemVolumeTouchTime = DateTime.UtcNow;
        
        private readonly IMediaService mediaService;
        private readonly IVolumeFacade volumeFacade;
        private readonly IBlobCacheService blobCacheService;
        private readonly IMainThreadSchedulerService schedulerService;
        private readonly HeadphoneConnectionHelperBase headphoneConnectionHelper;
        private readonly IOverlayNotifier overlayNotifier;
        private readonly IMediaSettings mediaSettings;
        private readonly IWolfAnalytics analytics;
        private readonly IMvxMessenger mvxMessenger;
        private readonly IPlatformMediaVolumeService platformMediaVolumeService;
        private readonly IFeedFmAnalyticsService feedFmAnalyticsService;
        private readonly IFeedFmMuteDisablingService feedFmMuteDisablingService;

        private readonly MvxInteraction<VisibilityAnimationRequest> _animateVisibility = new MvxInteraction<VisibilityAnimationRequest>();

        public IMvxInteraction<VisibilityAnimationRequest> AnimateVisibility => _animateVisibility;
        /// <summary>
        /// True only when the music service exposes a muted-behavior object, letting the view offer
        /// mute behavior on the bar.
        /// </summary>
        public bool AllowMuteBehaviorOnVolumeBar => mediaService?.Music?.MusicVolumeMutedBehavior != null;
        public readonly INC<bool> IsConsoleRunning = new NC<bool>();
        public readonly INC<float> MusicVolume = new NC<float>(0);
        public readonly INC<string> MusicVolumeLabel = new NC<string>();
        public readonly INC<float> TrainerVolume = new NC<float>(0);
        public readonly INC<string> TrainerVolumeLabel = new NC<string>();
        public readonly INC<float> SystemVolume = new NC<float>(0);
        public readonly INC<string> SystemVolumeLabel = new NC<string>();
        /// <summary>
        /// Value bound to the system slider; its handler copies it into SystemVolume, which console
        /// reports and the mute toggle also write.
        /// </summary>
        public readonly INC<float> SystemVolumeFromSlider = new NC<float>(0);
        public readonly INC<bool> DisableMusicVolume = new NC<bool>();
        public readonly INC<bool> ShowMusicVolume = new NC<bool>();
        public readonly INC<bool> ShowTrainerVolume = new NC<bool>();
        public readonly INC<bool> ShowSystemVolume = new NC<bool>();
        /// <summary>
        /// Each read of these properties builds a new command object.
        /// </summary>
        public ICommand MusicMuteToggled => new MvxAsyncCommand(DoMuteMusic);
        public ICommand TrainerMuteToggled => new MvxAsyncCommand(DoMuteTrainer);
        public ICommand SystemMuteToggled => new MvxAsyncCommand(DoMuteSystem);

        /// <summary>
        /// On a built-in device with headphones the system slider scales the app's music and
        /// trainer volumes instead of a device or console volume.
        /// </summary>
        private bool IsBuiltinWithHeadphonesConnected => deviceInfo.IsBuiltIn && headphoneConnectionHelper.IsConnected();

        /// <summary>
        /// Fallback text sent to analytics when no workout runner id is available.
        /// </summary>
        private string WolfWorkoutInstanceId => workoutSettings?.WorkoutContainer?.WorkoutRunner?.WolfGeneratedId ?? "Workout Instance Unavailable";

        /// <summary>
        /// Hides the base property with a typed view; it is null when the base data is any other
        /// type.
        /// </summary>
        private new MusicControlsInitializationData ArbitraryData => base.ArbitraryData as MusicControlsInitializationData;

        public InWorkoutVolumeMixerViewModel(ILocalSettings localSettings, IBlobCacheService blobCacheService, IMainThreadSchedulerService schedulerService,
            HeadphoneConnectionHelperBase headphoneConnectionHelper,
            IOverlayNotifier overlayNotifier, IMediaService mediaService, IVolumeFacade volumeFacade, IMediaSettings mediaSettings, 
            IWolfAnalytics analytics = null, IMvxMessenger mvxMessenger = null, IPlatformMediaVolumeService platformMediaVolumeService = null,
            IFeedFmAnalyticsService feedFmAnalyticsService = null, IFeedFmMuteDisablingService feedFmMuteDisablingService = null)
            : base(localSettings)
        {
            // The finally block makes sure change handlers are registered even if any subscription
            // step throws.
            try
            {
                this.blobCacheService = blobCacheService;
                this.schedulerService = schedulerService;
                this.headphoneConnectionHelper = headphoneConnectionHelper;
                this.overlayNotifier = overlayNotifier;
                this.mediaService = mediaService;
                this.mediaSettings = mediaSettings;
                this.analytics = analytics;
                this.mvxMessenger = mvxMessenger;
                this.volumeFacade = volumeFacade;
                this.platformMediaVolumeService = platformMediaVolumeService;
                this.feedFmAnalyticsService = feedFmAnalyticsService;
                this.feedFmMuteDisablingService = feedFmMuteDisablingService;

                // Snapshot of the current console state; the subscription below keeps the flag
                // current afterwards.
                IsConsoleRunning.Value = currentConsoleService?.ActiveConsole?.LatestBasicInfo?.CurrentState.IsRunningState() == true;
                consoleStateSub = currentConsoleService?.ActiveConsole?.WhenStateChanged
                    .SubscribeWithErrorLogging(sc => IsConsoleRunning.Value = sc.Current.IsRunningState());

                feedFmServiceStateChanged?.Dispose();
                // Translates FeedFm player states into MusicState and routes them to the handler
                // that enables or disables the music slider; stays null when there is no FeedFm
                // player.
                feedFmServiceStateChanged = mediaService.Music.FeedFm?.WhenPlayerStateChanged.Select(FeedFmExtensions.ToMusicState).SubscribeWithErrorLogging(HandleAudioServiceStateChanges);

                // The external volume stream is followed only when that service exists and is
                // enabled.
                if (feedFmMuteDisablingService != null && feedFmMuteDisablingService.IsEnabled)
                {
                    musicVolumeChanged = feedFmMuteDisablingService.MusicVolumeChanged
                        .SubscribeWithErrorLogging(OnFeedFmMuteDisablingServiceMusicVolumeChanged);
                }
            }
            finally
            {
                RegisterChangeHandlers();
            }
        }

        /// <summary>
        /// Ignores the pushed value and reloads the stored music volume; assigning MusicVolume then
        /// runs MusicVolumeChanged, which applies it to the player.
        /// </summary>
        private void OnFeedFmMuteDisablingServiceMusicVolumeChanged(float obj)
        {
            MusicVolume.Value = mediaSettings.MusicVolume;
        }

        public async Task Init()
        {
            // All initial loading runs inside Task.Run, so the awaiting caller resumes only after
            // values and subscriptions are set.
            await Task.Run(() =>
            {
                var workoutContainer = workoutSettings.WorkoutContainer;
                MusicVolumeLabel.Value = music_volume;
                TrainerVolumeLabel.Value = trainer_volume;
                SystemVolumeLabel.Value = master_volume;
                TrainerVolume.Value = mediaSettings.TrainerVolume;
                // Called directly so the stored trainer volume reaches the video player now, not
                // only on the next slider change.
                TrainerVolumeChanged();
                // The trainer slider is offered only for video workouts while the console state is
                // not Emptied.
                ShowTrainerVolume.Value = workoutContainer?.Workout?.IsVideoWorkout() == true &&
                                          currentConsoleService?.ActiveConsole?.LatestBasicInfo?.CurrentState !=
                                          ConsoleState.Emptied;
                UpdateMusicVolumeAvailability();

                // Devices that are neither built-in nor a strength mirror return here, so they
                // never show the system slider or subscribe to volume changes.
                if (!deviceInfo.IsBuiltIn && !IsStrengthMirror)
                    return;

                ShowSystemVolume.Value = true;
                
                if (IsBuiltinWithHeadphonesConnected)
                {
                    // With headphones the system level starts at the louder of the two app
                    // volumes, e.g. trainer 0.4 and music 0.7 give 0.7.
                    SystemVolume.Value = Math.Max(TrainerVolume.Value, MusicVolume.Value);
                }
                else if (IsStrengthMirror)
                {
                    // Strength mirror reads the platform media volume; if none is available
                    // SystemVolume keeps its starting 0.
                    float? volume = platformMediaVolumeService?.GetPlatformMediaVolume();

                    if (volume != null)
                    {
                        SystemVolume.Value = volume.Value;
                    }
                }
                else
                {
                    // Otherwise the physical console's 0–100 volume is scaled to a fraction, e.g.
                    // 60 becomes 0.6; a missing reading gives 0.
                    SystemVolume.Value = (currentConsoleService?.PhysicalConsole?.LatestBasicInfo?.Volume ?? 0) / 100f;
                }

                // Subscribed only after the starting value is set, so later console reports
                // replace it.
                volumeMetricSub = volumeFacade
                    .ObserveVolumeChanges()
                    .SubscribeWithErrorLogging(WhenConsoleVolumeChanged);
            });
        }

        public override Task OnViewShown()
        {
            ArbitraryData?.OnAppear?.Invoke();
            // Reports to FeedFm analytics that the mixer was opened.
            feedFmAnalyticsService.HandleUserOpenedDismissedVolumeMixer(true);
            return base.OnViewShown();
        }

        /// <summary>
        /// Order matters: the dismiss callback and base close run first, then volumes are committed
        /// and subscriptions disposed.
        /// </summary>
        protected override void DoClose()
        {
            ArbitraryData?.OnDismiss?.Invoke();
            base.DoClose();
            CommitVolumeLevelsToStorage();
            Dispose();
        }

        /// <summary>
        /// Only trainer and music levels are persisted here; the system level goes to the console
        /// or platform instead.
        /// </summary>
        private void CommitVolumeLevelsToStorage()
        {
            mediaSettings.CommitTrainerVolumeToStorage();
            mediaSettings.CommitMusicVolumeToStorage();
        }

        /// <summary>
        /// Clamps to 0–1 and applies it, then compares the muted flag before and after the set to
        /// log transitions, e.g. muted before and 0.3 now logs MusicUnMuted at 30 percent.
        /// Analytics is resolved from the Mvx container each time rather than taken from the
        /// injected field.
        /// </summary>
        [DependsOn(nameof(MusicVolume))]
        public void MusicVolumeChanged()
        {
            bool wasMuted = mediaSettings.MusicVolumeMuted;
            float volume = MathUtils.Clamp(MusicVolume.Value, 0f, 1f);
            mediaService.SetMusicVolume(volume);

            if (MvvmCross.Platform.Mvx.TryResolve(out IWolfAnalytics analytics))
            {
                int volumePercent = (int) MathUtils.Clamp(volume * 100, 0, 100);
                var booking = workoutSettings?.WorkoutContainer?.Workout;

                if (wasMuted && !mediaSettings.MusicVolumeMuted)
                {
                    analytics.InWorkoutMusicAction(booking, AudioPlayerAction.MusicUnMuted, mediaService.Music.ActivePlayerType, volumePercent, WolfWorkoutInstanceId);
                }
                else if (!wasMuted && mediaSettings.MusicVolumeMuted)
                {
                    analytics.InWorkoutMusicAction(booking, AudioPlayerAction.MusicMuted, mediaService.Music.ActivePlayerType, volumePercent, WolfWorkoutInstanceId);
                }
            }
        }

        [DependsOn(nameof(TrainerVolume))]
        public void TrainerVolumeChanged()
        {
            // Unlike music, the post-change mute state is inferred from the new value being zero
            // because the video volume is set only at the end.
            bool wasMuted = mediaSettings.TrainerVolumeMuted;
            float newVal = MathUtils.Clamp(TrainerVolume.Value, 0f, 1f);
            // Any positive value, however small, counts as not muted.
            bool isNewValueZero = newVal < float.Epsilon;
            
            if (MvvmCross.Platform.Mvx.TryResolve(out IWolfAnalytics analytics))
            {
                int volumePercent = (int) MathUtils.Clamp(newVal * 100, 0, 100);
                var booking = workoutSettings?.WorkoutContainer?.Workout;

                if (wasMuted && !isNewValueZero)
                {
                    analytics.InWorkoutMusicAction(booking, AudioPlayerAction.TrainerUnMuted, mediaService.Music.ActivePlayerType, volumePercent, WolfWorkoutInstanceId);
                }
                else if (!wasMuted && isNewValueZero)
                {
                    analytics.InWorkoutMusicAction(booking, AudioPlayerAction.TrainerMuted, mediaService.Music.ActivePlayerType, volumePercent, WolfWorkoutInstanceId);
                }
            }
            
            // The video volume is applied on the main thread after analytics has read the old
            // muted flag.
            InvokeOnMainThread(() => mediaService.SetVideoVolume(newVal));
        }

        /// <summary>
        /// With headphones, when the system level sits at 0 and a released music or trainer value
        /// is positive, the system value and its slider are lifted to that value, e.g. music
        /// released at 0.4 sets both to 0.4.
        /// </summary>
        private void CheckToAdjustSystemVolume(float volume)
        {
            if (!IsBuiltinWithHeadphonesConnected)
                return;
            
            if (volume > 0 && SystemVolume.Value.AlmostEqual(0))
            {
                ignoreSystemVolumeSliderUpdate = true;
                SystemVolume.Value = volume;
                SystemVolumeFromSlider.Value = volume;
                ignoreSystemVolumeSliderUpdate = false;
            }
        }

        /// <summary>
        /// Marks the music drag as started and tells listeners the mixer is being used.
        /// </summary>
        public void MusicVolumeTouched()
        {
            isUserSlidingMusicVolume = true;
            mvxMessenger?.Publish(new InWorkoutVolumeMixerVolumeChangedMessage(this));
        }

        /// <summary>
        /// Persists the dragged value, may lift a zero system level, and reports the percent
        /// truncated by the cast, e.g. 0.456 gives 45.
        /// </summary>
        public void MusicVolumeReleased()
        {
            isUserSlidingMusicVolume = false;
            CommitVolumeLevelsToStorage();
            CheckToAdjustSystemVolume(MusicVolume.Value);

            float musicVolumePercent = MathUtils.Clamp(MusicVolume.Value * 100, 0, 100);

            feedFmAnalyticsService.HandleVolumeChange((int)musicVolumePercent, VolumeChangeLocation.Slider, VolumeChangeType.Music, VolumeChangeSource.Mixer);
            mvxMessenger?.Publish(new InWorkoutVolumeMixerVolumeReleasedMessage(this));
        }

        public void TrainerVolumeTouched()
        {
            isUserSlidingTrainerVolume = true;
            mvxMessenger?.Publish(new InWorkoutVolumeMixerVolumeChangedMessage(this));
        }

        public void TrainerVolumeReleased()
        {
            isUserSlidingTrainerVolume = false;
            CommitVolumeLevelsToStorage();
            CheckToAdjustSystemVolume(TrainerVolume.Value);
            float percent = MathUtils.Clamp(TrainerVolume.Value * 100, 0, 100);

            // An exact zero on release is logged as TrainerMuted with 0 percent.
            if (TrainerVolume.Value == 0)
            {
                var booking = workoutSettings.WorkoutContainer?.Workout;
                analytics.InWorkoutMusicAction(booking, AudioPlayerAction.TrainerMuted, mediaService.Music.ActivePlayerType, 0, WolfWorkoutInstanceId);
            }
            
            feedFmAnalyticsService.HandleVolumeChange((int)percent, VolumeChangeLocation.Slider, VolumeChangeType.Trainer, VolumeChangeSource.Mixer);
            mvxMessenger?.Publish(new InWorkoutVolumeMixerVolumeReleasedMessage(this));
        }

        public void SystemVolumeTouched()
        {
            isUserSlidingSystemVolume = true;
            mvxMessenger?.Publish(new InWorkoutVolumeMixerVolumeChangedMessage(this));
        }

        /// <summary>
        /// The sliding flag is cleared before the forced update so the final value is snapped to
        /// tens and sent even within the 200 ms throttle window.
        /// </summary>
        public void SystemVolumeReleased()
        {
            CommitVolumeLevelsToStorage();
            isUserSlidingSystemVolume = false;
            UpdateSystemVolume(force: true);

            var booking = workoutSettings.WorkoutContainer?.Workout;
            float percent = MathUtils.Clamp(SystemVolume.Value * 100, 0, 100);

            feedFmAnalyticsService.HandleVolumeChange((int)percent, VolumeChangeLocation.Slider, VolumeChangeType.Master, VolumeChangeSource.Mixer);
            
            // Zero logs SystemMuted; otherwise, if the stored music volume is zero, a non-zero
            // system level logs SystemUnMuted.
            if (percent < float.Epsilon)
            {
                analytics.InWorkoutMusicAction(booking, AudioPlayerAction.SystemMuted, mediaService.Music.ActivePlayerType, (int)percent, WolfWorkoutInstanceId);
            }
            else if (mediaSettings.MusicVolume < float.Epsilon && percent > float.Epsilon)
            {
                analytics.InWorkoutMusicAction(booking, AudioPlayerAction.SystemUnMuted, mediaService.Music.ActivePlayerType, (int)percent, WolfWorkoutInstanceId);
            }

            mvxMessenger?.Publish(new InWorkoutVolumeMixerVolumeReleasedMessage(this));
        }

        /// <summary>
        /// Copies the slider into SystemVolume, maps old and new values with SystemVolumeHelper so
        /// the platform service can raise the device volume if it needs to, then applies it through
        /// the throttled path.
        /// </summary>
        [DependsOn(nameof(SystemVolumeFromSlider))]
        private void SystemVolumeFromSliderChanged()
        {
            var lastVal = SystemVolume.Value;
            SystemVolume.Value = SystemVolumeFromSlider.Value;

            int currentVolume = SystemVolumeHelper.MapVolume(SystemVolume.Value);
            int previousVolume = SystemVolumeHelper.MapVolume(lastVal);
            
            platformMediaVolumeService.IncreaseVolumeIfNeeded(deviceInfo.IsBuiltIn, headphoneConnectionHelper.IsConnected(), previousVolume, currentVolume);
            
            UpdateSystemVolume();
        }

        /// <summary>
        /// Rounds to the nearest ten percent, e.g. 0.47 becomes 50, then either rescales music and
        /// trainer (headphones) or sends the level to the console. Only the console path updates
        /// the throttle time.
        /// </summary>
        private void UpdateSystemVolume(bool force = false)
        {
            if (ignoreSystemVolumeSliderUpdate)
                return;

            var now = DateTime.UtcNow;

            if (now - lastSystemVolumeTouchTime < TimeSpan.FromMilliseconds(200) && !force)
                return;

            int percent = MathUtils.RoundToNearest(SystemVolume.Value * 100, 10);

            if (IsBuiltinWithHeadphonesConnected)
            {
                SetTrainerAndMusicVolumes(percent);
            }
            else
            {
                lastSystemVolumeTouchTime = now;
                SystemVolumeHelper.UpdateVolumeLevel(
                    currentConsoleService, deviceInfo, workoutSettings, percent, force);
            }

            // While dragging, the value stays where the slider put it; otherwise it is snapped to
            // the rounded percent.
            if (!isUserSlidingSystemVolume)
            {
                SystemVolume.Value = Convert.ToSingle(percent / 100.0);
            }
        }

        /// <summary>
        /// Both percents are captured before either volume is assigned, because assigning
        /// MusicVolume runs its handler. Example: system 50, music 80, trainer 20 gives music 0.5
        /// and trainer 50 × 0.25 = 12.5, rounded to 10, so 0.1.
        /// </summary>
        private void SetTrainerAndMusicVolumes(int systemPercent)
        {
            var musicPercent = MusicVolume.Value * 100f;
            var trainerPercent = TrainerVolume.Value * 100f;
            
            MusicVolume.Value = GetMusicTrainerVolumeFraction(systemPercent, musicPercent, trainerPercent);
            TrainerVolume.Value = GetMusicTrainerVolumeFraction(systemPercent, trainerPercent, musicPercent);
        }

        /// <summary>
        /// The louder channel takes the system percent and the quieter keeps its ratio to the
        /// louder; equal values both take the system percent. A zero channel stays 0, and a zero
        /// other channel makes the current one louder, so no division by zero occurs.
        /// </summary>
        public static float GetMusicTrainerVolumeFraction(int systemPercent, float currentPercent, float otherPercent)
        {
            if (currentPercent.AlmostEqual(0))
                return 0f;

            var v = currentPercent > otherPercent
                ? systemPercent
                : systemPercent * (currentPercent / otherPercent);

            return GetRoundedMusicTrainerVolumeFraction(v);
        }

        /// <summary>
        /// Rounds a percent to the nearest ten and returns it as a fraction, e.g. 73 becomes 70 and
        /// then 0.7.
        /// </summary>
        internal static float GetRoundedMusicTrainerVolumeFraction(float value)
        {
            int newVal = MathUtils.RoundToNearest(value, 10);
            double newPercent = newVal / 100.0;
            return Convert.ToSingle(newPercent);
        }

        /// <summary>
        /// The music slider is shown only when the workout has music; on the first such call the
        /// stored volume is loaded and applied explicitly.
        /// </summary>
        private void UpdateMusicVolumeAvailability()
        {
            ShowMusicVolume.Value = mediaService.Music.WorkoutHasMusic;

            if (!ShowMusicVolume.Value || hasSetInitialMusicVolume)
                return;
            
            MusicVolume.Value = Convert.ToSingle(mediaSettings.MusicVolume);
            MusicVolumeChanged();
            hasSetInitialMusicVolume = true;
        }

        /// <summary>
        /// Skipped while the user drags the system slider or the workout's volume interactor is
        /// processing changes. The console value is rounded to tens, e.g. 64 becomes 0.6, and with
        /// headphones music and trainer are reloaded from settings.
        /// </summary>
        private void WhenConsoleVolumeChanged(FitnessValueChange<int> metricChange)
        {
            if (isUserSlidingSystemVolume || workoutSettings?.WorkoutContainer?.InWorkoutSystemVolumeInteractor?.IsProcessingVolumeChanges == true)
                return;

            int rounded = MathUtils.RoundToNearest(metricChange.Current, 10);
            SystemVolume.Value = Convert.ToSingle(rounded / 100.0);

            if (IsBuiltinWithHeadphonesConnected)
            {
                TrainerVolume.Value = mediaSettings.TrainerVolume;
                MusicVolume.Value = mediaSettings.MusicVolume;
            }
        }

        /// <summary>
        /// Unmute fallbacks differ by channel: music 0.5, trainer 1, system DefaultSystemVolume.
        /// </summary>
        private Task DoMuteMusic()
        {
            return DoMuteVolume(MusicVolume, PreMuteMusicVolumeKey, 0.5f);
        }

        private Task DoMuteTrainer()
        {
            return DoMuteVolume(TrainerVolume, PreMuteTrainerVolumeKey);
        }

        /// <summary>
        /// SystemVolume has no change handler of its own here, so the forced update is what applies
        /// the toggled level.
        /// </summary>
        private async Task DoMuteSystem()
        {
            await DoMuteVolume(SystemVolume, PreMuteSystemVolumeKey, DefaultSystemVolume);
            UpdateSystemVolume(true);
        }

        /// <summary>
        /// A value within 0.01 of zero counts as muted and is restored from the cache, or from the
        /// default if the read fails; otherwise the current value is saved and the channel set to
        /// 0.
        /// </summary>
        private async Task DoMuteVolume(INC<float> volumeNotifyChange, string preMuteVolumeKey, float defaultVolume = 1)
        {
            if (volumeNotifyChange.Value.AlmostEqual(0, .01))
            {
                var lastVolume = await blobCacheService.LocalMachine.GetObject<float>(preMuteVolumeKey)
                    .Catch(Observable.Return(defaultVolume));
                volumeNotifyChange.Value = lastVolume;
            }
            else
            {
                await blobCacheService.LocalMachine.InsertObject(preMuteVolumeKey, volumeNotifyChange.Value);
                volumeNotifyChange.Value = 0;
            }
        }

        /// <summary>
        /// Re-evaluates the music slider when console running state changes, using FeedFm's current
        /// state or Stopped if there is no FeedFm player.
        /// </summary>
        [DependsOn(nameof(IsConsoleRunning))]
        protected void HandleAudioServiceActiveState()
        {
            HandleAudioServiceStateChanges(mediaService.Music.FeedFm?.ActiveState.ToMusicState() ?? MusicState.Stopped);
        }

        /// <summary>
        /// Applies only when FeedFm is in use. An Unknown or Stopped state while the console runs
        /// is reinterpreted by pause type: Workout becomes Slept and Video becomes Paused; other
        /// pause types are left as is.
        /// </summary>
        private void HandleAudioServiceStateChanges(MusicState playerState)
        {
            if (mediaService.Music?.IsUsingFeedFMService != true)
                return;
            
            if (playerState == MusicState.Unknown || playerState == MusicState.Stopped)
            {
                if (IsConsoleRunning.Value && mediaService.Music.FeedFm?.PauseType is { } pauseMusicType)
                {
                    switch (pauseMusicType)
                    {
                        case PauseMusicType.Workout:
                            playerState = MusicState.Slept;
                            break;
                        case PauseMusicType.Video:
                            playerState = MusicState.Paused;
                            break;
                    }
                }
            }

            // The music slider is disabled while music is paused or slept, or whenever FeedFm
            // playback has been disabled in settings.
            DisableMusicVolume.Value = playerState == MusicState.Paused || playerState == MusicState.Slept ||
                                       mediaSettings.HasDisabledFeedFmPlayback;
        }

        /// <summary>
        /// Each subscription is disposed and nulled, so a second call finds nothing to release;
        /// change handlers are unregistered after the base dispose.
        /// </summary>
        public override void Dispose()
        {
            musicTracksLoadedSub?.Dispose();
            musicTracksLoadedSub = null;
            timerTickSub?.Dispose();
            timerTickSub = null;
            dismissTimerSub?.Dispose();
            dismissTimerSub = null;
            volumeMetricSub?.Dispose();
            volumeMetricSub = null;
            consoleStateSub?.Dispose();
            consoleStateSub = null;
            feedFmServiceStateChanged?.Dispose();
            feedFmServiceStateChanged = null;
            
            musicVolumeChanged?.Dispose();
            musicVolumeChanged = null;
            
            base.Dispose();
            
            UnregisterChangeHandlers();
        }
        
        /// <summary>
        /// Published by each Touched method with this view model as sender.
        /// </summary>
        public class InWorkoutVolumeMixerVolumeChangedMessage : MvxMessage
        {
            public InWorkoutVolumeMixerVolumeChangedMessage(object sender) : base(sender)
            {
            }
        }
        
        /// <summary>
        /// Published at the end of each Released method after volumes are committed.
        /// </summary>
        public class InWorkoutVolumeMixerVolumeReleasedMessage : MvxMessage
        {
            public InWorkoutVolumeMixerVolumeReleasedMessage(object sender) : base(sender)
            {
            }
        }
    }
}
