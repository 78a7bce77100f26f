/*
 * A view model that drives the in-workout screen from the console's state-change stream. Init
 * subscribes to the console, BLE, heart-rate, video-buffer and music streams; each handler updates
 * bindable NC fields that the view observes. Console transitions set the visible pages, the HUD
 * types and WorkoutMode, and decide whether to auto-resume a pause. Several end triggers (finish,
 * stop, console loss, BLE timeout, errors) all funnel into NavigateAway. NavigateAway runs only
 * once: it cleans up every subscription, then either returns to the dashboard or demo loop, or
 * uploads the log before closing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

using fenreVio.Api.DataObjects;
using fenreVio.Collections;
using static fenreVio.Formatters.ValueFormatters;
using fenreVio.Logger;

using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;

using Shire.Core;
using Shire.Core.FitPro.Console;
using Shire.Core.Extensions;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using Shire.Core.Util.Extensions;

using Wolf.Core.Analytics;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Services.WorkoutContainer;
using Wolf.Core.Services.WorkoutContainer.Pages.Sliders;
using Wolf.Core.ViewModels.InWorkout.Header.Pages;
using Wolf.Core.ViewModels.LogScreen;
using Wolf.Core.Util;
using Wolf.Core.Music.ViewModels;
using fenreVio.Video;

using Wolf.Core.Hollywood.Services.VideoBufferMonitoring;
using Pelrenia.Core.Ble.Service;
using Shire.Core.Hollywood;
using Pelrenia.Core.Util;
using Shire.Core.Services.InAppNotifications;
using Wolf.Core.Ble.ConnectedBluetoothAccessories;
using Wolf.Core.ViewModels.InWorkout.Notifications;
using Wolf.Core.ViewModels.InWorkout.Widgets;
using ConsoleState = Pelrenia.Core.Console.ConsoleState;
using Wolf.Core.Services.UploadWorkoutLogs;
using Wolf.Core.Services.UploadWorkoutLogs.InWorkout;
using Wolf.Core.Source.Services.InWorkout;

namespace Wolf.Core.ViewModels.InWorkout
{
    public partial class InWorkoutViewModel : BaseViewModel, ISingletonScreen, ILogScreenNavigator, IInWorkoutUploadViewPresenter
    {
        /// <summary>
        /// Starting value of the BLE reconnect countdown. The countdown ticks once per second, so
        /// 600 gives about ten minutes before the workout is ended with an error.
        /// </summary>
        protected int BleReconnectTimeoutSeconds = 600;
        /// <summary>
        /// Owned by StartBleDisconnectTimerTicking, which cancels the old source and replaces it on
        /// each start. A reconnect or CleanUp cancels it to stop the countdown without navigating
        /// away.
        /// </summary>
        private CancellationTokenSource reconnectCountdownCTS;
        public const int PauseScreenShownTimeoutMS = 3000;
        public const int SliderActivityTimeoutMS = 10000;

        protected const double BufferTargetSeconds = 240;
        /// <summary>
        /// Buffer percentage below which the buffering message appears during warmup. It is also
        /// the threshold DoPauseButtonTapped uses to decide whether to suppress the next update.
        /// </summary>
        private const int BufferDisplayCutoff = 26;

        /// <summary>
        /// Set once, under navigateLock, in NavigateAway. The state-change callbacks read it
        /// without the lock to ignore events after navigation has begun, so it is volatile.
        /// </summary>
        private volatile bool navigatedAway;
        private readonly object navigateLock = new object();
        /// <summary>
        /// Becomes true when the console reaches Running or cooldown. NavigateAway uses it to
        /// choose between uploading a log and simply disposing the workout, and OnViewShown uses it
        /// for volume visibility.
        /// </summary>
        private bool workoutEntered;
        /// <summary>
        /// Set on entering cooldown. It keeps VideoPlaybackCompleted from starting a second
        /// cooldown.
        /// </summary>
        private bool cooldownEntered;
        /// <summary>
        /// One-shot flag: HandleVideoBufferStatusChange honours it for the next status only and
        /// then clears it.
        /// </summary>
        private bool suppressBufferMessage;
        /// <summary>
        /// Time of the last accepted cooldown start. DoGoToCooldown ignores repeat calls within
        /// five seconds of it.
        /// </summary>
        private DateTime? cooldownStartedDate;

        /// <summary>
        /// Starts as Connected so that the first Disconnected event is seen as a change and starts
        /// the reconnect countdown.
        /// </summary>
        private ConsoleConnectionState previousConnectionState = ConsoleConnectionState.Connected;

        /// <summary>
        /// True while the BLE console is in any state other than Connected. It also enables
        /// QuitWorkoutWithFailedReconnect.
        /// </summary>
        public readonly BooleanCycle Reconnecting = new BooleanCycle();
        public readonly INC<string> ReconnectingText = new NC<string>();
        public readonly INC<bool> EndWorkoutVisible = new NC<bool>();
        public readonly INC<bool> VolumeVisible = new NC<bool>();
        public readonly BooleanCycle FabContainerOpen = new BooleanCycle();
        public readonly BooleanCycle FabExpanded = new BooleanCycle();
        public readonly BooleanCycle NoLongerFollowingWorkout = new BooleanCycle();
        public readonly INC<InWorkoutHeaderHudType> HudScreenType = new NC<InWorkoutHeaderHudType>(InWorkoutHeaderHudType.Stats);
        public readonly INCList<InWorkoutHeaderHudType> HudScreenTypes = new NCList<InWorkoutHeaderHudType>();
        public readonly INC<double> LeftSliderValue = new NC<double>();
        public readonly INCList<Type> Pages = new NCList<Type> ();
        public readonly INC<int> PauseTimeoutSecondsRemaining = new NC<int>();
        public readonly INC<int> BLEDisconnectTimeoutSecondsRemaining = new NC<int>();
        public readonly INC<double> RightSliderValue = new NC<double>();
        /// <summary>
        /// The toggle button's state machine starts closed. DoPerformToggleButtonAction and the HUD
        /// navigation methods move it between states.
        /// </summary>
        public readonly INC<ToggleButtonMode> ToggleButtonMode = new NC<ToggleButtonMode>(ViewModels.InWorkout.ToggleButtonMode.OpenFabBar);
        public readonly INC<ConsoleState> WorkoutMode = new NC<ConsoleState>();
        public readonly INC<bool> ErrorRunningWorkout = new NC<bool>();
        public readonly INC<bool> ErrorStartingWorkout = new NC<bool>();
        public readonly INC<bool> ConnectedToHeartRateMonitor = new NC<bool>();
        /// <summary>
        /// Starts visible. CheckPagesVisible hides the pages for video workouts while the console
        /// is running or paused out of a running state.
        /// </summary>
        public readonly INC<bool> PagesVisible = new NC<bool>(true);
        public readonly INC<bool> ManualControlOverrideEnabled = new NC<bool>(false);
        public readonly INC<bool> IsWorkoutEnding = new NC<bool>(false);
        public readonly INC<bool> UseResumablePauseScreen = new NC<bool>(true);
        public readonly INC<bool> FabExpandEnabled = new NC<bool>(true);
        public readonly INC<string> BufferingText = new NC<string>();
        public readonly INC<bool> ShowBufferingText = new NC<bool>();

        public BooleanCycle VolumeScreenAvailable = new BooleanCycle();
        public INC<float> FabExpandedAlpha = new NC<float>(1);
        public readonly INC<string> SecondsBufferedText = new NC<string>();
        public readonly INC<string> VideoQualityText = new NC<string>();

        /// <summary>
        /// Optional services default to null, and every use of them below is null-conditional. The
        /// video buffer service, however, is dereferenced directly and must be supplied.
        /// </summary>
        public InWorkoutViewModel(
                ILocalSettings localSettings,
                IVideoBufferMonitoringService videoBufferService,
                IVideoService videoService,
                IMvxViewModelLoader mvxViewModelLoader,
                IBleConsoleService bleConsoleService = null,
                IBleRadioStatusService bleRadioStatusService = null,
                IWolfAnalytics analytics = null
            )
            : base(localSettings)
        {
            this.analytics = analytics;
            this.bleConsoleService = bleConsoleService;
            this.bleRadioStatusService = bleRadioStatusService;
            this.videoBufferService = videoBufferService;
            this.VideoService = videoService;
            this.viewModelLoader = mvxViewModelLoader;
            // The buffer status handler is attached before monitoring is started.
            this.videoBufferStatusSub = this.videoBufferService.WhenVideoBufferStatusChanged
                .Subscribe(HandleVideoBufferStatusChange);
            this.videoBufferService.StartVideoBufferMonitoring();
            // Seeds the quality text from the current resolution, or empty when there is no
            // player. The subscription below then keeps it current.
            this.VideoQualityText.Value = videoService?.PreBufferedVideoPlayer?.VideoResolution ?? string.Empty;
            this.videoFormatSub = videoService?.PreBufferedVideoPlayer?.WhenVideoResolutionChanged.Subscribe(quality =>
            {
                this.VideoQualityText.Value = quality;
            });
            // Playback resumes both when an audio source connects and when one disconnects.
            if (this.VideoService?.PreBufferedVideoPlayer != null)
            {
                this.VideoService.PreBufferedVideoPlayer.AudioSourceConnectedOption = AudioSourceChangeOption.Resume;
                this.VideoService.PreBufferedVideoPlayer.AudioSourceDisconnectedOption = AudioSourceChangeOption.Resume;
            }

            // Each TryResolve leaves its field null when the service is not registered, so later
            // code must tolerate a missing feature service or missing settings.
            Mvx.TryResolve(out this.workoutFeatureService);
            Mvx.TryResolve(out this.developerSettings);
            Mvx.TryResolve(out this.mediaSettings);
            Mvx.TryResolve(out this.closedCaptionsSettings);
            Mvx.TryResolve(out this.closedCaptionsMonitoringService);
            // the widgets follow this workout: its runner's change level (none without smart adjust)
            Mvx.TryResolve(out IInAppNotificationService notificationService);
            Mvx.TryResolve(out Services.Leaderboard.ILeaderboardAnalyticTracker leaderboardAnalytics);
            // The widget manager and follow-message view model receive the workout runner or its
            // change level through null-conditionals. Either value is null when no workout
            // container exists.
            this.widgetManager = new WidgetManager(leaderboardAnalytics, localSettings, notificationService, this.currentConsoleService,
                this.workoutSettings, analytics, localSettings.WorkoutContainer?.WorkoutRunner?.WorkoutChangeLevel);
            this.FollowMessageViewModel = new FollowMessageViewModel(notificationService, this.workoutFeatureService,
                localSettings.WorkoutContainer?.WorkoutRunner, this.IsVideoWorkout);
            // The Bluetooth button exists only when the accessories service resolves; otherwise
            // BluetoothButtonViewModel stays unset.
            if (Mvx.TryResolve(out IConnectedBluetoothAccessories connectedBluetoothAccessories))
                this.BluetoothButtonViewModel = new BluetoothAccessoriesButtonViewModel(localSettings, connectedBluetoothAccessories);
        }

        /// <summary>
        /// Turns each buffer status into bound text and decides whether the warmup buffering banner
        /// shows. The banner has hysteresis: it appears when the buffer drops below 26% and stays
        /// up until the buffer passes 99%. For example, readings of 20% then 60% keep it shown, and
        /// 100% hides it.
        /// </summary>
        private void HandleVideoBufferStatusChange(VideoBufferMonitoringService.VideoBufferingStatus status)
        {
            this.BufferingText.Value = status.BufferText;

            // More than 60 seconds is shown with the minutes-format string through
            // SecondsFormatter. For example, 90 gives the minutes text and 45 gives the seconds
            // text.
            if (status.BufferedSeconds > 60)
            {
                this.SecondsBufferedText.Value = string.Format(
                    AppStrings.buffering_minutes_buffered,
                    SecondsFormatter.Format(status.BufferedSeconds)
                );
            }
            else
            {
                this.SecondsBufferedText.Value = string.Format(AppStrings.buffering_seconds_buffered, status.BufferedSeconds);
            }
            // Reset cutoff at 99% and don't display again until we go below cutoff percentage
            if (status.BufferPercentage > 99 || suppressBufferMessage || WorkoutMode.Value != ConsoleState.InWarmup)
            {
                // Hidden whenever the buffer is nearly full, a pause has asked for suppression, or
                // the console is not in warmup.
                this.ShowBufferingText.Value = false;
            }
            else
            {
                // OR-ing in the current value is what keeps an already shown banner up above the
                // cutoff.
                this.ShowBufferingText.Value = status.BufferPercentage < BufferDisplayCutoff || ShowBufferingText.Value;
            }
            // The suppression requested by a pause applies to this one update only.
            suppressBufferMessage = false;
        }

        /// <summary>
        /// Must run before the screen can react to the console. It returns at once when there is no
        /// console, leaving every subscription unset. The setup runs on a worker thread through
        /// Task.Run.
        /// </summary>
        public async Task Init()
        {
            if (this.localSettings?.Console == null)
            {
                Log.Trace("Workout", "Abandoning InWorkoutViewModel Init since Console is null");
                return;
            }

            await Task.Run(() =>
            {
                var workout = this.localSettings.WorkoutContainer;
                // The slider models and pause-screen style come from the container's console
                // configuration. Without a configuration, the sliders are null and the resumable
                // pause screen is off.
                this.VolumeScreenAvailable = workout?.VolumeScreenAvailable;
                this.LeftSliderModel = workout?.ConsoleConfiguration?.LeftSlider;
                this.RightSliderModel = workout?.ConsoleConfiguration?.RightSlider;
                this.UseResumablePauseScreen.Value = workout?.ConsoleConfiguration?.CanResumeWithButton ?? false;

                var conf = workout?.ConsoleConfiguration;
                this.Pages.Value = conf?.MainWarmupPages;
                // WorkoutMode is forced to InWarmup until the console reports a state.
                // UpdateWorkoutMode then overwrites it on every transition.
                this.WorkoutMode.Value = ConsoleState.InWarmup;

                this.localSettings.Console.PauseOverrideEnabled = false;
                // Every console transition passes through UpdateWorkoutMode, which maintains
                // WorkoutMode, the pause override and auto-resume.
                this.consoleStateChangedSub = this.localSettings.Console
                    .WhenStateChanged
                    .SubscribeWithErrorLogging(this.UpdateWorkoutMode);
                // A console replaced by null means the connection is gone. Only the first such
                // event ends the workout with an error.
                this.consoleChangedSub = this.bleConsoleService?.WhenConsoleChanged
                    .Where(x => x == null)
                    .Take(1)
                    .SubscribeAsyncWithErrorLogging(async _ => await this.NavigateAway(showError: true));

                // Reaching UserFinished straight from UserStopped is treated as an error exit. Any
                // other route to UserFinished, and any UserStopped, navigates away normally.
                // NavigateAway's guard collapses these overlapping triggers into a single
                // navigation.
                this.whenResultsErrorSub = this.localSettings.Console
                    .WhenStateChanged
                    .Where(x => x.Current == ConsoleState.UserFinished && x.Old == ConsoleState.UserStopped)
                    .SubscribeAsyncWithErrorLogging(async _ => await this.NavigateAway(showError: true));
                this.whenResultsSub = this.localSettings.Console
                    .WhenStateChanged
                    .Where(x => x.Current == ConsoleState.UserFinished && x.Old != ConsoleState.UserStopped)
                    .SubscribeAsyncWithErrorLogging(async _ => await this.NavigateAway());

                this.whenIdleSub = this.localSettings.Console
                    .WhenStateChanged.Where(x => x.Current == ConsoleState.UserStopped)
                    .SubscribeAsyncWithErrorLogging(async _ => await this.NavigateAway());
                this.pagesVisibleSub = this.localSettings.Console
                    .WhenStateChanged
                    .SubscribeWithErrorLogging(this.CheckPagesVisible);

                // Decided once at Init: if the console is already UserPaused, the workout is being
                // recovered into a pause. The filters below then accept transitions out of a pause
                // that would otherwise be ignored.
                var recoverPause = workout != null && workout.Console.LatestBasicInfo.CurrentState == ConsoleState.UserPaused;

                // Without recovery, a return to warmup or running from UserPaused or
                // HeartratePause is only a resume. It is skipped so the pages are not reset. With
                // recovery, the first such transition must rebuild the screen.
                this.enteredWarmupSub = this.localSettings.Console
                    .WhenStateChanged
                    .Where(x => x.Current == ConsoleState.InWarmup && (recoverPause || (!recoverPause && x.Old != ConsoleState.UserPaused && x.Old != ConsoleState.HeartratePause)))
                    .SubscribeWithErrorLogging(_ =>
                    {
                        if (this.navigatedAway)
                            return;

                        // Re-entering warmup restores the warmup pages and disables the start key
                        // on the console.
                        this.Pages.Value = conf?.MainWarmupPages;
                        this.localSettings.Console.StartKeyEnabled = false;

                        if (this.IsVideoWorkout)
                            this.VolumeVisible.Value = false;
                    });

                this.enteredWorkoutSub = this.localSettings.Console
                    .WhenStateChanged
                    .Where(x => x.Current == ConsoleState.Running && (recoverPause || (!recoverPause && x.Old != ConsoleState.UserPaused && x.Old != ConsoleState.HeartratePause)))
                    .SubscribeWithErrorLogging(_ =>
                    {
                        if (this.navigatedAway)
                            return;

                        // Running sets the workout pages and the HUD list: Stats only on phones,
                        // Stats then Charts on tablets.
                        this.Pages.Value = conf?.MainWorkoutPages;
                        var pages = new List<InWorkoutHeaderHudType>()
                        {
                            InWorkoutHeaderHudType.Stats
                        };
                        if (this.IsTablet)
                            pages.Add(InWorkoutHeaderHudType.Charts);
                        this.HudScreenTypes.Value = pages;
                        if (this.IsVideoWorkout)
                        {
                            // For video workouts, entering Running starts watching for playback
                            // completion, which leads into cooldown.
                            this.MonitorVideoBuffering();
                            this.VolumeVisible.Value = true;
                        }

                        this.workoutEntered = true;
                    });

                // Unlike warmup and running, only a return from HeartratePause is filtered here; a
                // cooldown reached from UserPaused still passes.
                this.enteredCoolDownSub = this.localSettings.Console
                        .WhenStateChanged
                        .Where(x => x.Current == ConsoleState.InCoolDown && (recoverPause || x.Old != ConsoleState.HeartratePause))
                        .SubscribeWithErrorLogging(x =>
                        {
                            Log.Trace("Workout", "Starting enteredCoolDownSub");
                            // The subscription disposes itself on its first accepted event, so
                            // cooldown setup runs at most once per Init.
                            this.enteredCoolDownSub?.Dispose();
                            this.enteredCoolDownSub = null;
                            Log.Trace("Workout", "enteredCoolDownSub disposed");

                            // When the cooldown pages are already showing, nothing else is
                            // changed.
                            if (this.Pages.Value == conf?.MainCooldownPages)
                                return;

                            // An open FAB bar is closed first, through the same toggle action a
                            // tap would perform.
                            if (this.ToggleButtonMode.Value == ViewModels.InWorkout.ToggleButtonMode.CloseFabBar)
                            {
                                Log.Trace("Workout", "enteredCoolDownSub Closing fabbar");
                                this.DoPerformToggleButtonAction();
                            }

                            this.Pages.Value = conf?.MainCooldownPages;
                            this.workoutEntered = true;
                            this.cooldownEntered = true;
                            this.CooldownEntered.Value = true;

                            Log.Trace("Workout", "enteredCoolDownSub finished");
                        });

                // Only the first workout-ending signal is taken. It hides the pause screen through
                // PauseScreenShown.
                this.whenWorkoutEndingSub = this.localSettings.Console
                    .WhenWorkoutEnding
                    .Take(1)
                    .SubscribeWithErrorLogging(_ =>
                    {
                        Log.Trace("Workout", "whenWorkoutEndingSub called. Setting IsWorkoutEnding.Value = true");
                        this.IsWorkoutEnding.Value = true;
                    });

                // Requests a generation-1 garbage collection every 30 seconds on intervalScheduler
                // until CleanUpSubscribers disposes it.
                this.gcSub = Observable.Interval(TimeSpan.FromSeconds(30), intervalScheduler)
                        .SubscribeWithErrorLogging(x => GC.Collect(1));

                // Decorator changes recompute NoLongerFollowingWorkout. The null-conditional
                // leaves this unset when there is no workout, but the call to
                // OverrideDecoratorsChanged below still runs once.
                this.userOverrideDecoratorChangedSub = workout?.WorkoutRunner
                    .WhenOverrideDecoratorChanged
                    .SubscribeWithErrorLogging(this.OverrideDecoratorsChanged);

                if (workout != null)
                {
                    // The subscriptions above only see future transitions. A running or cooldown
                    // console re-emits its current state so the filters fire now. A paused console
                    // is fed straight to UpdateWorkoutMode with a default old state.
                    ConsoleState consoleState = workout.Console.LatestBasicInfo.CurrentState;
                    if (consoleState.IsRunningState() || consoleState == ConsoleState.InCoolDown)
                        workout.Console.ChangeManager.RetriggerCurrentStateChange();
                    else if (consoleState == ConsoleState.UserPaused)
                        this.UpdateWorkoutMode(new StateChange(default(ConsoleState), ConsoleState.UserPaused));
                }

                this.InitWidgets();
                this.ScanForHeartRateMonitor();
                this.SetupBLERecoveryIfBLE();

                this.OverrideDecoratorsChanged();
                if (this.VideoService?.PreBufferedVideoPlayer != null && workout != null)
                {
                    var dev = workout.Workout;
                    if (dev?.IsVideoWorkout() == true)
                    {
                        // Music info can arrive after start. The first non-empty track list
                        // restores the saved music volume and ends this subscription.
                        this.musicTracksInfoSub = this.localSettings.WorkoutContainer?.MusicInfoService?.WhenMusicInfoChanged?.Subscribe(
                            (tracks) =>
                            {
                                if (tracks.CountSafe() > 0)
                                {
                                    this.VideoService.PreBufferedVideoPlayer.AudioVolume = this.localSettings.LastMusicVolume;
                                    this.musicTracksInfoSub?.Dispose();
                                }
                            },
                            (ex) =>
                            {
                                Log.Error("Workout", "Error with subscription for MusicInfoService in InWorkoutViewModel", ex);
                            });

                        // Music audio starts muted unless track info is already known. The trainer
                        // track uses the saved trainer volume.
                        this.VideoService.PreBufferedVideoPlayer.AudioVolume = workout.MusicInfoService?.HasMusicTrackInfo == true ? this.localSettings.LastMusicVolume : 0;
                        this.VideoService.PreBufferedVideoPlayer.VideoVolume = this.localSettings.LastTrainerVolume;

                        if (this.localSettings.IsBuiltIn)
                        {
                            // On built-in consoles, a volume change from the console's hardware
                            // opens the music controls dialog.
                            this.systemVolumeSub = workout.Console.WhenMetricChanged.Where(x => x.Metric == MetricChange.MetricType.Volume).SubscribeWithErrorLogging(_ =>
                            {
                                this.DoShowMusicControls();
                            });
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Reconnect handling applies only to non-built-in consoles that expose a connection-state
        /// stream.
        /// </summary>
        private void SetupBLERecoveryIfBLE()
        {
            if (this.localSettings.IsBuiltIn)
            {
                return;
            }
            if (this.bleConsoleService?.WhenConnectionStateChanged != null)
            {
                this.bleStateChangedSub = bleConsoleService.WhenConnectionStateChanged.SubscribeAsyncWithErrorLogging(HandleBLEStateChangedForRecovery);
            }
        }

        /// <summary>
        /// Drives both the reconnect countdown and the reconnect banner from each BLE state. A
        /// first Disconnected starts the countdown, and Connected cancels it. Any non-Connected
        /// state shows the banner and arms a 30-second timer, which RecoveryStillInProgress turns
        /// into the still-lost text with an end-workout button.
        /// </summary>
        private async Task HandleBLEStateChangedForRecovery(ConsoleConnectionState state)
        {
            this.Reconnecting.Value = (state != ConsoleConnectionState.Connected);
            // Comparing with previousConnectionState keeps repeated Disconnected events from
            // restarting the countdown. States other than Disconnected and Connected leave
            // previousConnectionState unchanged.
            if (state == ConsoleConnectionState.Disconnected && this.previousConnectionState != state)
            {
                this.previousConnectionState = state;
                this.BLEDisconnectTimeoutSecondsRemaining.Value = BleReconnectTimeoutSeconds;
                // The countdown runs in the background until it reaches zero or is cancelled. The
                // reconnect banner logic below runs right away for this event.
                _ = StartBleDisconnectTimerTicking();
            }
            else if (state == ConsoleConnectionState.Connected)
            {
                this.previousConnectionState = state;
                this.reconnectCountdownCTS?.Cancel();
            }
            // A new 30-second timer is armed only when none is pending and the end-workout button
            // is not already up. Once that button shows, later drops do not reset the text.
            if (this.Reconnecting.Value && this.recoveryTimeoutSub == null && !this.EndWorkoutVisible.Value)
            {
                this.ReconnectingText.Value = AppStrings.in_workout_ble_lost;
                this.EndWorkoutVisible.Value = false;
                this.recoveryTimeoutSub = Observable.Timer(TimeSpan.FromSeconds(30)).SubscribeWithErrorLogging(RecoveryStillInProgress);
            }
            else if (!this.Reconnecting.Value && this.recoveryTimeoutSub != null)
            {
                // On reconnect, the pending timer is dropped. The text and EndWorkoutVisible are
                // left as they are.
                this.recoveryTimeoutSub.Dispose();
                this.recoveryTimeoutSub = null;
            }
        }

        /// <summary>
        /// Fires 30 seconds after a drop if no reconnect has cancelled it. It clears the timer
        /// field so a later drop can arm a new one.
        /// </summary>
        private void RecoveryStillInProgress(long timeout)
        {
            this.recoveryTimeoutSub?.Dispose();
            this.recoveryTimeoutSub = null;
            this.ReconnectingText.Value = AppStrings.in_workout_ble_still_lost;
            this.EndWorkoutVisible.Value = true;
        }

        /// <summary>
        /// Applies only to video workouts. For example, Running hides the pages, Running to
        /// UserPaused keeps them hidden, and InWarmup or a pause from warmup shows them.
        /// </summary>
        private void CheckPagesVisible (StateChange stateChange)
        {
            if (this.localSettings.WorkoutContainer?.Workout?.IsVideoWorkout() != true) 
                return;
            
            bool running = stateChange.Current.IsRunningState();
            bool recoveringFrom = 
                stateChange.Current == ConsoleState.UserPaused && 
                stateChange.Old.IsRunningState();
            PagesVisible.Value = !(running || recoveringFrom);
        }

        /// <summary>
        /// Restarts heart-rate monitoring from scratch: old subscriptions are disposed, then new
        /// ones are attached before the scan begins. Nothing happens without a heart-rate helper.
        /// </summary>
        private void ScanForHeartRateMonitor()
        {
            this.heartRateScanSub?.Dispose();
            this.heartRateUpdateSub?.Dispose();

            var container = this.localSettings.WorkoutContainer;

            var helper = container?.HeartRateHelper;
            if (helper == null)
            {
                return;
            }

            this.heartRateScanSub = helper.WhenHeartRateConnectionInitialized
                .Take(1)
                .SubscribeWithErrorLogging(x =>
                {
                    // The strap subscription is attached only after the connection initialises.
                    // Zero readings are dropped; each positive reading marks the monitor connected
                    // and is forwarded to the console as the strap pulse.
                    this.heartRateUpdateSub = helper.WhenStrapHeartRateUpdated
                        .Where(y => y > 0)
                        .SubscribeWithErrorLogging(hr =>
                        {
                            if (!this.ConnectedToHeartRateMonitor.Value)
                            {
                                this.ConnectedToHeartRateMonitor.Value = true;
                            }
                            container?.Console?.SetStrapPulse(hr);
                        });
                });

            // remove existing connections before scanning
            helper.ForceHeartRateDisconnect();
            helper.ScanForHeartRateDevices(180);
        }

        /// <summary>
        /// OnViewIsShown is raised and the volume control refreshed on every show. The street-view
        /// setup runs only on the first show. If it fails, the workout is flagged as failed to
        /// start and the screen closes.
        /// </summary>
        public override async Task OnViewShown()
        {
            await base.OnViewShown();
            OnViewIsShown?.Invoke(this, EventArgs.Empty);
            if (IsVideoWorkout)
                VolumeVisible.Value = workoutEntered;

            if (base.viewShownCount > 1)
            {
                return;
            }
            try
            {
                if (localSettings?.WorkoutContainer?.ConsoleConfiguration?.StreetView != null)
                {
                    // only init the streetview object when we first load.
                    await localSettings.WorkoutContainer.ConsoleConfiguration.StreetView.Initialize();
                }
            }
            catch (Exception ex)
            {
                Log.Error("Workout", "An error occurred starting the workout", ex);
                this.ErrorStartingWorkout.Value = true;
                this.DoClose();
            }
        }

        private void DoFollowWorkout()
        {
            // Following the programmed workout again is possible only in a running state. It
            // switches off user overrides on the runner.
            if (!this.WorkoutMode.Value.IsRunningState())
                return;

            this.localSettings?.WorkoutContainer?.WorkoutRunner?.DisableUserOverrides(true);
            this.ManualControlOverrideEnabled.Value = false;
        }

        /// <summary>
        /// A slider touch in a running state enables the user override whose decorator matches the
        /// slider's metric. Without such a decorator, nothing changes.
        /// </summary>
        public void SliderTouched(MetricChange.MetricType sliderMetricType)
        {
            if (!this.WorkoutMode.Value.IsRunningState())
                return;

            Workout.Control.ControlType controlType = default(Workout.Control.ControlType);
            if (this.localSettings?.WorkoutContainer?.WorkoutRunner?.HasUserOverrideDecoratorOfType(
                    sliderMetricType, out controlType) == true)
            {
                this.localSettings?.WorkoutContainer?.WorkoutRunner?.EnableUserOverride(controlType);
            }
        }

        /// <summary>
        /// Static, so one lock is shared by every instance. The time check inside is per instance.
        /// </summary>
        private static readonly object cooldownLock = new object();
        /// <summary>
        /// Finishes the workout into cooldown at most once per five-second window, even when the
        /// button and a video completion both fire. For example, with a start at t=0, a call at t=3
        /// s is skipped and a call at t=7 s runs again. When finishing throws, the runner is
        /// stopped and the screen navigates away, outside the lock.
        /// </summary>
        private async Task DoGoToCooldown()
        {   // multiple events could trigger this method.  In instances of an event triggering while the first is still processing 
            // we don't need to double-execute.
            Log.Trace("Workout", $"DoGoToCooldown");
            bool error = false;
            lock (cooldownLock)
            {
                Log.Trace("Workout", "DoGoToCooldown Entering cooldownLock");
                var now = DateTime.UtcNow;
                // A null date means no cooldown has started yet. The nullable comparison is false
                // while the date is null, so the null check must come first.
                if (this.cooldownStartedDate == null || (now - this.cooldownStartedDate > TimeSpan.FromSeconds(5)))
                {   // similarly, there will be instances where a subsequent call to this method will fire after the cooldown is already underway but by the time we get to this check, 
                    // the first execution has finished.  
                    Log.Trace("Workout", "DoGoToCooldown Resetting cooldownStartedDate");
                    this.cooldownStartedDate = DateTime.UtcNow;
                    // The playback-completed trigger is dropped so it cannot request cooldown
                    // again.
                    this.videoPlaybackCompletedSub?.Dispose();
                    this.videoPlaybackCompletedSub = null;
                    try
                    {
                        if (this.localSettings.Console != null)
                        {
                            this.localSettings.Console.PauseOverrideEnabled = false;
                            Log.Trace("Workout", "DoGoToCooldown set PauseOverridEnabled = false");
                        }

                        this.localSettings.WorkoutContainer?.WorkoutRunner?.FinishWorkout();
                        Log.Trace("Workout", "DoGoToCooldown finished workout");
                    }
                    catch (Exception ex)
                    {
                        Log.Error("Workout", "Received error while going to cooldown", ex);
                        this.localSettings.WorkoutContainer?.WorkoutRunner?.Stop();
                        error = true;
                    }
                }
                else
                {
                    Log.Trace("Workout", $"Cooldown already started {(now - this.cooldownStartedDate.Value).TotalSeconds} seconds ago, start prevented");
                }
                Log.Trace("Workout", "DoGoToCooldown exiting cooldownLock");
            }
            if (error)
            {
                await NavigateAway();
            }
        }

        /// <summary>
        /// Pauses the runner and marks the pause as the user's own, so UpdateWorkoutMode will not
        /// auto-resume it. When the console was already ControlPaused and is now UserPaused, that
        /// transition is pushed through UpdateWorkoutMode by hand and the speed video player is
        /// paused.
        /// </summary>
        private void DoPauseButtonTapped()
        {
            Log.Trace("Workout", "Pause button tapped");
            // ControlPaused is read before pausing, because Pause changes the console state.
            var wasInPauseOverride = this.localSettings.Console?.LatestBasicInfo?.CurrentState == ConsoleState.ControlPaused;
            Log.Trace("Workout", $"...wasInPauseOverride: {wasInPauseOverride}");
            // Set before Pause so that the state change Pause causes already sees a user-initiated
            // pause.
            this.userInitiatedPause = true;
            if (this.localSettings?.Console != null)
            {
                Log.Trace("Workout", "...setting Console.PauseOverrideEnabled = false");
                this.localSettings.Console.PauseOverrideEnabled = false;
            }
            Log.Trace("Workout", "...Pausing WorkoutRunner");
            this.localSettings?.WorkoutContainer?.WorkoutRunner?.Pause();
            Log.Trace("Workout", "...WorkoutRunner paused");
            // If the buffer is already at or above the
            // cutoff when the user pauses, the next buffer update hides the message instead of
            // keeping it up.
            suppressBufferMessage = videoBufferService?.CheckBufferPercentage() >= BufferDisplayCutoff;
            Log.Trace("Workout", $"...suppressBufferMessage: {suppressBufferMessage}");
            if (wasInPauseOverride)
            {
                if (this.localSettings.Console?.LatestBasicInfo?.CurrentState == ConsoleState.UserPaused)
                {
                    // we have to pause the console and we have to pause the run loop
                    Log.Trace("Workout", "...Doing video pause stuff");
                    UpdateWorkoutMode(new StateChange(ConsoleState.ControlPaused, ConsoleState.UserPaused));
                    Log.Trace("Workout", "...UpdateWorkoutMode complete");
                    this.VideoService.PreBufferedVideoPlayer.Pause(PlayerType.Speed);
                    Log.Trace("Workout", "...Done with video pause stuff");
                }
            }
            Log.Trace("Workout", "...Done processing pause button");
        }

        /// <summary>
        /// Stopping the runner leads to UserStopped, which the subscription set in Init turns into
        /// NavigateAway.
        /// </summary>
        private void DoStopButtonTapped()
        {
            Log.Trace("Workout", "Stop button tapped");
            this.localSettings.WorkoutContainer?.WorkoutRunner?.Stop();
        }
        protected Wolf.Core.Hollywood.Services.VideoBufferMonitoring.IVideoBufferMonitoringService videoBufferService;
        protected readonly IBleRadioStatusService bleRadioStatusService;
        protected readonly IBleConsoleService bleConsoleService;
        protected readonly IWolfAnalytics analytics;
        public readonly IVideoService VideoService;
        protected readonly IMvxViewModelLoader viewModelLoader;

        /// <summary>
        /// Every subscription below is disposed and nulled in CleanUpSubscribers, so repeated
        /// cleanups skip those already released.
        /// </summary>
        private IDisposable consoleChangedSub;
        private IDisposable consoleStateChangedSub;
        private IDisposable enteredCoolDownSub;
        private IDisposable enteredWarmupSub;
        private IDisposable enteredWorkoutSub;
        private IDisposable whenResultsErrorSub;
        private IDisposable whenResultsSub;
        private IDisposable whenWorkoutEndingSub;
        private IDisposable whenIdleSub;
        private IDisposable gcSub;

        private IDisposable heartRateScanSub;
        private IDisposable heartRateUpdateSub;
        private IDisposable pagesVisibleSub;
        private IDisposable videoPlaybackCompletedSub;
        private IDisposable userOverrideDecoratorChangedSub;
        private IDisposable recoveryTimeoutSub;
        private IDisposable musicTracksInfoSub;
        private IDisposable updatePauseTimeRemainingSub;
        private IDisposable systemVolumeSub;
        private IDisposable videoBufferStatusSub;
        private IDisposable videoFormatSub;

        private IDisposable bleStateChangedSub;

        private IDisposable bleCannotEnable;
        private IDisposable whenAudioSourceSub;

        public IMvxViewModelLoader ViewModelLoader => viewModelLoader;

        /// <summary>
        /// Each getter returns a new command object on every access, wrapping the matching Do
        /// method.
        /// </summary>
        public ICommand FollowWorkout => new MvxCommand(DoFollowWorkout);

        public ICommand GoToHUD => new MvxCommand(DoGoToHUD);

        public ICommand GoToCharts => new MvxCommand(DoGoToCharts);

        public ICommand PauseButtonTapped => new MvxCommand(DoPauseButtonTapped);
        public ICommand StopButtonTapped => new MvxCommand(DoStopButtonTapped);

        public ICommand PerformToggleButtonAction => new MvxCommand(DoPerformToggleButtonAction);

        public ICommand PerformExpandButtonAction => new MvxCommand(DoPerformExpandButtonAction);

        public ICommand GoToCooldown => new MvxAsyncCommand(DoGoToCooldown);

        public ICommand ShowMusicControls => new MvxCommand(DoShowMusicControls);

        /// <summary>
        /// Usable only while Reconnecting is true. DependsOn makes bindings re-read the command
        /// when Reconnecting changes.
        /// </summary>
        [DependsOn(nameof(Reconnecting))]
        public ICommand QuitWorkoutWithFailedReconnect => new MvxAsyncCommand(
            () => NavigateAway(showError: true),
            () => Reconnecting.Value
        );

        /// <summary>
        /// Zero when there is no buffer service, including after CleanUp has nulled it.
        /// </summary>
        public int BadConnectionRecommendedBuffer
        {
            get { return videoBufferService?.BadConnectionRecommendedMinutes ?? 0; }
        }

        [DependsOn(nameof(WorkoutMode), nameof(NoLongerFollowingWorkout))]
        public bool FollowWorkoutButtonVisible =>
            WorkoutMode.Value.IsRunningState() && this.NoLongerFollowingWorkout.Value;

        [DependsOn(nameof(WorkoutMode))]
        public bool FabButtonVisible => WorkoutMode.Value.IsRunningState();

        [DependsOn(nameof(WorkoutMode))]
        public bool GoToCooldownButtonVisible => WorkoutMode.Value.IsRunningState();

        /// <summary>
        /// Negative remaining seconds are clamped to zero before formatting, so −3 displays as 0.
        /// </summary>
        [DependsOn(nameof(PauseTimeoutSecondsRemaining))]
        public string PauseTimeoutRemainingText =>
            SecondsFormatter.Format(Math.Max(PauseTimeoutSecondsRemaining.Value, 0), 0);

        [DependsOn(nameof(BLEDisconnectTimeoutSecondsRemaining))]
        public string BLEDisconnectTimeRemainingText =>
            SecondsFormatter.Format(Math.Max(BLEDisconnectTimeoutSecondsRemaining.Value, 0), 0);

        /// <summary>
        /// True when every bit set in the current mode is also set in CloseFabBar, which includes
        /// CloseFabBar itself.
        /// </summary>
        [DependsOn(nameof(ToggleButtonMode))]
        public bool FabPlusButtonRotated =>
            (ToggleButtonMode.Value & ViewModels.InWorkout.ToggleButtonMode.CloseFabBar) ==
                ToggleButtonMode.Value;

        /// <summary>
        /// The HUD shows only in a running state, while it is opening or open.
        /// </summary>
        [DependsOn(nameof(ToggleButtonMode), nameof(WorkoutMode))]
        public bool HudIsVisible =>
            WorkoutMode.Value.IsRunningState() &&
            (ToggleButtonMode.Value == ViewModels.InWorkout.ToggleButtonMode.IsOpeningHud ||
                ToggleButtonMode.Value == ViewModels.InWorkout.ToggleButtonMode.CloseHud);

        /// <summary>
        /// The pause screen shows for UserPaused only, and never once the workout is ending.
        /// ControlPaused does not show it.
        /// </summary>
        [DependsOn(nameof(WorkoutMode), nameof(IsWorkoutEnding))]
        public bool PauseScreenShown =>
            WorkoutMode.Value == ConsoleState.UserPaused && !IsWorkoutEnding.Value;

        [DependsOn(nameof(ToggleButtonMode), nameof(WorkoutMode))]
        public bool FabViewInteractable =>
            !HudIsVisible && ToggleButtonMode.Value == ViewModels.InWorkout.ToggleButtonMode.CloseFabBar;

        /// <summary>
        /// Dark variants are used only while running a workout with no ID; otherwise light.
        /// FabExpanded picks expanded or restored. For example, running with an empty ID and not
        /// expanded gives RestoredDark.
        /// </summary>
        [DependsOn(nameof(WorkoutMode), nameof(FabExpanded))]
        public FabExpandRestoreMode FabMode
        {
            get
            {
                if (WorkoutMode.Value.IsRunningState() &&
                    string.IsNullOrEmpty(WorkoutID))
                {
                    return !FabExpanded.Value ?
                        FabExpandRestoreMode.RestoredDark :
                        FabExpandRestoreMode.ExpandedDark;
                }

                return !FabExpanded.Value ?
                    FabExpandRestoreMode.RestoredLight :
                    FabExpandRestoreMode.ExpandedLight;
            }
        }

        public string WorkoutID =>
            this.localSettings?.WorkoutContainer?.Workout?.Id;

        public IWorkoutSlider LeftSliderModel { get; private set; }
        public IWorkoutSlider RightSliderModel { get; private set; }
        public bool ShowSliders => this.localSettings.ShowSliders;

        public bool IsVideoWorkout =>
            this.localSettings.WorkoutContainer?.Workout?.IsVideoWorkout() == true;

        public bool IsMapWorkout =>
            this.localSettings.WorkoutContainer?.Workout?.Category() ==
                Workout.WorkoutCategory.VIDEO;

        public string GoToCooldownText => IsTablet ?
            AppStrings.go_to_cool_down :
            AppStrings.cool_down;

        public bool PauseOverrideSupported =>
            this.localSettings?.WorkoutContainer?.PauseOverrideSupported == true;

        /// <summary>
        /// Works only with the mock aerobic console; on any other console the getter is false and
        /// the setter does nothing. Setting it true gives 15 RPM in warmup or cooldown and 50 RPM
        /// otherwise; false sets 0.
        /// </summary>
        public bool IsMockTachRunning
        {
            get
            {
                if (this.localSettings.Console is Shire.Core.FitPro.Console.Mock.MockAerobicFitProConsoleBase consoleBase)
                {
                    return consoleBase.Rpm.GetValueOrDefault() != 0;
                }

                return false;
            }
            set
            {
                if (this.localSettings.Console is Shire.Core.FitPro.Console.Mock.MockAerobicFitProConsoleBase consoleBase)
                {
                    consoleBase.Rpm = value ? (consoleBase.LatestBasicInfo.InWarmupCooldown() ? 15 : 50) : 0;
                }
            }
        }

        public enum FabExpandRestoreMode
        {
            ExpandedDark,
            ExpandedLight,
            RestoredDark,
            RestoredLight
        };

        /// <summary>
        /// Each HUD entry point selects a screen type and then puts the toggle button into
        /// IsOpeningHud, which HudIsVisible treats as visible.
        /// </summary>
        private void DoGoToMusic()
        {
            this.HudScreenType.Value = InWorkoutHeaderHudType.Music;
            this.ToggleButtonMode.Value = ViewModels.InWorkout.ToggleButtonMode.IsOpeningHud;
        }

        private void DoGoToHUD()
        {
            this.HudScreenType.Value = InWorkoutHeaderHudType.Stats;
            this.ToggleButtonMode.Value = ViewModels.InWorkout.ToggleButtonMode.IsOpeningHud;
        }

        private void DoGoToCharts()
        {
            this.HudScreenType.Value = InWorkoutHeaderHudType.Charts;
            this.ToggleButtonMode.Value = ViewModels.InWorkout.ToggleButtonMode.IsOpeningHud;
        }

        /// <summary>
        /// Opening or closing the FAB bar flips FabContainerOpen and moves to a transitional mode.
        /// Closing the HUD only moves to IsClosing. Any other mode is ignored, so taps during
        /// transitions do nothing.
        /// </summary>
        private void DoPerformToggleButtonAction()
        {
            switch (this.ToggleButtonMode.Value)
            {
                case ViewModels.InWorkout.ToggleButtonMode.OpenFabBar:
                    this.ToggleButtonMode.Value = ViewModels.InWorkout.ToggleButtonMode.IsOpeningFabBar;
                    this.FabContainerOpen.SwitchValue();
                    break;

                case ViewModels.InWorkout.ToggleButtonMode.CloseFabBar:
                    this.ToggleButtonMode.Value = ViewModels.InWorkout.ToggleButtonMode.IsClosing;
                    this.FabContainerOpen.SwitchValue();
                    break;

                case ViewModels.InWorkout.ToggleButtonMode.CloseHud:
                    this.ToggleButtonMode.Value = ViewModels.InWorkout.ToggleButtonMode.IsClosing;
                    break;
            };
        }

        /// <summary>
        /// Expansion toggles only while FabExpandEnabled is true.
        /// </summary>
        private void DoPerformExpandButtonAction()
        {
            if (FabExpandEnabled.Value)
                FabExpanded.SwitchValue();
        }

        /// <summary>
        /// Forwards the bound slider value to the slider model as a user change. LeftSliderModel is
        /// null after cleanup or without a configuration.
        /// </summary>
        [DependsOn(nameof(LeftSliderValue))]
        public void DoLeftSliderValueChange()
        {
            this.LeftSliderModel.RequestUserInitiatedChange(LeftSliderValue.Value);
        }

        [DependsOn(nameof(RightSliderValue))]
        public void DoRightSliderValueChange()
        {
            this.RightSliderModel.RequestUserInitiatedChange(RightSliderValue.Value);
        }

        /// <summary>
        /// The central console-state handler. It publishes the new mode, raises ConsoleStateChanged
        /// and allows the pause override only while Running on a supporting container. A pause out
        /// of Running that the user did not request is undone at once. Any other change refreshes
        /// the pause countdown and resubscribes to its updates.
        /// </summary>
        private void UpdateWorkoutMode(StateChange change)
        {
            Log.Trace("Workout", $"UpdateWorkoutMode from: {change.Old} to: {change.Current}");
            var workout = this.localSettings.WorkoutContainer;
            var console = this.localSettings.Console;
            this.WorkoutMode.Value = change.Current;
            this.ConsoleStateChanged?.Invoke(this, new ConsoleStateEventArgs(change.Current));
            console.PauseOverrideEnabled = this.PauseOverrideSupported
                    && change.Current == ConsoleState.Running;

            // The user-pause flag survives only through the paused states; any other state clears
            // it, so a later automatic pause can be resumed again.
            if (this.userInitiatedPause
                && this.WorkoutMode.Value != ConsoleState.UserPaused
                && this.WorkoutMode.Value != ConsoleState.ControlPaused)
            {
                this.userInitiatedPause = false;
            }

            // Example: on a supporting container, Running to ControlPaused with no tap calls
            // ResumeWorkout. After a tap, userInitiatedPause keeps the pause.
            if (this.PauseOverrideSupported
                && change.Old == ConsoleState.Running 
                && (this.WorkoutMode.Value == ConsoleState.UserPaused || this.WorkoutMode.Value == ConsoleState.ControlPaused)
                && !this.userInitiatedPause
                )
            {
                Log.Trace("Workout", $"Workout paused, but running video workout on a {console.ConsoleInfo.MachineType} machine, so auto-resuming.");
                console.ResumeWorkout();
            }
            else
            {
                Log.Trace("Workout", $"Workout state changed, not auto-resuming");
                this.PauseTimeoutSecondsRemaining.Value = console.PauseTimeoutSecondsRemaining;
                // The previous countdown subscription is disposed first, so only one stream feeds
                // PauseTimeoutSecondsRemaining.
                this.updatePauseTimeRemainingSub?.Dispose();
                this.updatePauseTimeRemainingSub = console.WhenPausedTimeRemainingChanged.SubscribeWithErrorLogging(this.UpdatePauseTimeRemaining);
            }
        }
        private bool userInitiatedPause;
        private void UpdatePauseTimeRemaining(int remaining)
        {
            this.PauseTimeoutSecondsRemaining.Value = remaining;
        }

        /// <summary>
        /// Counts BLEDisconnectTimeoutSecondsRemaining down by one per second on a worker thread.
        /// Reaching zero ends the workout with an error. Cancelling the source makes the loop
        /// return without navigating. Any countdown already running is cancelled first, so only the
        /// newest one can finish.
        /// </summary>
        private async Task StartBleDisconnectTimerTicking()
        {
            reconnectCountdownCTS?.Cancel();
            // The loop captures its own source, so replacing reconnectCountdownCTS does not affect
            // a newer countdown.
            var newCTS = new CancellationTokenSource();
            reconnectCountdownCTS = newCTS;
            await Task.Run(async () =>
            {
                while (BLEDisconnectTimeoutSecondsRemaining.Value > 0)
                {
                    if (newCTS.Token.IsCancellationRequested)
                    {
                        return;
                    }
                    await Task.Delay(1000);
                    BLEDisconnectTimeoutSecondsRemaining.Value--;
                }
                await NavigateAway(showError: true);
            });
        }

        /// <summary>
        /// Releases everything the screen holds. It is called from NavigateAway and Dispose, so it
        /// can run twice; the nulled fields and null-conditionals make the second pass skip what is
        /// already released.
        /// </summary>
        private void CleanUp()
        {
            if (this.IsVideoWorkout)
            {
                // The video player is told the application paused before subscriptions are torn
                // down.
                this.VideoService?.PreBufferedVideoPlayer?.ApplicationPaused();
            }

            this.CleanUpSubscribers();
            this.CleanUpWidgets();

            this.reconnectCountdownCTS?.Cancel();

            // The buffer service is disposed and nulled; later buffer reads through it yield null
            // or zero.
            this.videoBufferService?.Dispose();
            this.videoBufferService = null;
        }

        /// <summary>
        /// Despite its name, this only watches for the end of video playback. It replaces any
        /// earlier subscription.
        /// </summary>
        private void MonitorVideoBuffering()
        {
            this.videoPlaybackCompletedSub?.Dispose();
            this.videoPlaybackCompletedSub = this.VideoService?.PreBufferedVideoPlayer?.VideoPlaybackCompleted
                ?.SubscribeWithErrorLogging(VideoPlaybackCompleted);
        }

        /// <summary>
        /// A one-shot handler: the first completion drops its subscription and, unless cooldown has
        /// already been entered, requests cooldown off the calling thread.
        /// </summary>
        private void VideoPlaybackCompleted(bool completed)
        {
            Log.Trace("Video", $"Video playback completed: {completed}");
            this.videoPlaybackCompletedSub?.Dispose();
            this.videoPlaybackCompletedSub = null;
            Task.Run(async () =>
            {
                if (!this.cooldownEntered)
                {
                    await this.DoGoToCooldown();
                }
            });
        }
        /// <summary>
        /// A workout without an ID, or a manual one, never counts as no longer followed. Otherwise
        /// it counts when any user-override decorator on the runner is enabled. The result is also
        /// passed to the follow message.
        /// </summary>
        private void OverrideDecoratorsChanged(object x = null)
        {
            var dev = this.localSettings?.WorkoutContainer?.Workout;
            if (string.IsNullOrWhiteSpace(dev?.Id) || dev.IsManual())
            {
                this.NoLongerFollowingWorkout.Value = false;
            }
            else
            {
                this.NoLongerFollowingWorkout.Value =
                    this.localSettings?.WorkoutContainer?.WorkoutRunner?.Decorators?
                        .OfType<Shire.Core.Services.Playback.Decorators.UserOverrideDecorator>()?.Any(
                        d => d.Enabled == true) == true;
            }
            // the follow prompt (the tablet's follow button) is posted as an override begins
            this.FollowMessageViewModel?.CheckDecorators(this.NoLongerFollowingWorkout.Value);
        }

        /// <summary>
        /// Opens the music controls dialog only when a dialog presenter is registered. The dialog's
        /// keep-alive comes from the music view model's constant.
        /// </summary>
        public void DoShowMusicControls()
        {
            if (MvvmCross.Platform.Mvx.TryResolve<IDialogPresenter>(out var dialogPresenter))
            {
                dialogPresenter?.ShowDialog<Music.ViewModels.InWorkoutMusicControlsViewModel>(arbitraryData: new Music.MusicControlsInitializationData
                    { SecondsToKeepAliveAfterInteraction = TimeSpan.FromSeconds(Music.ViewModels.InWorkoutMusicControlsViewModel.SecondsToKeepAliveAfterInteraction) });
            }
        }

        /// <summary>
        /// After the base close, the video service is cleaned up and true is published on
        /// whenVideoServiceCleaned.
        /// </summary>
        protected override void DoClose()
        {
            base.DoClose();
            this.VideoService?.Cleanup();
            this.whenVideoServiceCleaned.OnNext(true);
        }
        /// <summary>
        /// Disposes every subscription and nulls its field, including the slider models. The video
        /// service is cleaned here as well as in DoClose.
        /// </summary>
        private void CleanUpSubscribers()
        {
            Log.Trace("Workout", "InWorkoutViewModel CleanUpSubscribers");
            this.consoleChangedSub?.Dispose();
            this.consoleChangedSub = null;
            this.enteredWorkoutSub?.Dispose();
            this.enteredWorkoutSub = null;
            this.enteredCoolDownSub?.Dispose();
            this.enteredCoolDownSub = null;
            this.enteredWarmupSub?.Dispose();
            this.enteredWarmupSub = null;

            this.LeftSliderModel?.Dispose();
            this.LeftSliderModel = null;
            this.RightSliderModel?.Dispose();
            this.RightSliderModel = null;

            this.consoleStateChangedSub?.Dispose();
            this.consoleStateChangedSub = null;
            this.whenResultsErrorSub?.Dispose();
            this.whenResultsErrorSub = null;
            this.whenResultsSub?.Dispose();
            this.whenResultsSub = null;
            this.whenIdleSub?.Dispose();
            this.whenIdleSub = null;
            this.whenWorkoutEndingSub?.Dispose();
            this.whenWorkoutEndingSub = null;
            this.gcSub?.Dispose();
            this.gcSub = null;

            this.heartRateScanSub?.Dispose();
            this.heartRateScanSub = null;
            this.heartRateUpdateSub?.Dispose();
            this.heartRateUpdateSub = null;
            this.pagesVisibleSub?.Dispose();
            this.pagesVisibleSub = null;
            this.videoPlaybackCompletedSub?.Dispose();
            this.videoPlaybackCompletedSub = null;
            this.userOverrideDecoratorChangedSub?.Dispose();
            this.userOverrideDecoratorChangedSub = null;

            this.bleStateChangedSub?.Dispose();
            this.bleStateChangedSub = null;
            this.bleCannotEnable?.Dispose();
            this.bleCannotEnable = null;

            this.recoveryTimeoutSub?.Dispose();
            this.recoveryTimeoutSub = null;
            this.musicTracksInfoSub?.Dispose();
            this.musicTracksInfoSub = null;
            this.updatePauseTimeRemainingSub?.Dispose();
            this.updatePauseTimeRemainingSub = null;

            this.systemVolumeSub?.Dispose();
            this.systemVolumeSub = null;

            this.VideoService?.Cleanup();
            this.videoFormatSub?.Dispose();
            this.videoFormatSub = null;
            this.videoBufferStatusSub?.Dispose();
            this.videoBufferStatusSub = null;

            this.whenAudioSourceSub?.Dispose();
            this.whenAudioSourceSub = null;
        }

        /// <summary>
        /// Raised each time the screen is shown, and once its workout is over (the screen leaves it).
        /// </summary>
        public event EventHandler OnViewIsShown;
        /// <summary>
        /// Raised from NavigateAway after CleanUp, once per screen, whatever exit path follows.
        /// </summary>
        public event EventHandler OnWorkoutFinished;

        /// <summary>
        /// caller names who ended the workout (for the log) when it is ended from outside the screen.
        /// </summary>
        public async Task NavigateAway(bool showError = false, string caller = null)
        {
            if (caller != null)
            {
                Log.Trace("Workout", $"Leaving the workout for {caller}");
            }

            // navigatedAway is checked and set under a lock. It is the guard
            // that lets several end-of-workout triggers share one navigation.
            lock (navigateLock)
            {
                if (navigatedAway)
                {   // no need to do anything here, it's already in progress on another thread so we can go ahead and exit
                    return;
                }
                navigatedAway = true;
            }

            // The uploading animation is shown only when there is a workout log to upload.
            this.UploadingLogsAndCleaningWorkout.Value = workoutEntered;
            await Services.WorkoutContainer.RecoveryStateManager.ClearRecoveryInfo();

            // Subscriptions are released before OnWorkoutFinished, so no console event can act on
            // the screen while it is leaving.
            CleanUp();
            OnWorkoutFinished?.Invoke(this, EventArgs.Empty);

            // A retail demo's workout is not logged: its container is disposed and the demo goes back to its loop.
            if (localSettings.IsRetailDemoModeEnabled && Mvx.TryResolve(out Wolf.Core.DemoMode.IDemoModeService demoModeService))
            {
                this.localSettings.WorkoutContainer?.Dispose();
                this.localSettings.WorkoutContainer = null;
                demoModeService.DemoWorkoutCompleted();
            }
            else if (!workoutEntered)
            {
                // A workout that never reached Running leaves no log, so its container is dropped
                // and the dashboard is shown directly.
                this.localSettings.WorkoutContainer?.Dispose();
                this.localSettings.WorkoutContainer = null;

                this.NavigateToDashboardViewModel();
            }
            else
            {
                // The log is uploaded first (the screen shows its uploading animation meanwhile). The
                // interactor then opens the log screen with the upload's result, which the log
                // screen's override reads, through ShowLogScreen below, and counts the completed
                // workout; or it shows why the log was not saved, and this screen stays under that
                // dialog until the user confirms it.
                var uploadInteractor = Mvx.Resolve<IInWorkoutLogUploadInteractor>();
                uploadInteractor.Initialize(this);
                // Any result other than Success returns before DoClose, so the screen stays open
                // under the interactor's dialog.
                if (await uploadInteractor.UploadAndNavigateAway(this, showError) != UploadResult.Success)
                {
                    return;
                }
            }

            // OR-assignment keeps an earlier error flag set even when this exit is not an error.
            this.ErrorRunningWorkout.Value |= showError;
            this.DoClose();
        }

        /// <summary>
        /// The log upload's way to the log screen. If it cannot be shown, the user confirms a
        /// connection error and is sent to the dashboard.
        /// </summary>
        bool ILogScreenNavigator.ShowLogScreen(object parameterValuesObject, IMvxBundle presentationBundle)
        {
            if (!ShowLogScreen(parameterValuesObject, presentationBundle))
            {
                this.ShowSimpleConfirmationDialog(AppStrings.not_connected, AppStrings.internet_connection_error_post_workout,
                    (Action)FinishAndNavigateAway, confirmButtonText: AppStrings.ok.ToUpper());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Shows the dashboard and then closes this screen.
        /// </summary>
        public void FinishAndNavigateAway()
        {
            this.NavigateToDashboardViewModel();
            this.DoClose();
        }

        /// <summary>
        /// Runs CleanUp after the base disposal, in case the screen is disposed without passing
        /// through NavigateAway.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            this.CleanUp();
        }
    }
}
