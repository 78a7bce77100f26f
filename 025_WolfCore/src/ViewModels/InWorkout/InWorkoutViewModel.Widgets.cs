/*
 * Drives what the in-workout screen shows around its pages: widget toggles, the navigation bar's
 * buttons, the pause overlay's volume, music and caption controls, the heart-rate badge and
 * constant watts. InitWidgets seeds the NC fields the views bind to and subscribes them to the
 * workout feature service, the music service, the caption settings and stream, and the heart-rate
 * helper. CleanUpWidgets disposes and nulls each of those subscriptions and the widget models, so
 * anything InitWidgets starts must be released there. Most properties read
 * localSettings.WorkoutContainer on every access, so they follow whichever workout is current;
 * DependsOn(WorkoutMode) marks those to raise again when the mode changes.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows.Input;

using fenreVio.Logger;

using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;

using Shire.Core.Api.FenreVio.DataObjects;
using Shire.Core.Extensions;
using Shire.Core.Music.FeedFm;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.Services;
using Shire.Core.Services.Competition;
using Shire.Core.Services.InAppNotifications;
using Shire.Core.ShireMvx;
using Shire.Core.Util.Extensions;

using Pelrenia.Core;
using Pelrenia.Core.Util;

using Wolf.Core.Ble.ConnectedBluetoothAccessories;
using Wolf.Core.Hollywood.ClosedCaptions;
using Wolf.Core.Media;
using Wolf.Core.Media.Services;
using Wolf.Core.Music;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Services.LockScreen;
using Wolf.Core.Services.WorkoutContainer;
using Wolf.Core.Services.WorkoutContainer.Pages;
using Wolf.Core.Util;
using Wolf.Core.ViewModels.BluetoothDevicePicker;
using Wolf.Core.ViewModels.InWorkout.HRZones;
using Wolf.Core.ViewModels.InWorkout.Notifications;
using Wolf.Core.ViewModels.InWorkout.Widgets;
using ConsoleState = Pelrenia.Core.Console.ConsoleState;

namespace Wolf.Core.ViewModels.InWorkout
{
    /// <summary>
    /// What the in-workout screens (tablet and phone) show around the pages: the widgets (heart
    /// rate, leaderboard, constant watts, sliders) through the widget manager, the navigation
    /// bar, the pause overlay (volume, music, captions, training modes) and the end of the
    /// workout. Everything comes from the workout container, the console and the services the
    /// screen resolves.
    /// </summary>
    public partial class InWorkoutViewModel
    {
        /// <summary>
        /// Every use goes through ?., so the commands and flags built on it become no-ops, null or
        /// false when it is absent.
        /// </summary>
        public readonly WidgetManager widgetManager;
        // The in-workout swipe container skips a down swipe that comes within 400 ms after an up
        // swipe (downSwipeTime - upSwipeTime). Before any up swipe there is no such pair: the up
        // time starts past every down time (both at their default read as one, so the first
        // sideways swipes were judged "too fast" until an up and a down had been made).
        public DateTime upSwipeTime = DateTime.MaxValue;
        public DateTime downSwipeTime;

        /// <summary>
        /// Written only by the subscriptions AddHRWidgetModeSubscription adds, one for each HR
        /// widget notifier.
        /// </summary>
        public readonly INC<WidgetType> ActiveHRwidget = new NC<WidgetType>();
        /// <summary>
        /// Toggled by ToggleNavMenu and set false by CloseNavMenu and GoToStats.
        /// </summary>
        public readonly BooleanCycle NavContainerOpen = new BooleanCycle();
        public readonly INC<bool> HudIsDown = new NC<bool>(false);
        public readonly INC<bool> HeaderViewContainerVisible = new NC<bool>(true);
        public readonly INC<bool> CooldownEntered = new NC<bool>(false);
        public readonly INC<bool> IsUsingNativeCompetitionService = new NC<bool>(false);
        public readonly INC<bool> CanClickMusicControls = new NC<bool>(true);
        public readonly INC<bool> MusicOverlayShowing = new NC<bool>(false);
        public readonly INC<bool> UploadingLogsAndCleaningWorkout = new NC<bool>(false);
        public readonly INC<bool> TrainerSelectStationEnabled = new NC<bool>(false);
        public readonly INC<MusicState> FeedFmMusicState = new NC<MusicState>(MusicState.Unknown);
        public readonly INC<AudioTrack> AudioTrack = new NC<AudioTrack>();
        /// <summary>
        /// A 0 to 1 level: InitWidgets seeds it from the console's volume or the master volume
        /// depending on WorkoutPauseVolumeType, and ApplyVolume writes it before sending it
        /// anywhere.
        /// </summary>
        public readonly INC<float> SystemVolume = new NC<float>(0f);
        /// <summary>
        /// HRBadgeState and its two texts are written together only by UpdateHRBadge, so they
        /// always describe the same state.
        /// </summary>
        public readonly INC<HRBadgeState> HRBadgeState = new NC<HRBadgeState>(Widgets.HRBadgeState.None);
        public readonly INC<string> HRBadgeBoldText = new NC<string>();
        public readonly INC<string> HRBadgeLightText = new NC<string>();
        public readonly INC<bool> ShowActivePulseToggle = new NC<bool>(false);
        public readonly INC<string> ActivePulseToggleText = new NC<string>(AppStrings.activepulse);
        public readonly INC<bool> ShowSmartAdjustToggle = new NC<bool>(false);
        public readonly INC<string> SmartAdjustToggleText = new NC<string>(AppStrings.training_mode);
        public readonly INC<bool> ShowDebugPulseMoreInfo = new NC<bool>(false);
        /// <summary>
        /// Text typed in the mock heart-rate field; SetMockHeartRate sends it only when it parses
        /// as an integer.
        /// </summary>
        public readonly INC<string> MockHrText = new NC<string>();
        public readonly INC<string> ClosedCaptions = new NC<string>();
        public readonly INC<bool> IsClosedCaptionsVisible = new NC<bool>(false);
        public readonly INC<bool> ClosedCaptionsPreferredLanguageUnavailableVisible = new NC<bool>(false);

        public readonly FollowMessageViewModel FollowMessageViewModel;
        public readonly BluetoothAccessoriesButtonViewModel BluetoothButtonViewModel;
        public ConstantWattsModel ConstantWattsModel { get; private set; }

        /// <summary>
        /// Raised on every console state change while the screen follows the workout.
        /// </summary>
        public event EventHandler<ConsoleStateEventArgs> ConsoleStateChanged;

        private readonly Subject<bool> whenVideoServiceCleaned = new Subject<bool>();
        /// <summary>
        /// Exposed as IObservable only, so subscribers can watch the subject but cannot push values
        /// into it.
        /// </summary>
        public IObservable<bool> WhenVideoServiceCleaned => whenVideoServiceCleaned;

        private readonly IWorkoutFeatureService workoutFeatureService;
        private readonly IDeveloperSettings developerSettings;
        private readonly IMediaSettings mediaSettings;
        private readonly IClosedCaptionsSettings closedCaptionsSettings;
        private readonly IClosedCaptionsMonitoringService closedCaptionsMonitoringService;
        // one subscription for each HR widget (the target's info button opens the zones, the zones' close goes back)
        private readonly System.Reactive.Disposables.CompositeDisposable hrWidgetModeSub = new System.Reactive.Disposables.CompositeDisposable();
        /// <summary>
        /// Each of these holds one subscription made in InitWidgets; CleanUpWidgets disposes and
        /// nulls it, and a field stays null when its service or observable was missing.
        /// </summary>
        private IDisposable activePulseModeSub;
        private IDisposable smartAdjustModeSub;
        private IDisposable debugPulseSub;
        private IDisposable feedFmStateSub;
        private MvvmCross.Plugins.Messenger.MvxSubscriptionToken feedFmNotificationTappedToken;
        private IDisposable audioTrackSub;
        private IDisposable trainerSelectSub;
        private IDisposable closedCaptionsOnSub;
        private IDisposable badgeSub;
        /// <summary>
        /// The caption state last reported by the settings; only ClosedCaptionsOnChanged writes it,
        /// and IsClosedCaptionsToggled compares against it.
        /// </summary>
        private bool isClosedCaptionsOn;
        /// <summary>
        /// True between SystemVolumeSlidingStarted and SystemVolumeReleased; while set, uncommitted
        /// slider values are not sent to the console.
        /// </summary>
        private bool isUserSlidingVolume;
        /// <summary>
        /// Set by the music controls dialog's OnAppear and cleared by its OnDismiss.
        /// </summary>
        private bool volumeScreenCurrentlyUp;
        /// <summary>
        /// Set by UpdateVolume, read and reset by CommitVolumeChange, so only a moved slider writes
        /// on close.
        /// </summary>
        private bool volumeSlid;

        /// <summary>
        /// Each of these getters builds a new command on every read; they keep no state of their
        /// own apart from the fields they touch.
        /// </summary>
        public ICommand ToggleNavMenu => new MvxCommand(() => NavContainerOpen.SwitchValue());
        public MvxCommand CloseNavMenu => new MvxCommand(() => NavContainerOpen.Value = false);
        public ICommand GoToStats => new MvxCommand(() =>
        {
            // The menu is closed before DoGoToHUD runs, so the menu does not stay open over the
            // HUD.
            NavContainerOpen.Value = false;
            DoGoToHUD();
        });
        public ICommand CloseHud => new MvxCommand(() =>
        {
            // The HUD is marked up before DoPerformToggleButtonAction runs.
            HudIsDown.Value = false;
            DoPerformToggleButtonAction();
        });
        public ICommand HudStateChange => new MvxCommand<bool>(isDown =>
        {
            HudIsDown.Value = isDown;
            // The flag and the widget manager are updated from the same value, so the view's
            // binding and the widgets agree.
            widgetManager?.HudStateChange(isDown);
        });
        public ICommand ToggleLeaderboard => new MvxCommand(() => widgetManager?.ToggleLeaderboardWidget());
        public ICommand ToggleHRWidget => new MvxCommand(() => widgetManager?.ToggleHRWidget());
        public ICommand ToggleConstantWatts => new MvxCommand(() => widgetManager?.ToggleConstantWattsWidget());
        /// <summary>
        /// Hands out the widget manager's own command, so this is null when there is no widget
        /// manager.
        /// </summary>
        public ICommand HandleFullScreenChangeOnPhonesCommand => widgetManager?.ToggleFullScreen;
        public ICommand ResumeButtonTapped => new MvxCommand(() => localSettings.Console?.ResumeWorkout());
        public ICommand GoToLockScreen => new MvxCommand(() =>
            LockScreenHandler?.NavigateToLockScreen(typeof(InWorkoutViewModel)));
        public ICommand HeadphonesButtonTapped => new MvxCommand(() =>
        {
            // Built-in club units open the headphone picker and other devices open the Bluetooth
            // device picker; both are marked as opened from the pause overlay.
            if (IsBuiltInClubUnit)
                InWorkoutHeadphonePickerViewModel.Show(InWorkoutHeadphonePickerViewModel.OverlaySource.FromPause);
            else
                BluetoothDevicePickerViewModel.Show(BluetoothDevicePickerViewModel.OverlaySource.FromPause);
        });
        public ICommand ToggleActivePulseMode => new MvxCommand(() => ActivePulseEnabled = !ActivePulseEnabled);
        public ICommand ToggleTrainingMode => new MvxCommand(() => TrainingModeEnabled = !TrainingModeEnabled);
        /// <summary>
        /// Only asks the settings to flip the state; the shown state changes when the settings'
        /// observable reports it through closedCaptionsOnSub.
        /// </summary>
        public ICommand ToggleClosedCaptions => new MvxAsyncCommand(async () =>
        {
            if (closedCaptionsSettings != null)
                await closedCaptionsSettings.ToggleClosedCaptions();
        });
        public ICommand SetMockHeartRate => new MvxCommand(() =>
        {
            // Text such as "120" sets a strap pulse of 120; text that does not parse, such as an
            // empty field, leaves the pulse unchanged.
            if (int.TryParse(MockHrText.Value, out var bpm))
                localSettings.WorkoutContainer?.Console?.SetStrapPulse(bpm);
        });
        public ICommand DisconnectMockHeartRate => new MvxCommand(() =>
        {
            // A pulse of 0 stands for no strap, and the badge is set to Disconnected directly
            // instead of waiting for the helper's stream.
            localSettings.WorkoutContainer?.Console?.SetStrapPulse(0);
            ConnectedToHeartRateMonitor.Value = false;
            UpdateHRBadge(Widgets.HRBadgeState.Disconnected);
        });
        /// <summary>
        /// The slider's moves go through ApplyVolume uncommitted, so the media service gets
        /// non-committing updates and the console gets none while the user is still sliding.
        /// </summary>
        public ICommand UpdateVolume => new MvxCommand<float>(volume => { volumeSlid = true; ApplyVolume(volume, false); });
        // The pause overlay's close: the slider shows the volume read afresh at its opening (InWorkoutView), so an
        // unmoved slider leaves that volume (set meanwhile by the music controls) as it is.
        public ICommand CommitVolumeChange => new MvxCommand(() => { if (volumeSlid) ApplyVolume(SystemVolume.Value, true); volumeSlid = false; });

        /// <summary>
        /// Resolved from the container on every access; null when no lock-screen handler is
        /// registered, which turns the lock-screen flags false.
        /// </summary>
        private ILockScreenHandler LockScreenHandler => Mvx.TryResolve(out ILockScreenHandler handler) ? handler : null;

        public IMediaService MediaService => localSettings.WorkoutContainer?.Media;

        /// <summary>
        /// CurrentWorkout and MachineType are null whenever there is no workout container, console
        /// or console info, so the Is... flags built on them read false.
        /// </summary>
        private fenreVio.Api.DataObjects.Workout CurrentWorkout => localSettings.WorkoutContainer?.Workout;

        private ConsoleType? MachineType => localSettings.WorkoutContainer?.Console?.ConsoleInfo?.MachineType;

        public bool IsStrengthWorkout => CurrentWorkout?.IsStrengthWorkout() == true;

        public bool IsManualWorkout => CurrentWorkout?.IsManual() == true;

        public bool IsLiveWorkout => CurrentWorkout?.IsLiveWorkout == true;

        public bool IsMapOrVideoWorkout => IsMapWorkout || IsVideoWorkout;

        /// <summary>
        /// A club console reached over Bluetooth: not a built-in device and the current console
        /// service reports a club console.
        /// </summary>
        public bool IsClubBle => !localSettings.IsBuiltIn && currentConsoleService?.IsCurrentConsoleClub == true;

        public bool InRetailDemo => localSettings.IsRetailDemoModeEnabled;

        public bool IsScreenLocked => LockScreenHandler?.IsScreenLocked == true;

        [DependsOn(nameof(WorkoutMode))]
        public bool LockScreenVisible => LockScreenHandler?.CanShowLockScreen == true;

        public bool UseVideoBackgroundService => IsVideoWorkout;

        public bool ShowSlidersOnStartUp => workoutSettings.ShowSliders;

        [DependsOn(nameof(WorkoutMode))]
        public bool ShowWorkoutSliderButton => !IsStrengthWorkout && LeftSliderModel != null && WorkoutMode.Value.IsRunningState();

        public string FollowWorkoutText => AppStrings.follow_workout;

        public string UploadingLogsText => AppStrings.in_workout_lock_screen_finishing_workout;

        public bool IsUsingFeedFmService => MediaService?.Music?.IsUsingFeedFmAudioServiceForMusic == true;

        public bool IsFeedFmEnabledInSettings => IsUsingFeedFmService && mediaSettings?.HasDisabledFeedFmPlayback != true;

        /// <summary>
        /// Shown only on built-in devices outside retail demo mode and only when the embedded
        /// headphone feature flag is on.
        /// </summary>
        public bool IsShowingHeadphonesButton => deviceInfo?.IsBuiltIn == true && !localSettings.IsRetailDemoModeEnabled &&
            featureFlagManager?.IsFeatureEnabled(FeatureFlags.EmbeddedBluetoothHeadphoneFeature) == true;

        [DependsOn(nameof(WorkoutMode), nameof(IsWorkoutEnding))]
        public bool ResumeQuitScreenShown => PauseScreenShown && UseResumablePauseScreen.Value;

        [DependsOn(nameof(HudIsDown))]
        public bool HudDropDownEnabled => !IsStrengthWorkout;

        // The header's pages turn while the HUD is up: a turn makes the new page's HUD current but hidden (InWorkoutView).
        [DependsOn(nameof(HudIsDown), nameof(HudScreenTypes))]
        public bool HeaderPageSwipeEnabled => !HudIsDown.Value && HudScreenTypes.Value?.Count > 1;

        public bool IsInFullscreenMode => widgetManager?.IsFullScreen.Value == true;

        [DependsOn(nameof(ActivePulseEnabled))]
        public bool InFullscreenModeAndActivePulseEnabled => IsInFullscreenMode && ActivePulseEnabled;

        /// <summary>
        /// The feature service holds the state; the setter also copies it into the personal
        /// training settings, and the service's WhenActivePulseModeChanged subscription raises this
        /// property again and refreshes the heart-rate badge.
        /// </summary>
        public bool ActivePulseEnabled
        {
            get => workoutFeatureService?.IsScalingModeEnabled(ScalingMode.ActivePulse) == true;
            set
            {
                workoutFeatureService?.TurnMode(ScalingMode.ActivePulse, value);
                if (personalTrainingSettings != null)
                    personalTrainingSettings.ActivePulseEnabled = value;
                RaisePropertyChanged(nameof(ActivePulseEnabled));
            }
        }

        /// <summary>
        /// Unlike ActivePulseEnabled, this mode is not copied into the personal training settings.
        /// </summary>
        public bool TrainingModeEnabled
        {
            get => workoutFeatureService?.IsScalingModeEnabled(ScalingMode.TrainingMode) == true;
            set
            {
                workoutFeatureService?.TurnMode(ScalingMode.TrainingMode, value);
                RaisePropertyChanged(nameof(TrainingModeEnabled));
            }
        }

        /// <summary>
        /// Strength workouts never show the HR widget, even when the container has a heart-rate
        /// helper.
        /// </summary>
        public bool HRWidgetEnabled => localSettings.WorkoutContainer?.HeartRateHelper != null && !IsStrengthWorkout;

        public bool ShouldAutomaticallyShowHeartRateWidget => HRWidgetEnabled && ActivePulseEnabled;

        public bool ShowHRDebugInfo => developerSettings?.ShowHRDebugInfo == true;

        public bool IsMockHRUIVisible => developerSettings?.MockHRUIEnabled == true;

        // leaderboard: a workout with an id whose runner holds a competition
        public bool LeaderboardExistsForWorkout =>
            !string.IsNullOrEmpty(WorkoutID) && localSettings.WorkoutContainer?.WorkoutRunner?.CompetitionService != null;

        /// <summary>
        /// The native competition service counts as ready at once; otherwise the runner's
        /// competition must have an activity log id.
        /// </summary>
        public bool CompetitionsIsReady =>
            IsUsingNativeCompetitionService.Value || localSettings.WorkoutContainer?.WorkoutRunner?.CompetitionService?.ActivityLogId != null;

        /// <summary>
        /// ConstantWattsModel exists only when InitWidgets had factory dependencies, and the
        /// feature is offered only on bikes.
        /// </summary>
        public bool ConstantWattsAvailable => ConstantWattsModel != null && MachineType?.IsBike() == true;

        public string ConstantWattsTitle => AppStrings.watts;

        public string ConstantWattsTargetLabel => AppStrings.target;

        /// <summary>
        /// Visible flags decide whether a button is there at all; the Enabled flags keep those
        /// buttons disabled unless the workout mode is a running state.
        /// </summary>
        [DependsOn(nameof(WorkoutMode))]
        public bool NavStatsButtonVisible => true;
        [DependsOn(nameof(WorkoutMode))]
        public bool NavStatsButtonEnabled => WorkoutMode.Value.IsRunningState();
        [DependsOn(nameof(WorkoutMode))]
        public bool NavChartsButtonVisible => IsTablet && !IsStrengthWorkout;
        [DependsOn(nameof(WorkoutMode))]
        public bool NavChartsButtonEnabled => WorkoutMode.Value.IsRunningState();
        [DependsOn(nameof(WorkoutMode))]
        public bool NavLeaderboardButtonVisible => LeaderboardExistsForWorkout;
        [DependsOn(nameof(WorkoutMode))]
        public bool NavLeaderboardButtonEnabled => WorkoutMode.Value.IsRunningState() && CompetitionsIsReady;
        [DependsOn(nameof(WorkoutMode))]
        public bool NavHeartRateButtonVisible => HRWidgetEnabled;
        [DependsOn(nameof(WorkoutMode))]
        public bool NavHeartRateButtonEnabled => WorkoutMode.Value.IsRunningState();
        [DependsOn(nameof(WorkoutMode))]
        public bool ConstantWattsButtonVisible => ConstantWattsAvailable;
        [DependsOn(nameof(WorkoutMode))]
        public bool ConstantWattsButtonEnabled => WorkoutMode.Value.IsRunningState();
        /// <summary>
        /// Raised by SendConstantWattsTarget after it may have turned constant watts on.
        /// </summary>
        public bool ConstantWattsButtonSelected => ConstantWattsModel?.ConstantWattsEnabled == true;

        // closed captions: video workouts only, from the caption settings and the caption stream
        public bool ClosedCaptionsButtonVisible => IsVideoWorkout && closedCaptionsSettings != null;
        public bool ClosedCaptionsButtonEnabled => ClosedCaptionsButtonVisible;
        public bool ClosedCaptionsToggleShouldAnchorToBluetooth => IsShowingHeadphonesButton;
        public string CaptionsUnavailableInPreferredLanguageString => AppStrings.tv_closed_captions_default;

        /// <summary>
        /// The setter toggles only when the value differs: writing true while captions are off runs
        /// the toggle, writing true while they are on does nothing. It leaves isClosedCaptionsOn
        /// unchanged, so the shown state still waits for the settings' report.
        /// </summary>
        public bool IsClosedCaptionsToggled
        {
            get => isClosedCaptionsOn;
            set
            {
                if (value != isClosedCaptionsOn)
                    ToggleClosedCaptions.Execute(null);
            }
        }

        // volume on the pause overlay: the console's on a built-in console, the app's (trainer and music) elsewhere
        public VolumeType WorkoutPauseVolumeType => localSettings.IsBuiltIn ? VolumeType.System : VolumeType.Master;

        /// <summary>
        /// Builds a mixer service over the media settings on each read to get the master volume as
        /// the user sees it.
        /// </summary>
        public float LastMasterVolume => new MasterVolumeMixerService(mediaSettings).UserDisplayedMasterVolume;

        /// <summary>
        /// The console reports a percentage: 40 gives 0.4, and no console or basic info gives 0.
        /// </summary>
        public float LastSystemVolume => (localSettings.WorkoutContainer?.Console?.LatestBasicInfo?.Volume ?? 0) / 100f;

        public bool VolumeScreenCurrentlyUp => volumeScreenCurrentlyUp;

        /// <summary>
        /// Has to run before the views read the widget fields, and pairs with CleanUpWidgets, which
        /// releases everything this method subscribes.
        /// </summary>
        private void InitWidgets()
        {
            // Seeds the slider from the same source ApplyVolume will write to, so opening the
            // overlay shows the current level.
            SystemVolume.Value = WorkoutPauseVolumeType == VolumeType.System ? LastSystemVolume : LastMasterVolume;
            UpdateActivePulseToggleVisibility();
            UpdateSmartAdjustToggleVisibility();
            // Taken from whether the container can resolve the native competition service, which
            // CompetitionsIsReady then reads.
            IsUsingNativeCompetitionService.Value = Mvx.CanResolve<INativeCompetitionService>();

            if (facadeFactoryDependencies != null)
                ConstantWattsModel = new ConstantWattsModel(facadeFactoryDependencies);

            activePulseModeSub = workoutFeatureService?.WhenActivePulseModeChanged?.SubscribeWithErrorLogging(_ =>
            {
                RaisePropertyChanged(nameof(ActivePulseEnabled));
                // Re-running the badge with its current state turns Found into ActivePulseOn when
                // the mode is switched on.
                UpdateHRBadge(HRBadgeState.Value);
            });
            smartAdjustModeSub = workoutFeatureService?.WhenScalingModeChanged?.SubscribeWithErrorLogging(_ =>
                RaisePropertyChanged(nameof(TrainingModeEnabled)));
            debugPulseSub = workoutFeatureService?.WhenShowDebugPulseChangeLevelView?.SubscribeWithErrorLogging(show =>
                ShowDebugPulseMoreInfo.Value = show);

            var music = MediaService?.Music;
            if (music != null)
            {
                // Seeded from the current values so the view has them before the first change
                // event arrives.
                FeedFmMusicState.Value = music.FeedFmMusicState;
                TrainerSelectStationEnabled.Value = music.CurrentStationIsTrainerSelect;
                feedFmStateSub = music.OnFeedFmMusicStateChange?.SubscribeWithErrorLogging(state => FeedFmMusicState.Value = state);
                audioTrackSub = music.OnAudioTrackChanged?.SubscribeWithErrorLogging(track => AudioTrack.Value = track);
                trainerSelectSub = music.CurrentStationIsTrainerSelectChanged?.SubscribeWithErrorLogging(on => TrainerSelectStationEnabled.Value = on);
            }
            // the Feed.fm notification's tap asks for the music controls; their close clears its tap guard
            if (Mvx.TryResolve<MvvmCross.Plugins.Messenger.IMvxMessenger>(out var messenger))
                feedFmNotificationTappedToken = messenger.Subscribe<Music.FeedFm.Notifications.FeedFmNotificationViewModel.FeedFmNotificationTapped>(_ => DoShowMusicControls(15, true));

            closedCaptionsOnSub = closedCaptionsSettings?.IsClosedCaptionsOnObservable?.SubscribeWithErrorLogging(ClosedCaptionsOnChanged);
            // the observable tells only of changes: the captions start as the settings hold them (a signed-in user's account)
            if (closedCaptionsSettings != null)
                ReadClosedCaptionsOn().SafeFireAndForget(false, e => Log.Error("Workout", "Could not read the closed captions' state", e));
            // Captions are monitored only in video workouts; CleanUpWidgets removes the handler
            // without that check, which C# allows for a handler that was never added.
            if (closedCaptionsMonitoringService != null && IsVideoWorkout)
            {
                closedCaptionsMonitoringService.ClosedCaptionReceived += OnClosedCaptionReceived;
                closedCaptionsMonitoringService.StartMonitoringCaptions();
            }

            var helper = localSettings.WorkoutContainer?.HeartRateHelper;
            if (helper != null)
            {
                // The badge shows Searching until the helper reports a pulse or a lost connection.
                UpdateHRBadge(Widgets.HRBadgeState.Searching);
                // A strap reading of 72 gives Found, or ActivePulseOn when Active Pulse is on, and
                // a reading of 0 gives Disconnected. The connection-lost stream is merged in and
                // its values are read the same way.
                badgeSub = helper.WhenStrapHeartRateUpdated.Select(hr => hr > 0).Merge(helper.WhenHeartRateConnectionLost).SubscribeWithErrorLogging(found =>
                    UpdateHRBadge(found ? Widgets.HRBadgeState.Found : Widgets.HRBadgeState.Disconnected));
            }
        }

        /// <summary>
        /// Used once at start, because the settings' observable reports only later changes.
        /// </summary>
        private async System.Threading.Tasks.Task ReadClosedCaptionsOn() => ClosedCaptionsOnChanged(await closedCaptionsSettings.GetIsClosedCaptionsOn());

        private void ClosedCaptionsOnChanged(bool on)
        {
            isClosedCaptionsOn = on;
            // Captions are shown only when they are on and the workout is a video workout; a
            // non-video workout keeps them hidden even with the setting on.
            IsClosedCaptionsVisible.Value = on && IsVideoWorkout;
            RaisePropertyChanged(nameof(IsClosedCaptionsToggled));
        }

        private void OnClosedCaptionReceived(object sender, string caption)
        {
            ClosedCaptions.Value = caption;
        }

        /// <summary>
        /// Found is promoted to ActivePulseOn while Active Pulse is on. The bold text is always the
        /// heart-rate label, and only the light text varies: Searching shows "searching", Found and
        /// ActivePulseOn show "connected", and any other state shows nothing.
        /// </summary>
        private void UpdateHRBadge(HRBadgeState state)
        {
            if (ActivePulseEnabled && state == Widgets.HRBadgeState.Found)
                state = Widgets.HRBadgeState.ActivePulseOn;
            HRBadgeState.Value = state;
            switch (state)
            {
                case Widgets.HRBadgeState.Searching:
                    HRBadgeBoldText.Value = AppStrings.heart_rate;
                    HRBadgeLightText.Value = AppStrings.searching;
                    break;
                case Widgets.HRBadgeState.Found:
                case Widgets.HRBadgeState.ActivePulseOn:
                    HRBadgeBoldText.Value = AppStrings.heart_rate;
                    HRBadgeLightText.Value = AppStrings.heart_rate_connected;
                    break;
                default:
                    HRBadgeBoldText.Value = AppStrings.heart_rate;
                    HRBadgeLightText.Value = string.Empty;
                    break;
            }
        }

        /// <summary>
        /// A null notifier is ignored. Each call adds one more subscription, and CleanUpWidgets
        /// releases them all by clearing the composite, which disposes its items.
        /// </summary>
        public void AddHRWidgetModeSubscription(IHRWidgetModeNotifier notifier)
        {
            if (notifier == null)
                return;
            hrWidgetModeSub.Add(notifier.HRWidgetTypeChanged.SubscribeWithErrorLogging(type => ActiveHRwidget.Value = type));
        }

        public void UpdateActivePulseToggleVisibility()
        {
            ShowActivePulseToggle.Value = workoutFeatureService?.IsActivePulseAvailableInWorkout() == true;
        }

        public void UpdateSmartAdjustToggleVisibility()
        {
            ShowSmartAdjustToggle.Value = workoutFeatureService?.IsSmartAdjustAvailableInWorkout() == true;
        }

        /// <summary>
        /// With no model this does nothing. If constant watts is off, a target of 150 first
        /// requests the mode on and then requests 150, then raises the selected flag for the
        /// button.
        /// </summary>
        public void SendConstantWattsTarget(int target)
        {
            if (ConstantWattsModel == null)
                return;
            if (!ConstantWattsModel.ConstantWattsEnabled)
                ConstantWattsModel.RequestConstantWattsChange(true);
            ConstantWattsModel.RequestTargetWattsChange(target);
            RaisePropertyChanged(nameof(ConstantWattsButtonSelected));
        }

        public void SendSwipeAnalytics(bool isOpen, string hudType)
        {
            analytics?.InWorkoutWidgetInteraction(CurrentWorkout, "Swipe", isOpen, hudType);
        }

        /// <summary>
        /// The leaderboard is toggled only when it is visible, because toggling a hidden
        /// leaderboard would open it.
        /// </summary>
        public void OnWebViewRenderProcessGone()
        {
            Log.Error("Workout", "The leaderboard web view's render process is gone; the leaderboard is closed");
            if (widgetManager?.IsLeaderboardVisible.Value == true)
                widgetManager.ToggleLeaderboardWidget();
        }

        public void SystemVolumeSlidingStarted()
        {
            isUserSlidingVolume = true;
        }

        /// <summary>
        /// Releasing the slider always commits its final value, which also reaches the console
        /// because sliding has ended.
        /// </summary>
        public void SystemVolumeReleased()
        {
            isUserSlidingVolume = false;
            ApplyVolume(SystemVolume.Value, true);
        }

        /// <summary>
        /// On a built-in console the level goes only to the console, mapped by SystemVolumeHelper,
        /// and only when committed or not being slid; the early return keeps video and music
        /// untouched there. Elsewhere video and music both get the level with the commit flag.
        /// </summary>
        private void ApplyVolume(float volume, bool commit)
        {
            SystemVolume.Value = volume;
            if (WorkoutPauseVolumeType == VolumeType.System)
            {
                if (commit || !isUserSlidingVolume)
                    localSettings.WorkoutContainer?.InWorkoutSystemVolumeInteractor?.SetConsoleVolume(SystemVolumeHelper.MapVolume(volume));
                return;
            }
            MediaService?.SetVideoVolume(volume, commit);
            MediaService?.SetMusicVolume(volume, commit);
        }

        /// <summary>
        /// Opens the music controls from a tap on the music widget; the controls take no other tap
        /// for blockSeconds or until they close.
        /// </summary>
        public void DoShowMusicControls(int blockSeconds, bool showSafely)
        {
            if (!CanClickMusicControls.Value)
                return;
            CanClickMusicControls.Value = false;
            Observable.Timer(TimeSpan.FromSeconds(blockSeconds)).SubscribeWithErrorLogging(_ => CanClickMusicControls.Value = true);
            if (Mvx.TryResolve<IDialogPresenter>(out var dialogPresenter))
            {
                dialogPresenter?.ShowDialog<Music.ViewModels.InWorkoutMusicControlsViewModel>(showSafely: showSafely,
                    arbitraryData: new MusicControlsInitializationData
                    {
                        SecondsToKeepAliveAfterInteraction = TimeSpan.FromSeconds(Music.ViewModels.InWorkoutMusicControlsViewModel.SecondsToKeepAliveAfterInteraction),
                        OnAppear = () =>
                        {
                            // OnAppear and OnDismiss keep volumeScreenCurrentlyUp and
                            // MusicOverlayShowing in step with the dialog's real visibility.
                            volumeScreenCurrentlyUp = true;
                            MusicOverlayShowing.Value = true;
                        },
                        OnDismiss = () =>
                        {
                            volumeScreenCurrentlyUp = false;
                            MusicOverlayShowing.Value = false;
                            CanClickMusicControls.Value = true;
                            // The dismissal is published so the notification side hears that the
                            // controls closed.
                            if (Mvx.TryResolve<MvvmCross.Plugins.Messenger.IMvxMessenger>(out var messenger))
                                messenger.Publish(new Music.FeedFm.Notifications.FeedFmNotificationViewModel.FeedFmNotificationDismissed(this));
                        },
                    });
            }
        }

        /// <summary>
        /// Nulling each field after disposing it means a second call skips that field.
        /// ConstantWattsModel is nulled, so ConstantWattsAvailable and its button read false
        /// afterwards.
        /// </summary>
        private void CleanUpWidgets()
        {
            hrWidgetModeSub.Clear();
            activePulseModeSub?.Dispose();
            activePulseModeSub = null;
            smartAdjustModeSub?.Dispose();
            smartAdjustModeSub = null;
            debugPulseSub?.Dispose();
            debugPulseSub = null;
            feedFmStateSub?.Dispose();
            feedFmStateSub = null;
            feedFmNotificationTappedToken?.Dispose();
            feedFmNotificationTappedToken = null;
            audioTrackSub?.Dispose();
            audioTrackSub = null;
            trainerSelectSub?.Dispose();
            trainerSelectSub = null;
            closedCaptionsOnSub?.Dispose();
            closedCaptionsOnSub = null;
            badgeSub?.Dispose();
            badgeSub = null;
            if (closedCaptionsMonitoringService != null)
            {
                closedCaptionsMonitoringService.ClosedCaptionReceived -= OnClosedCaptionReceived;
                closedCaptionsMonitoringService.StopMonitoringCaptions();
            }
            ConstantWattsModel?.Dispose();
            ConstantWattsModel = null;
            widgetManager?.Dispose();
        }
    }
}
