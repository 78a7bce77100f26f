/*
 * Drives the in-workout volume mixer overlay, with music, trainer and master (system) volume
 * sliders, the current track, FeedFm player state, mute toggles and an auto-dismiss timer on
 * tablets. The constructor subscribes to headphone and console-state changes, and Init must then
 * run to set labels, start track polling or FeedFm subscriptions, and seed the starting volumes.
 * Slider touch and release handlers set per-slider sliding flags. These flags stop console volume
 * echoes from overwriting the slider, and they block closing while a drag is in progress. Master
 * volume either goes to the console or, on a built-in unit with headphones, is spread over music
 * and trainer volumes. Closing commits the volumes to settings and disposes every subscription.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows.Input;
using Akavache;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Util;
using fenreVio.Logger;
using fenreVio.Mathematics;
using fenreVio.Video;
using MathNet.Numerics;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using Shire.Core.Ble.Headphone;
using Shire.Core.Extensions;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.Services;
using Shire.Core.Util;
using Shire.Core.Util.Extensions;
using Pelrenia.Core;
using Pelrenia.Core.Console;
using Wolf.Core.Analytics;
using Wolf.Core.Media;
using Wolf.Core.Media.Analytics;
using Wolf.Core.Media.Services;
using Wolf.Core.Services;
using Wolf.Core.Util;
using Pelrenia.Core.Util;
using MvvmCross.Core.ViewModels;
using Shire.Core;
using Wolf.Core.Music.Stock;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.BluetoothDevicePicker;
using Wolf.Core.ViewModels.InWorkout;
using Wolf.Core.Services.Platform;
using Shire.Core.Music.FeedFm;
using Wolf.Core.Services.WorkoutContainer;

namespace Wolf.Core.Music.ViewModels
{
    public class InWorkoutMusicControlsViewModel : BaseViewModel
    {
        /// <summary>
        /// Log tag passed to Log.Error by the track info paths.
        /// </summary>
        private const string Tag = "Music";

        /// <summary>
        /// Blob cache keys under which DoMuteVolume saves each slider's level before muting, so
        /// that unmuting can restore it.
        /// </summary>
        private const string PreMuteMusicVolumeKey = "PreMuteMusicVolumeKey";
        private const string PreMuteTrainerVolumeKey = "PreMuteTrainerVolumeKey";
        private const string PreMuteSystemVolumeKey = "PreMuteSystemVolumeKey";

        /// <summary>
        /// Default auto-dismiss delay in seconds, used by UpdateDismissSub when the initialization
        /// data supplies no delay of its own.
        /// </summary>
        public const int SecondsToKeepAliveAfterInteraction = 15;
        /// <summary>
        /// Level restored when the master volume is unmuted and no saved pre-mute level can be read
        /// from the cache.
        /// </summary>
        private const float DefaultSystemVolume = 0.25f;

        /// <summary>
        /// The view handles these requests to run the show or hide fade.
        /// </summary>
        private readonly MvxInteraction<VisibilityAnimationRequest> _animateVisibility = new MvxInteraction<VisibilityAnimationRequest>();
        public IMvxInteraction<VisibilityAnimationRequest> AnimateVisibility => _animateVisibility;

        /// <summary>
        /// Carries one fade request to the view. A hide request includes Tcs, which
        /// DoCloseWithAnimation awaits before closing, while a show request passes null. Token lets
        /// a newer request cancel this one.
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

        /// <summary>
        /// Stays false until the first track lookup finishes (or a FeedFm track arrives), and until
        /// then UpdateMusicTrackInfo hides the track info.
        /// </summary>
        private bool hasLoaded;

        /// <summary>
        /// Ensures the stored music volume is loaded into MusicVolume only once, the first time the
        /// workout is found to have music.
        /// </summary>
        private bool hasSetInitialMusicVolume;

        /// <summary>
        /// Set from touch to release of each slider. While any of them is set, DoCloseWithAnimation
        /// will not close the mixer, and a set system flag makes console volume reports be ignored.
        /// </summary>
        private bool isUserSlidingSystemVolume;
        private bool isUserSlidingTrainerVolume;
        private bool isUserSlidingMusicVolume;

        /// <summary>
        /// Raised by CheckToAdjustSystemVolume for the short window in which it writes the master
        /// values, and UpdateSystemVolume returns without acting while it is set.
        /// </summary>
        private bool ignoreSystemVolumeSliderUpdate;

        private bool _isHeadphonesConnected;

        /// <summary>
        /// Tracks whether the active console is in a running state. HandleAudioServiceStateChanges
        /// uses it to tell pause reasons apart, and IsShowingBluetoothHeadphones uses it too.
        /// </summary>
        public readonly INC<bool> IsConsoleRunning = new NC<bool>();

        /// <summary>
        /// Volume values are fractions from 0 to 1, and the change handlers clamp them to that
        /// range before applying them.
        /// </summary>
        public readonly INC<float> MusicVolume = new NC<float>(0.0f);
        public readonly INC<string> MusicVolumeLabel = new NC<string>();

        public readonly INC<float> TrainerVolume = new NC<float>(0.0f);
        public readonly INC<string> TrainerVolumeLabel = new NC<string>();

        public readonly INC<float> SystemVolume = new NC<float>(0.0f);
        public readonly INC<string> SystemVolumeLabel = new NC<string>();
        /// <summary>
        /// Raw value from the master slider. It is copied into SystemVolume only while the user is
        /// sliding, so programmatic changes to it are ignored.
        /// </summary>
        public readonly INC<float> SystemVolumeFromSlider = new NC<float>(0.0f);

        /// <summary>
        /// Simplified player state for the view, produced by the second switch in
        /// HandleAudioServiceStateChanges.
        /// </summary>
        public readonly INC<MusicState> FeedFmMusicState = new NC<MusicState>(MusicState.Unknown);
        /// <summary>
        /// True when the music slider should be disabled, either because of a user or focus pause
        /// or because the user turned off FeedFm playback.
        /// </summary>
        public readonly INC<bool> DisableMusicVolume = new NC<bool>();

        public bool FeedFmEnabledByUser => !mediaSettings.HasDisabledFeedFmPlayback;

        public readonly INC<bool> ShowMusicVolume = new NC<bool>();
        public readonly INC<bool> ShowTrainerVolume = new NC<bool>();
        public readonly INC<bool> ShowSystemVolume = new NC<bool>();

        public readonly INC<bool> ShowTrackInfo = new NC<bool>();
        public readonly INC<string> Album = new NC<string>();
        public readonly INC<string> Artist = new NC<string>();
        public readonly INC<string> Song = new NC<string>();
        public readonly INC<AudioTrack> AudioTrack = new NC<AudioTrack>();

        private readonly IBlobCacheService blobCacheService;
        private readonly IMainThreadSchedulerService schedulerService;
        private readonly IPlatformMediaVolumeService platformMediaVolumeService;
        private readonly HeadphoneConnectionHelperBase headphoneConnectionHelper;
        private readonly IOverlayNotifier overlayNotifier;
        private readonly IMediaService mediaService;
        private readonly IMediaSettings mediaSettings;
        private readonly IWolfAnalytics analytics;
        private readonly IMvxMessenger messenger;
        private readonly IFeedFmAnalyticsService feedFmAnalyticsService;
        private readonly IFeedFmAvailabilityService feedFmAvailabilityService;

        /// <summary>
        /// Each subscription is disposed and nulled in Dispose. The Init subscriptions are disposed
        /// before being replaced, so a repeated Init does not stack them.
        /// </summary>
        private IDisposable musicTracksLoadedSub;
        private IDisposable timerTickSub;
        private IDisposable dismissTimerSub;
        private IDisposable volumeMetricSub;
        private IDisposable headphonesConnectedSub;
        private IDisposable consoleStateSub;
        private IDisposable feedFmTrackChangeSub;
        private IDisposable feedFmTrackUpdateSub;
        private IDisposable feedFmServiceStateChanged;

        /// <summary>
        /// Start of the 200 ms window that UpdateSystemVolume uses to throttle console updates. It
        /// starts at construction time and is only advanced when the master volume goes to the
        /// console.
        /// </summary>
        private DateTime lastSystemVolumeTouchTime = DateTime.UtcNow;

        public InWorkoutMusicControlsViewModel(
            ILocalSettings localSettings,
            IBlobCacheService blobCacheService,
            IMainThreadSchedulerService schedulerService,
            HeadphoneConnectionHelperBase headphoneConnectionHelper,
            IOverlayNotifier overlayNotifier,
            IMediaService mediaService,
            IMediaSettings mediaSettings,
            IWolfAnalytics analytics = null,
            IMvxMessenger messenger = null,
            IPlatformMediaVolumeService platformMediaVolumeService = null,
            IFeedFmAnalyticsService feedFmAnalyticsService = null,
            IFeedFmAvailabilityService feedFmAvailabilityService = null) : base(localSettings)
        {
            // The finally block makes sure the change handlers are registered even if setting up a
            // subscription throws.
            try
            {
                this.blobCacheService = blobCacheService;
                this.schedulerService = schedulerService;
                this.headphoneConnectionHelper = headphoneConnectionHelper;
                this.overlayNotifier = overlayNotifier;
                this.mediaService = mediaService;
                this.platformMediaVolumeService = platformMediaVolumeService;
                this.mediaSettings = mediaSettings;
                this.analytics = analytics;
                this.messenger = messenger;
                this.feedFmAnalyticsService = feedFmAnalyticsService;
                this.feedFmAvailabilityService = feedFmAvailabilityService;

                // Keeps IsHeadphonesConnected in step with connection events, and the next line
                // seeds it with the current state because events only report changes.
                headphonesConnectedSub = headphoneConnectionHelper?.OnConnected.Subscribe(connected => { { IsHeadphonesConnected = connected; } });
                IsHeadphonesConnected = headphoneConnectionHelper != null && headphoneConnectionHelper.IsConnected();

                // Seeds the running flag from the latest console info. A null console or null info
                // leaves it false, and the following subscription updates it on every state
                // change.
                IsConsoleRunning.Value = currentConsoleService?.ActiveConsole?.LatestBasicInfo?.CurrentState.IsRunningState() == true;
                consoleStateSub = currentConsoleService?.ActiveConsole?.WhenStateChanged.SubscribeWithErrorLogging(sc => { { IsConsoleRunning.Value = sc.Current.IsRunningState(); } });
            }
            finally
            {
                this.RegisterChangeHandlers();
            }
        }

        /// <summary>
        /// Picks between headphone and generic audio device wording for built-in club units and
        /// other units, and uses the activated text while a device is connected.
        /// </summary>
        [DependsOn(nameof(IsHeadphonesConnected))]
        public string HeadphonesButtonText => IsHeadphonesConnected
            ? IsBuiltInClubUnit
                ? AppStrings.headphones_button_activated_text.ToUpper()
                : AppStrings.audio_device_button_activated_text.ToUpper()
            : IsBuiltInClubUnit
                ? AppStrings.headphones_button_text.ToUpper()
                : AppStrings.audio_device_button_text.ToUpper();

        /// <summary>
        /// Used only as the player type reported with analytics events.
        /// </summary>
        private AudioPlayerType ActivePlayer => mediaService.Music.ActivePlayerType;
        /// <summary>
        /// Source of the audio position that is used to look up the current track in non-FeedFm
        /// workouts, and it may be null.
        /// </summary>
        private ICombinedAudioVideoPlayer AVPlayer => mediaService.Video?.PreBufferedVideoPlayer;

        /// <summary>
        /// Must run after construction and before the sliders are used. The body runs through
        /// Task.Run, so the code that touches the UI goes through InvokeOnMainThread.
        /// </summary>
        public async Task Init()
        {
            await Task.Run(() =>
            {
                MusicVolumeLabel.Value = AppStrings.music_volume;
                TrainerVolumeLabel.Value = AppStrings.trainer_volume;
                SystemVolumeLabel.Value = AppStrings.master_volume;

                musicTracksLoadedSub?.Dispose();
                // When the workout's music info changes, the code checks again whether the music
                // slider should show and refreshes the track info.
                musicTracksLoadedSub = workoutSettings.WorkoutContainer?.MusicInfoService?.WhenMusicInfoChanged?.SubscribeWithErrorLogging(async _ =>
                {
                    UpdateMusicVolumeAvailability();
                    UpdateMusicTrackInfo();
                });

                // FeedFm mixes are event driven, using play-start and player-state streams plus a
                // one-second track refresh. Other workouts poll the track once a second from the
                // video audio position.
                if (IsFeedFm)
                {
                    feedFmTrackChangeSub?.Dispose();
                    feedFmTrackChangeSub = mediaService.Music.FeedFm?.WhenPlayStarted.SubscribeWithErrorLogging(UpdateFeedFmTrack);
                    feedFmServiceStateChanged?.Dispose();
                    feedFmServiceStateChanged = mediaService.Music
                        .FeedFm?
                        .WhenPlayerStateChanged
                        .Select(FeedFmExtensions.ToMusicState)
                        .Subscribe(HandleAudioServiceStateChanges, HandleMusicServiceIssues);
                    feedFmTrackUpdateSub?.Dispose();
                    feedFmTrackUpdateSub = Observable
                        .Timer(TimeSpan.Zero, TimeSpan.FromSeconds(1)) // subscribes immediately so that it gets the current track, even if it hasn't changed
                        .Subscribe(_ => UpdateFeedFmTrack());
                    // Applies the player's current state at once instead of waiting for its next
                    // change.
                    HandleAudioServiceActiveState();
                }
                else
                {
                    timerTickSub?.Dispose();
                    timerTickSub = Observable.Interval(TimeSpan.FromSeconds(1), intervalScheduler).SubscribeWithErrorLogging(_ => UpdateMusicTrackInfo());
                }

                // Loads the stored trainer volume and pushes it to the video player through
                // TrainerVolumeChanged.
                TrainerVolume.Value = mediaSettings.TrainerVolume;
                TrainerVolumeChanged();
                UpdateMusicVolumeAvailability();
                // The trainer slider shows only for video workouts, when the console is not in its
                // Test state and retail demo mode is off.
                ShowTrainerVolume.Value = workoutSettings.WorkoutContainer?.Workout?.IsVideoWorkout() == true && currentConsoleService?.ActiveConsole?.LatestBasicInfo?.CurrentState != ConsoleState.Test && !localSettings.IsRetailDemoModeEnabled;

                // Started without awaiting, so Init can finish before the first track lookup does.
                Task.Run(UpdateMusicTrackInfo);

                // Only built-in units and strength mirrors get a master slider and console volume
                // updates, and everything below is skipped for other devices.
                if (!deviceInfo.IsBuiltIn && !IsStrengthMirror)
                    return;

                ShowSystemVolume.Value = true;

                // Seeds the master value from the sources that control it on each device: with
                // headphones it is the louder of the trainer and music volumes (for example 0.4
                // and 0.7 give 0.7), on a strength mirror it is the platform media volume if one
                // is returned, and otherwise it is the console's 0–100 volume divided by 100, or 0
                // when that volume is unknown.
                if (IsBuiltinWithHeadphonesConnected)
                    SystemVolume.Value = Math.Max(TrainerVolume.Value, MusicVolume.Value);
                else if (IsStrengthMirror)
                {
                    var volume = platformMediaVolumeService?.GetPlatformMediaVolume();
                    if (volume.HasValue)
                        SystemVolume.Value = volume.Value;
                }
                else
                    SystemVolume.Value = (currentConsoleService?.PhysicalConsole?.LatestBasicInfo?.Volume ?? 0) / 100f;

                // Console volume changes flow into WhenConsoleVolumeChanged, which drops them
                // while the user is dragging the master slider.
                volumeMetricSub = facadeFactoryDependencies
                    .VolumeFacade
                    .ObserveVolumeChanges()
                    .SubscribeWithErrorLogging(WhenConsoleVolumeChanged);
            });
        }

        /// <summary>
        /// Error handler of the FeedFm state subscription. It logs the exception and sends an
        /// analytics event with the current track and player state, falling back to Stopped when
        /// there is no FeedFm player.
        /// </summary>
        private void HandleMusicServiceIssues(Exception e)
        {
            Log.Error("Audio", $"FeedFM player state exception with message: {e.Message}. Current state: {mediaService.Music.FeedFm?.ActiveState}", e);
            analytics.InWorkoutMusicServiceIssue(workoutSettings?.WorkoutContainer?.Workout, AudioTrack?.Value, mediaService.Music.FeedFm?.ActiveState.ToMusicState() ?? MusicState.Stopped);
        }

        /// <summary>
        /// Marks the volume overlay as showing and starts the auto-dismiss timer. It cancels any
        /// running fade and asks the view to fade in, then runs the caller's OnAppear callback and
        /// reports that the mixer was opened.
        /// </summary>
        public override Task OnViewShown()
        {
            overlayNotifier.SetIsShowing(OverlayType.Volume, true);
            UpdateDismissSub();
            fadeAnimCts.Cancel();
            fadeAnimCts = new CancellationTokenSource();
            _animateVisibility.Raise(new VisibilityAnimationRequest(visible: true, tcs: null, token: fadeAnimCts.Token));
            ArbitraryData?.OnAppear?.Invoke();

            feedFmAnalyticsService.HandleUserOpenedDismissedVolumeMixer(true);

            return base.OnViewShown();
        }

        /// <summary>
        /// Order of the close steps: the caller's dismiss callback, then the base close, then
        /// saving the volumes, then clearing the overlay flag, and finally disposing all
        /// subscriptions through Dispose.
        /// </summary>
        protected override void DoClose()
        {
            ArbitraryData?.OnDismiss?.Invoke();
            base.DoClose();
            CommitVolumeLevelsToStorage();
            overlayNotifier.SetIsShowing(OverlayType.Volume, false);
            Dispose();
        }

        public IMvxAsyncCommand CloseWithAnimation => new MvxAsyncCommand(DoCloseWithAnimationFromView);

        /// <summary>
        /// Sends the analytics event for a user dismissal before the close starts.
        /// </summary>
        private async Task DoCloseWithAnimationFromView()
        {
            PostMixerDismissedAnalytics(dismissedByUser: true);
            await DoCloseWithAnimation();
        }

        /// <summary>
        /// Only dismissals by the user are reported, so the timer path's call with false sends
        /// nothing.
        /// </summary>
        private void PostMixerDismissedAnalytics(bool dismissedByUser)
        {
            if (!dismissedByUser)
                return;

            feedFmAnalyticsService.HandleUserOpenedDismissedVolumeMixer(false);
        }

        /// <summary>
        /// Returns without closing while any slider is being dragged. In that case the dismiss
        /// timer is not restarted until a release handler calls UpdateDismissSub.
        /// </summary>
        private async Task DoCloseWithAnimation()
        {
            if (isUserSlidingSystemVolume || isUserSlidingMusicVolume || isUserSlidingTrainerVolume)
                return;
            // Only tablets fade out, and other devices close straight away.
            if (!IsTablet)
            {
                DoClose();
                return;
            }
            fadeAnimCts.Cancel();
            fadeAnimCts = new CancellationTokenSource();
            var tcs = new TaskCompletionSource<object>();
            // The view completes tcs when the fade-out ends. A cancellation, for example when a
            // newer fade request replaces this one, is swallowed so that the mixer still closes.
            _animateVisibility.Raise(new VisibilityAnimationRequest(visible: false, tcs: tcs, token: fadeAnimCts.Token));
            try
            {
                await tcs.Task;
            }
            catch (OperationCanceledException) { }

            DoClose();
        }

        /// <summary>
        /// Persists trainer and music volumes, and also the system volume on a strength mirror. It
        /// runs on every slider release and on close.
        /// </summary>
        private void CommitVolumeLevelsToStorage()
        {
            mediaSettings.CommitTrainerVolumeToStorage();
            mediaSettings.CommitMusicVolumeToStorage();

            if (deviceInfo.IsStrengthMirror)
            {
                mediaSettings.CommitStrengthMirrorSystemVolumeToStorage();
            }
        }

        /// <summary>
        /// Clamps the value to 0..1 and applies it through the media service. The muted flag is
        /// read before SetMusicVolume so that a move from muted to unmuted can be detected. In that
        /// case an unmute event is sent with the volume as a whole percent, for example 0.37
        /// becomes 37. Analytics is resolved from Mvx here, not taken from the injected field, and
        /// nothing is sent if none is registered.
        /// </summary>
        [DependsOn(nameof(MusicVolume))]
        public void MusicVolumeChanged()
        {
            var wasMuted = mediaSettings.MusicVolumeMuted;
            var volume = MathUtils.Clamp(MusicVolume.Value, 0, 1);
            mediaService.SetMusicVolume(volume);

            if (wasMuted && !mediaSettings.MusicVolumeMuted && Mvx.TryResolve<IWolfAnalytics>(out var analytics))
            {
                var intVolume = volume * 100;
                analytics.InWorkoutMusicAction(workoutSettings.WorkoutContainer.Workout, AudioPlayerAction.MusicUnMuted, ActivePlayer, (int)intVolume, WolfWorkoutInstanceId);
            }
        }

        /// <summary>
        /// Compares the stored trainer volume with the new clamped value, so only a change from
        /// below float.Epsilon to above it counts as an unmute. The video volume is set on the main
        /// thread.
        /// </summary>
        [DependsOn(nameof(TrainerVolume))]
        public void TrainerVolumeChanged()
        {
            var oldVal = mediaSettings.TrainerVolume;
            var newVal = MathUtils.Clamp(TrainerVolume.Value, 0, 1);
            if (oldVal < float.Epsilon && newVal > float.Epsilon && Mvx.TryResolve<IWolfAnalytics>(out var analytics))
            {
                var intVolume = newVal * 100;
                analytics.InWorkoutMusicAction(workoutSettings.WorkoutContainer.Workout, AudioPlayerAction.TrainerUnMuted, ActivePlayer, (int)intVolume, WolfWorkoutInstanceId);
            }

            InvokeOnMainThread(() => { mediaService.SetVideoVolume(newVal); });
        }

        /// <summary>
        /// On a built-in unit with headphones, raising music or trainer while the master is at 0
        /// lifts the master to that level, for example from 0 to 0.6. This keeps the master slider
        /// from showing silence while audio plays.
        /// </summary>
        private void CheckToAdjustSystemVolume(float volume)
        {
            if (!IsBuiltinWithHeadphonesConnected)
                return;

            if (volume > 0 && Precision.AlmostEqual(SystemVolume.Value, 0))
            {
                // UpdateSystemVolume returns early while this flag is set, so if change handlers
                // reach it during these assignments it does not rescale music and trainer from the
                // master value.
                ignoreSystemVolumeSliderUpdate = true;
                SystemVolume.Value = volume;
                SystemVolumeFromSlider.Value = volume;
                ignoreSystemVolumeSliderUpdate = false;
            }
        }

        public void MusicVolumeTouched()
        {
            isUserSlidingMusicVolume = true;
        }

        /// <summary>
        /// Restarts the dismiss timer, then ends the drag and saves the volumes before the master
        /// check and the analytics event. Analytics gets the music level as a whole percent clamped
        /// to 0..100.
        /// </summary>
        public void MusicVolumeReleased()
        {
            UpdateDismissSub();

            isUserSlidingMusicVolume = false;
            CommitVolumeLevelsToStorage();

            CheckToAdjustSystemVolume(MusicVolume.Value);

            var value = MathUtils.Clamp(MusicVolume.Value * 100, 0, 100);
            feedFmAnalyticsService.HandleVolumeChange((int)value, VolumeChangeLocation.Slider, VolumeChangeType.Music, VolumeChangeSource.Mixer);
        }

        public void TrainerVolumeTouched()
        {
            isUserSlidingTrainerVolume = true;
        }
        /// <summary>
        /// Same sequence as MusicVolumeReleased. It also sends a TrainerMuted event, but only when
        /// the trainer volume is exactly 0.
        /// </summary>
        public void TrainerVolumeReleased()
        {
            UpdateDismissSub();

            isUserSlidingTrainerVolume = false;
            CommitVolumeLevelsToStorage();

            CheckToAdjustSystemVolume(TrainerVolume.Value);

            if (Mvx.TryResolve<IWolfAnalytics>(out var analytics))
            {
                var workout = workoutSettings.WorkoutContainer?.Workout;
                if (TrainerVolume.Value == 0)
                {
                    analytics.InWorkoutMusicAction(workout, AudioPlayerAction.TrainerMuted, ActivePlayer, 0, WolfWorkoutInstanceId);
                }
            }

            var value = MathUtils.Clamp(TrainerVolume.Value * 100, 0, 100);
            feedFmAnalyticsService.HandleVolumeChange((int)value, VolumeChangeLocation.Slider, VolumeChangeType.Trainer, VolumeChangeSource.Mixer);
        }

        public void SystemVolumeTouched()
        {
            isUserSlidingSystemVolume = true;
        }
        /// <summary>
        /// The sliding flag is cleared before the forced UpdateSystemVolume, so that the final
        /// value is applied without the 200 ms throttle and the slider snaps to the rounded level.
        /// The analytics values come from the snapped SystemVolume.
        /// </summary>
        public void SystemVolumeReleased()
        {
            UpdateDismissSub();

            CommitVolumeLevelsToStorage();
            isUserSlidingSystemVolume = false;
            UpdateSystemVolume(force: true);

            var value = MathUtils.Clamp(SystemVolume.Value * 100, 0, 100);

            if (Mvx.TryResolve<IWolfAnalytics>(out var analytics))
            {
                var workout = workoutSettings.WorkoutContainer?.Workout;
                // A master at 0 is reported as muted. A nonzero master counts as an unmute only
                // when the stored music volume is near zero. The previous master value is not
                // checked.
                if (value < float.Epsilon)
                {
                    analytics.InWorkoutMusicAction(workout, AudioPlayerAction.SystemMuted, ActivePlayer, (int)value, WolfWorkoutInstanceId);
                }
                else if (mediaSettings.MusicVolume < float.Epsilon && value > float.Epsilon)
                {
                    analytics.InWorkoutMusicAction(workout, AudioPlayerAction.SystemUnMuted, ActivePlayer, (int)value, WolfWorkoutInstanceId);
                }
            }

            feedFmAnalyticsService.HandleVolumeChange((int)value, VolumeChangeLocation.Slider, VolumeChangeType.Master, VolumeChangeSource.Mixer);
        }

        /// <summary>
        /// Also sets the master sliding flag, the same as SystemVolumeTouched, for views that
        /// report the start of a slide separately.
        /// </summary>
        public void SystemVolumeSlidingStarted()
        {
            isUserSlidingSystemVolume = true;
        }

        /// <summary>
        /// Acts only during a user drag. It copies the slider value into SystemVolume, asks the
        /// platform service to raise the device volume if needed using the old and new values
        /// mapped by SystemVolumeHelper, and then applies the change with throttling.
        /// </summary>
        [DependsOn(nameof(SystemVolumeFromSlider))]
        protected void SystemVolumeFromSliderChanged()
        {
            if (!isUserSlidingSystemVolume)
                return;

            var oldVolume = SystemVolume.Value;
            SystemVolume.Value = SystemVolumeFromSlider.Value;

            var newVolumeInPercent = SystemVolumeHelper.MapVolume(SystemVolume.Value);
            var oldVolumeInPercent = SystemVolumeHelper.MapVolume(oldVolume);

            platformMediaVolumeService.IncreaseVolumeIfNeeded(deviceInfo.IsBuiltIn, headphoneConnectionHelper.IsConnected(), oldVolumeInPercent, newVolumeInPercent);

            UpdateSystemVolume();
        }

        /// <summary>
        /// Applies SystemVolume rounded to a multiple of 10 percent, for example 0.47 becomes 47
        /// and then 50. Calls that are not forced and come within 200 ms of the last console update
        /// are dropped, which limits console traffic while dragging. With headphones on a built-in
        /// unit the level is spread over music and trainer. Otherwise it goes to the console and
        /// the throttle window restarts.
        /// </summary>
        private void UpdateSystemVolume(bool force = false)
        {
            if (ignoreSystemVolumeSliderUpdate)
                return;

            var now = DateTime.UtcNow;
            if (now - lastSystemVolumeTouchTime < TimeSpan.FromMilliseconds(200) && !force)
                return;

            // round to the nearest 10 percent
            var volumePercent = SystemVolume.Value * 100f;
            var volumePercentAsInt = MathUtils.RoundToNearest(volumePercent, 10);

            if (IsBuiltinWithHeadphonesConnected)
            {
                SetTrainerAndMusicVolumes(volumePercentAsInt);
            }
            else
            {
                lastSystemVolumeTouchTime = now;
                SystemVolumeHelper.UpdateVolumeLevel(currentConsoleService,
                                                     deviceInfo,
                                                     workoutSettings,
                                                     volumePercentAsInt,
                                                     force);
            }

            // The slider snaps to the rounded level only once the user has let go, so it does not
            // jump under the user's finger.
            if (!isUserSlidingSystemVolume)
            {
                SystemVolume.Value = Convert.ToSingle(volumePercentAsInt / 100d);
            }
        }

        /// <summary>
        /// Both results are computed from the percentages read before either volume is assigned, so
        /// the trainer calculation still sees the old music level.
        /// </summary>
        private void SetTrainerAndMusicVolumes(int systemPercent)
        {
            var musicPercent = MusicVolume.Value * 100f;
            var trainerPercent = TrainerVolume.Value * 100f;

            MusicVolume.Value = GetMusicTrainerVolumeFraction(systemPercent, musicPercent, trainerPercent);
            TrainerVolume.Value = GetMusicTrainerVolumeFraction(systemPercent, trainerPercent, musicPercent);
        }

        /// <summary>
        /// Scales one of music or trainer to a new master percent while keeping its ratio to the
        /// other. The louder one, or either of two equal ones, takes the master level, and the
        /// quieter one takes its share of it. For example, with master 60, music 40 and trainer 80:
        /// for music the share is 40/80 = 0.5, so 30 gives 0.3, and the trainer, being louder, gets
        /// 60 or 0.6. A current value near 0 stays 0. With other at 0 and current above it, current
        /// is the louder one and gets the master level.
        /// </summary>
        public static float GetMusicTrainerVolumeFraction(int systemPercent, float currentPercent, float otherPercent)
        {
            // keep safe from invalid values
            currentPercent = MathUtils.Clamp(currentPercent, 0, 100);
            otherPercent = MathUtils.Clamp(otherPercent, 0, 100);

            // turned off
            if (currentPercent.AlmostEqual(0))
                return 0;

            // calculate portion of each (current / other), if other is 0, then share is 0%
            var currentShare = otherPercent.AlmostEqual(0) ? 0 : currentPercent / otherPercent;

            // compare current (music or trainer) against opposite (other)
            var adjustedPercent = currentPercent > otherPercent
                ? systemPercent
                : systemPercent * currentShare;

            return GetRoundedMusicTrainerVolumeFraction(adjustedPercent);
        }

        /// <summary>
        /// Rounds a 0–100 percent to the nearest 10, as the comment below says, and returns it as a
        /// 0..1 fraction, for example 34 becomes 30 and then 0.3.
        /// </summary>
        internal static float GetRoundedMusicTrainerVolumeFraction(float value)
        {
            // round to the nearest 10 percent
            var roundedPercent = MathUtils.RoundToNearest(
                value,
                10);

            var volumePercent = roundedPercent / 100d;
            return Convert.ToSingle(volumePercent);
        }

        /// <summary>
        /// Does nothing when the workout has neither a music info service nor a FeedFm mix. Track
        /// info stays hidden until the first lookup finishes, and FeedFm workouts take their track
        /// from the play history instead.
        /// </summary>
        private void UpdateMusicTrackInfo()
        {
            if (workoutSettings.WorkoutContainer?.MusicInfoService == null && !mediaService.Music.WorkoutHasFeedFmMix)
                return;

            if (!hasLoaded)
            {
                ShowTrackInfo.SafeUpdateValue(false);
            }

            if (IsFeedFm)
            {
                UpdateFeedFmTrack();
                return;
            }

            InvokeOnMainThread(async () =>
            {
                // Disposal or a missing player can happen between scheduling and running this
                // work, so both are checked on the main thread.
                if (isDisposed || AVPlayer == null)
                    return;

                // The audio position is floored to whole seconds, for example 93.8 becomes 93,
                // because TrackAtTime takes an int.
                var currentTime = Convert.ToInt32(Math.Floor(AVPlayer.AudioPosition));

                MusicTrack track = null;
                try
                {
                    track = await workoutSettings.WorkoutContainer.MusicInfoService.TrackAtTime(currentTime);
                }
                catch (Exception e)
                {
                    Log.Error(Tag, $"Error loading track at time ({currentTime} sec): {e}", e);
                }
                finally
                {
                    // Set even when the lookup fails, so the hide-until-loaded step stops applying
                    // after the first attempt.
                    hasLoaded = true;
                }

                // Stock tracks and unknown times hide the track info. Missing album, artist or
                // title fields are shown as empty strings.
                if (track == null || track.IsStock)
                {
                    ShowTrackInfo.SafeUpdateValue(false);
                }
                else
                {
                    ShowTrackInfo.SafeUpdateValue(true);
                    Album.SafeUpdateValue(track.Album ?? string.Empty);
                    Artist.SafeUpdateValue(track.Artist ?? string.Empty);
                    Song.SafeUpdateValue(track.Title ?? string.Empty);
                }
            });
        }

        /// <summary>
        /// Uses the last entry of the FeedFm play history as the current track, but only while the
        /// player is playing or paused. In every other state the track is treated as absent, which
        /// hides the info. Errors are logged and not rethrown, because this runs from a timer and
        /// from event streams.
        /// </summary>
        private void UpdateFeedFmTrack()
        {
            try
            {
                var track = mediaService.Music.FeedFm?.PlayHistory?.LastOrDefault();

                if (mediaService.Music.FeedFm?.ActiveState != AudioPlayerState.Playing &&
                    mediaService.Music.FeedFm?.ActiveState != AudioPlayerState.Paused)
                {
                    track = null;
                }

                UpdateFeedFmTrack(track);
            }
            catch (Exception e)
            {
                Log.Error(Tag, "Error updating FeedFm track info.", e);
            }
        }

        /// <summary>
        /// Updates the UI on the main thread and skips the update once the view model is disposed.
        /// A null track hides the info, and a real track shows it and also counts as the first
        /// load.
        /// </summary>
        private void UpdateFeedFmTrack(AudioTrack track)
        {
            InvokeOnMainThread(() =>
            {
                if (isDisposed)
                    return;

                if (track == null)
                {
                    ShowTrackInfo.SafeUpdateValue(false);
                    return;
                }

                hasLoaded = true;
                ShowTrackInfo.SafeUpdateValue(true);
                AudioTrack.SafeUpdateValue(track);
            });
        }

        /// <summary>
        /// The music slider is shown only when the workout has music. The first time it becomes
        /// visible, the stored music volume is loaded and applied through MusicVolumeChanged.
        /// </summary>
        private void UpdateMusicVolumeAvailability()
        {
            ShowMusicVolume.Value = mediaService.Music.WorkoutHasMusic;

            if (ShowMusicVolume.Value && !hasSetInitialMusicVolume)
            {
                // Set the initial volume, if necessary
                MusicVolume.Value = mediaSettings.MusicVolume;
                MusicVolumeChanged();

                hasSetInitialMusicVolume = true;
            }
        }

        /// <summary>
        /// Mirrors console volume reports into the master slider, rounded to 10 percent, for
        /// example 73 becomes 70 and then 0.7. On a built-in unit with headphones it also reloads
        /// music and trainer from settings. Each accepted report restarts the dismiss timer.
        /// </summary>
        private void WhenConsoleVolumeChanged(FitnessValueChange<int> metricChange)
        {
            // if this is from a user dragging the slider in the trainer, ignore it, otherwise it fights back
            if (isUserSlidingSystemVolume)
                return;

            // Reports are also skipped while the workout's volume interactor is processing volume
            // changes.
            if (workoutSettings?.WorkoutContainer?.InWorkoutSystemVolumeInteractor?.IsProcessingVolumeChanges ?? false)
                return;

            // round to the nearest 10 percent
            var volumePercent = MathUtils.RoundToNearest(
                metricChange.Current,
                10);

            SystemVolume.Value = Convert.ToSingle(volumePercent / 100d);
            if (IsBuiltinWithHeadphonesConnected)
            {
                TrainerVolume.Value = mediaSettings.TrainerVolume;
                MusicVolume.Value = mediaSettings.MusicVolume;
            }
            UpdateDismissSub();
        }

        /// <summary>
        /// Tablets only. It replaces any pending timer, so each interaction restarts the countdown.
        /// When the timer fires, the close with animation runs on the main-thread scheduler.
        /// </summary>
        private void UpdateDismissSub()
        {
            if (!IsTablet)
                return;

            dismissTimerSub?.Dispose();

            // The delay supplied by the initialization data wins, and otherwise the default of 15
            // seconds is used.
            var timeToDismiss = ArbitraryData?.SecondsToKeepAliveAfterInteraction ?? TimeSpan.FromSeconds(SecondsToKeepAliveAfterInteraction);

            dismissTimerSub = Observable.Timer(timeToDismiss).ObserveOn(schedulerService.Scheduler).SubscribeAsyncWithErrorLogging(async _ =>
            {
                await DoCloseWithAnimation();
                PostMixerDismissedAnalytics(dismissedByUser: false);
            });
        }

        public ICommand MusicMuteToggled => new MvxAsyncCommand(DoMuteMusic);
        public ICommand TrainerMuteToggled => new MvxAsyncCommand(DoMuteTrainer);
        public ICommand SystemMuteToggled => new MvxAsyncCommand(DoMuteSystem);

        /// <summary>
        /// Each toggle passes its own cache key and a fallback level for when no saved level can be
        /// read: 0.5 for music and 1 for trainer.
        /// </summary>
        private Task DoMuteMusic() => DoMuteVolume(MusicVolume, PreMuteMusicVolumeKey, 0.5f);

        private Task DoMuteTrainer() => DoMuteVolume(TrainerVolume, PreMuteTrainerVolumeKey, 1f);

        /// <summary>
        /// The master level changes only in SystemVolume, so the forced update is needed to apply
        /// it to the console or to music and trainer.
        /// </summary>
        private async Task DoMuteSystem()
        {
            await DoMuteVolume(SystemVolume, PreMuteSystemVolumeKey, DefaultSystemVolume);
            UpdateSystemVolume(force: true);
        }

        /// <summary>
        /// Acts as a toggle. A value within 0.01 of zero counts as muted and is restored from the
        /// cache, with any read failure, such as a missing key, giving the default. Any other value
        /// is saved under the key before being set to 0, so the level can be restored later.
        /// </summary>
        private async Task DoMuteVolume(INC<float> volumeNotifyChange, string preMuteVolumeKey, float defaultVolume)
        {
            if (Precision.AlmostEqual(volumeNotifyChange.Value, 0, 0.01f))
            {
                // retrieve from blob cache
                volumeNotifyChange.Value = await blobCacheService.LocalMachine
                                                                 .GetObject<float>(preMuteVolumeKey)
                                                                 .Catch(Observable.Return(defaultVolume));
            }
            else
            {
                // Save the old volume
                await blobCacheService.LocalMachine
                                      .InsertObject(preMuteVolumeKey, volumeNotifyChange.Value);
                volumeNotifyChange.Value = 0;
            }
        }

        public IMvxAsyncCommand ShowHeadphonePicker => new MvxAsyncCommand(DoShowHeadphonePicker);

        /// <summary>
        /// The mixer is closed before the picker opens. Built-in club units get the headphone
        /// picker, and other units get the generic Bluetooth device picker.
        /// </summary>
        private async Task DoShowHeadphonePicker()
        {
            await DoCloseWithAnimation();

            if (IsBuiltInClubUnit)
            {
                InWorkoutHeadphonePickerViewModel.Show(InWorkoutHeadphonePickerViewModel.OverlaySource.FromMusic);
            }
            else
            {
                BluetoothDevicePickerViewModel.Show(BluetoothDevicePickerViewModel.OverlaySource.FromMusic);
            }
        }

        /// <summary>
        /// Runs again when IsConsoleRunning changes, because the pause remapping depends on it.
        /// With no FeedFm player the state is treated as Stopped.
        /// </summary>
        [DependsOn(nameof(IsConsoleRunning))]
        protected void HandleAudioServiceActiveState()
        {
            HandleAudioServiceStateChanges(mediaService.Music?.FeedFm?.ActiveState.ToMusicState() ?? MusicState.Stopped);
        }

        /// <summary>
        /// Only FeedFm workouts are handled. While the console runs, a paused state is refined by
        /// the pause reason: a user pause becomes ManuallyPausedFromUser, and a focus pause becomes
        /// ManuallyPausedFromFocusChange. The refined state decides whether the slider is disabled
        /// and which simplified state the view sees. For example, a user pause disables the slider
        /// and shows ManuallyPausedFromUser, while a Paused state with the console stopped shows
        /// Paused and leaves the slider to follow the user's FeedFm setting.
        /// </summary>
        private void HandleAudioServiceStateChanges(MusicState playerState)
        {
            if (!IsFeedFm)
                return;

            // If the console is running, paused state changes are resolved by the reason for the pause
            if (playerState == MusicState.Paused ||
                playerState == MusicState.ManuallyPausedFromFeedFm)
            {
                if (IsConsoleRunning.Value == true)
                {
                    switch (mediaService.Music?.FeedFm?.PauseType)
                    {
                        case PauseMusicType.AutoPublisherBlock:
                            playerState = MusicState.Paused; // Don't allow music to be paused from mixer (prevent mixer blink)
                            break;
                        case PauseMusicType.UserManual:
                            playerState = MusicState.ManuallyPausedFromUser;
                            break;
                        case PauseMusicType.FocusGained:
                            playerState = MusicState.ManuallyPausedFromFocusChange;
                            break;
                    }
                }
            }

            // User and focus pauses always disable the music slider. Any other state disables it
            // only when the user has turned FeedFm playback off.
            switch (playerState)
            {
                case MusicState.ManuallyPausedFromUser:
                case MusicState.ManuallyPausedFromFocusChange:
                    DisableMusicVolume.Value = true;
                    break;
                default:
                    DisableMusicVolume.Value = mediaSettings?.HasDisabledFeedFmPlayback ?? false;
                    break;
            }

            // Maps many player states onto the few the mixer shows. Playing also refreshes the
            // track, and the states in the last group leave FeedFmMusicState unchanged.
            switch (playerState)
            {
                // Combine paused states
                case MusicState.ManuallyPausedFromError:
                case MusicState.ManuallyPausedFromFeedFm:
                case MusicState.Paused:
                    FeedFmMusicState.Value = MusicState.Paused; // The actual state for in-workout harcoded as paused
                    break;
                case MusicState.ManuallyPausedFromUser:
                    FeedFmMusicState.Value = MusicState.ManuallyPausedFromUser;
                    break;
                case MusicState.ManuallyPausedFromFocusChange:
                    FeedFmMusicState.Value = MusicState.ManuallyPausedFromFocusChange;
                    break;
                case MusicState.Playing:
                    FeedFmMusicState.Value = MusicState.Playing;
                    UpdateFeedFmTrack();
                    break;
                case MusicState.Connecting:
                case MusicState.Notified:
                case MusicState.Stopped:
                case MusicState.Idling:
                    FeedFmMusicState.Value = MusicState.Loading;
                    break;
                case MusicState.Error:
                case MusicState.Unknown:
                    FeedFmMusicState.Value = MusicState.Unknown;
                    break;
                case MusicState.Loading:
                case MusicState.Buffering:
                case MusicState.FocusLossTransient:
                case MusicState.Finished:
                default:
                    break;
            }
        }

        public MvxCommand<bool> FeedFmToggled => new MvxCommand<bool>(DoFeedFmToggled);
        /// <summary>
        /// Saves the user's choice as the inverse "disabled" setting, and announces it through the
        /// messenger when one was supplied.
        /// </summary>
        private void DoFeedFmToggled(bool toggledOn)
        {
            mediaSettings.HasDisabledFeedFmPlayback = !toggledOn;
            messenger?.Publish(new InWorkoutFeedFmMusicToggledMessage(this, toggledOn));
        }

        public class InWorkoutFeedFmMusicToggledMessage : MvxMessage
        {
            public bool FeedFmEnabled { get; private set; }

            public InWorkoutFeedFmMusicToggledMessage(object sender, bool feedFmEnabled)
            : base(sender)
            {
                FeedFmEnabled = feedFmEnabled;
            }
        }

        /// <summary>
        /// Each subscription is disposed and then nulled, so the subscription steps of a second
        /// call do nothing. The base class is disposed before the change handlers are unregistered.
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
            headphonesConnectedSub?.Dispose();
            headphonesConnectedSub = null;
            consoleStateSub?.Dispose();
            consoleStateSub = null;
            feedFmTrackChangeSub?.Dispose();
            feedFmTrackChangeSub = null;
            feedFmServiceStateChanged?.Dispose();
            feedFmServiceStateChanged = null;
            feedFmTrackUpdateSub?.Dispose();
            feedFmTrackUpdateSub = null;

            base.Dispose();
            this.UnregisterChangeHandlers();
        }

        [DependsOn(nameof(Album))]
        public bool IsAlbumValid => !string.IsNullOrWhiteSpace(Album.Value);
        public bool IsBuiltInClub => currentConsoleService.IsBuiltinClub;

        /// <summary>
        /// The setter raises a change only when the value really changes. HeadphonesButtonText
        /// depends on this property.
        /// </summary>
        public bool IsHeadphonesConnected
        {
            get => _isHeadphonesConnected;
            private set
            {
                if (_isHeadphonesConnected != value)
                {
                    _isHeadphonesConnected = value;
                    RaisePropertyChanged(nameof(IsHeadphonesConnected));
                }
            }
        }

        /// <summary>
        /// Reads the live connection state from the helper, not the cached IsHeadphonesConnected
        /// field.
        /// </summary>
        private bool IsBuiltinWithHeadphonesConnected =>
            deviceInfo.IsBuiltIn && headphoneConnectionHelper.IsConnected();

        /// <summary>
        /// Used as the workout instance id in analytics, with a fixed placeholder when no runner id
        /// is available.
        /// </summary>
        private string WolfWorkoutInstanceId => workoutSettings?.WorkoutContainer?.WorkoutRunner?.WolfGeneratedId ?? "Workout Instance Unavailable";

        /// <summary>
        /// Requires a built-in unit, demo mode off and the embedded headphone feature flag. If
        /// connecting during playback stops buffering on this unit, it is also shown only while the
        /// console is not running.
        /// </summary>
        [DependsOn(nameof(IsConsoleRunning))]
        public bool IsShowingBluetoothHeadphones => deviceInfo.IsBuiltIn && localSettings.IsRetailDemoModeEnabled == false && featureFlagManager?.IsFeatureEnabled(FeatureFlags.EmbeddedBluetoothHeadphoneFeature) == true && (!headphoneConnectionHelper.DoesConnectingDuringPlaybackStopBuffering || !IsConsoleRunning.Value);
        private bool IsFeedFm => mediaService.Music.WorkoutHasFeedFmMix;
        public bool IsUsingFeedFmService => ActivePlayer == AudioPlayerType.FeedFm;
        public bool IsTrainerSelectStation => mediaService?.Music?.CurrentStationIsTrainerSelect == true;

        public override void InitWithArbitraryData()
        {
            base.InitWithArbitraryData();
        }

        /// <summary>
        /// The `as` cast gives null when the data is missing or of another type, which is why every
        /// use goes through null-conditional access.
        /// </summary>
        private new MusicControlsInitializationData ArbitraryData => base.ArbitraryData as MusicControlsInitializationData;

        /// <summary>
        /// Shared by the show and hide fades. Every new request cancels the previous token before
        /// replacing it, so only the latest fade stays active.
        /// </summary>
        private CancellationTokenSource fadeAnimCts = new CancellationTokenSource();
    }
}
