/*
 * Runs the screen between choosing a workout and its start on the connected fitness console.
 * OnViewShown does the setup once per instance: it settles metric or standard units, picks up a
 * recoverable workout, loads the requested one (or builds a manual one when there is no id) and
 * fetches a recommended mix. It then either shows a video workout's legal text, where AcceptLegal
 * continues, or goes straight to the start-button prompt. StartWorkout builds the workout
 * container and moves to the in-workout screen once the console reports a speed change. The back
 * button, app backgrounding and console pause or idle subscriptions cancel by pausing, stopping
 * and closing to the dashboard, while OnError tears down the runner and container behind an error
 * dialog.
 */
using Pelrenia.Core.Util;
using fenreVio.Api.DataObjects;
using fenreVio.Collections;
using fenreVio.Logger;
using fenreVio.Video;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using Shire.Core.Extensions;
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.ShireMvx;
using Shire.Core.Util.Extensions;
using Shire.Core.Wifi;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Wolf.Core.Analytics;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Services.WorkoutContainer;
using Wolf.Core.Util;
using fenreVio.Api;
using System.Reactive.Linq;
using Akavache.Sqlite3.Internal;
using Shire.Core.Services;
using Shire.Core.PropertyDependency.Attributes;
using Akavache.Sqlite3;
using Pelrenia.Core.Console;
using Pelrenia.Core;
using Wolf.Core.Hollywood;
using Shire.Core.Hollywood;

namespace Wolf.Core.ViewModels.InWorkout
{
    public class PreparingWorkoutViewModel : BaseViewModel
    {
        #region viewmodel data binding

        /// <summary>
        /// The back button shows while the legal text or the start-button prompt is up; the
        /// attribute names the two flags this value is derived from.
        /// </summary>
        [DependsOn(nameof(ShowVideoLegalText), nameof(ShowPressStartButton))]
        public bool ShowBackButton => ShowVideoLegalText.Value || ShowPressStartButton.Value;

        /// <summary>
        /// Only the non-video layout starts visible. LoadVideo,
        /// PromptForStartButtonPressBeforeWorkout, StartWorkout and SetupUIcancelling each set
        /// these flags as a group to switch between the video, waiting and cancelling layouts.
        /// </summary>
        public readonly INC<bool> ShowVideoLayout = new NC<bool>();

        public readonly INC<bool> ShowNonVideoLayout = new NC<bool>(true);

        public readonly INC<bool> ShowVideoLegalText = new NC<bool>();

        public readonly INC<bool> ShowVideoLoadingText = new NC<bool>();

        public readonly INC<bool> ShowCancellingLayout = new NC<bool>();

        public readonly INC<bool> ShowPressStartButton = new NC<bool>();

        public readonly INC<bool> ShowVideoDownloadProgress = new NC<bool>();

        /// <summary>
        /// Text built from the download cache's percent complete while an offline video is being
        /// fetched.
        /// </summary>
        public readonly INC<string> VideoDownloadProgress = new NC<string>();

        /// <summary>
        /// A new command is created on each get. Accepting the legal text of a video workout leads
        /// to the start-button prompt, which may start the workout directly.
        /// </summary>
        public ICommand AcceptLegal =>
            new MvxAsyncCommand(PromptForStartButtonPressBeforeWorkout);

        public ICommand GoBack =>
            new MvxCommand(DoBackClose);

        #endregion viewmodel data binding

        /// <summary>
        /// How long the wait for a console start request lasts before the timeout error is shown.
        /// </summary>
        private const int StartButtonPromptTimeoutSeconds = 30;
        /// <summary>
        /// Delay applied in OnViewShown when the navigation object marks a return from background.
        /// </summary>
        private const int AppConsoleReconnectWaitTimeMs = 8000;

        private readonly IFenrevioApiService fenrevioApi;
        private readonly IPreferenceResolver preferences;
        private readonly IWorkoutContainerFactory workoutFactory;
        private readonly IVideoService videoService;
        private readonly IFeatureFlagManager featureFlagManager;
        private readonly IVideoDownloadCache videoDownloader;

        /// <summary>
        /// Set by DoBackClose and never cleared. After the user backs out, it makes the start-key
        /// handler and the prompt timeout handler do nothing.
        /// </summary>
        private bool isCancellingByPressingBackButton;
        private AnalyticsSource analyticsSource;
        /// <summary>
        /// True from arming the start-request wait until the press is handled. It stops a second
        /// wait from being armed and tells DoBackClose to clear the console's start-request
        /// requirement.
        /// </summary>
        private bool isAwaitingStartButtonPrompt;
        private bool isMetric;
        /// <summary>
        /// True when the console's latest info reports a recoverable workout, even if a workout id
        /// was passed. StartWorkout then calls Recover instead of Create and skips the
        /// console-ready check.
        /// </summary>
        private bool recovering;
        private Workout workout;
        private string workoutId;
        private Mix recommendedMix;
        /// <summary>
        /// Set by DoClose, so the close runs once and OnViewShown adds no console state
        /// subscriptions after the screen has closed.
        /// </summary>
        private bool hasClosed;
        /// <summary>
        /// Kept so OnAppForeground can reopen this screen with the same arguments.
        /// </summary>
        private NavObject cachedNavObj;
        /// <summary>
        /// Rx subscriptions held for disposal: workoutStarted and startKeyCodeSub by
        /// DisposeWorkoutStarted, and the download-progress, pause and idle ones by CleanUp.
        /// </summary>
        private IDisposable workoutStarted;
        private IDisposable consoleStateChangedSub;
        private IDisposable startKeyCodeSub;
        private IDisposable enteredPaused;
        private IDisposable enteredIdle;
        private IDisposable whenVideoDownloadProgressChanged;

        /// <summary>
        /// Navigation arguments. OnAppForeground sets IsForegrounding before reopening the screen,
        /// so the new instance waits before initializing.
        /// </summary>
        public class NavObject
        {
            public string WorkoutId { get; set; }
            public WorkoutSource WorkoutSource { get; set; }
            /// <summary>
            /// Goes into the analytics source; it is -1 when no nav object is given.
            /// </summary>
            public int DashboardIndex { get; set; }
            public bool IsForegrounding { get; set; }
        }

        public PreparingWorkoutViewModel(ILocalSettings localSettings, 
                                         IWorkoutContainerFactory workoutFactory,
                                         IPreferenceResolver preferences,
                                         IFenrevioApiService fenrevioApi,
                                         IVideoService videoService,
                                         IFeatureFlagManager featureFlagManager,
                                         IVideoDownloadCache videoDownloader) : base(localSettings)
        {
            this.workoutFactory = workoutFactory;
            this.preferences = preferences;
            this.fenrevioApi = fenrevioApi;
            this.videoService = videoService;
            this.featureFlagManager = featureFlagManager;
            this.videoDownloader = videoDownloader;
        }

        /// <summary>
        /// Called with the navigation arguments before the view is shown. A null nav leaves
        /// workoutId null, so a manual workout is built unless a recovery yields an id, and the
        /// analytics source falls back to NA and index -1. IsLoadingWorkout stays true until
        /// OnViewHidden clears it.
        /// </summary>
        public void Init(NavObject nav)
        {
            cachedNavObj = nav;

            workoutId = nav?.WorkoutId;

            analyticsSource = new AnalyticsSource(nav?.WorkoutSource ?? WorkoutSource.NA, nav?.DashboardIndex ?? -1);

            if (localSettings != null)
                localSettings.IsLoadingWorkout = true;
        }

        public override async Task OnViewShown()
        {
            await base.OnViewShown();

            // On return from background, the wait comes before the shown-count check, so even a
            // re-shown screen waits 8000 ms.
            if (cachedNavObj?.IsForegrounding ?? false)
                await Task.Delay(AppConsoleReconnectWaitTimeMs);

            //ignore initializing if view is coming back to top
            if (viewShownCount > 1)
                return;

            // The setup runs on a thread-pool task. The outer await completes only after the video
            // load or start prompt has run and the state subscriptions are in place.
            await Task.Run(async () =>
            {
                isMetric = await preferences.IsMetric();

                if (localSettings.Console != null)
                {
                    // Enables the console's start key; aerobic machines also get idle-mode lockout
                    // turned off.
                    localSettings.Console.StartKeyEnabled = true;
                    if (localSettings.Console.ConsoleInfo?.MachineType.IsAerobicMachine() == true)
                    {
                        localSettings.Console.SetIdleModeLockout(false);
                    }
                }

                recovering = localSettings.Console?.LatestBasicInfo?.IsInRecoverableWorkout() == true;
                // The console's units bit, where true means metric.
                var consoleInMetric = localSettings.Console?.ChangeManager?.Bits?.SystemUnits == true;

                // With no requested workout and a recoverable one on the console, the console's
                // units win without asking. The user's account setting is changed to match, and a
                // failed account update is only logged.
                if (workoutId == null && recovering)
                {
                    if (isMetric != consoleInMetric)
                    {
                        isMetric = consoleInMetric;
                        localSettings.IsMetric = consoleInMetric;

                        try
                        {
                            var user = await User.GetMe(fenrevioApi);
                            if (user != null)
                            {
                                user.IsMetric = consoleInMetric;
                                await user.UpdateSettings(fenrevioApi);
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.Error("Workout", "Error reassigning user units setting to match console in recovering workout", ex);
                        }
                    }

                    // Recovery info supplies the added and paused time to restore into the
                    // console's bit fields, and the id of the workout to load below. With null
                    // info, workoutId stays null and a manual workout is built.
                    var recoveryInfo = await RecoveryStateManager.GetRecoveryInfo(localSettings.Console, localSettings.IsMetric);
                    if (recoveryInfo != null)
                    {
                        localSettings.Console?.RecoverBitFields(recoveryInfo.AddedTime, recoveryInfo.PausedTime);
                        workoutId = recoveryInfo.Workout?.Id;
                    }
                }
                else
                {
                    // Check for system unit mismatch
                    if (!localSettings.IsBuiltIn && !(localSettings.Console is Shire.Core.FitPro.Console.Mock.MockFitProConsoleBase) 
                        && isMetric != consoleInMetric)
                    {
                        bool shouldUseMetric = false;
                        await Task.Delay(500);
                        await this.ShowSimpleConfirmationDialogAsync(AppStrings.conflicting_system_units.ToUpper(), 
                            AppStrings.conflicting_system_units_msg,
                            () => shouldUseMetric = true,
                            cancelButtonText: AppStrings.settings_unit_standard.ToUpper(),
                            confirmButtonText: AppStrings.settings_unit_metric.ToUpper());
                        Log.Trace("Workout", $"System units out of sync between user and console. User has chosen {(shouldUseMetric ? "Metric" : "Standard")}.");
                        isMetric = shouldUseMetric;
                        localSettings.IsMetric = shouldUseMetric;
                        if (fenrevioApi != null)
                        {
                            // Change user preferred units to match whatever they chose
                            try
                            {
                                var user = await User.GetMe(fenrevioApi);
                                if (user != null)
                                {
                                    user.IsMetric = shouldUseMetric;
                                    await user.UpdateSettings(fenrevioApi);
                                }

                            }
                            catch (Exception ex)
                            {
                                Log.Error("Workout", "Error reassigning user units setting", ex);
                            }
                        }
                    }
                }


                // With no id, a manual workout is built from the console's current grade and
                // running time. Otherwise the workout is fetched and its incline controls rounded,
                // and on aerobic machines its relative resistance controls are converted using the
                // console info. Any failure shows the start error and ends setup before the mix
                // fetch and the subscriptions.
                if (String.IsNullOrEmpty(workoutId))
                    workout = Workout.ManualWorkout(isMetric, localSettings.Console?.LatestBasicInfo?.Grade, localSettings.Console?.LatestBasicInfo?.RunningTime);
                else
                {
                    try
                    {
                        var consoleInfo = localSettings.Console?.ConsoleInfo;
                        workout = await Workout.Get(fenrevioApi, workoutId);
                        workout.RoundInclineControls();

                        if (consoleInfo?.MachineType.IsAerobicMachine() == true)
                        {
                            workout.Controls = workout.ConvertRelativeResistanceControlsToResistance(consoleInfo);
                        }
                    }   
                    catch (Exception ex)
                    {
                        Log.Trace("Workout", "Exception when getting workout " + ex.Message);
                        OnError(AppStrings.start_workout_error);
                        return;
                    }
                }

                // Also runs for manual workouts, where workoutId may be null. The first mix
                // returned, if any, becomes the audio source and goes into the container.
                await FetchRecommendedMix();
                // the workout's Feed.fm stations (none but for a premium user with Feed.fm's flags on) and the player set up on them, anew for each workout
                // (through the media service, which hands the music service its volume control)
                if (workout != null && Mvx.TryResolve(out Wolf.Core.Media.IMediaService media) && media.Music is { } music)
                {
                    await music.SetFeedFmStationsForWorkoutIfAvailable(workout);
                    music.HasInitializedAudioService = false;
                    music.SetUpFeedFmAudioServiceIfAvailable(true);
                }

                // A video workout with a console loads the video and waits for AcceptLegal; every
                // other case goes to the start prompt directly.
                if (recovering || workout != null)
                {
                    if (workout?.IsVideoWorkout() == true && localSettings.Console != null)
                        await LoadVideo();
                    else
                        await PromptForStartButtonPressBeforeWorkout();
                }

                // If the screen closed while the steps above ran, no console state subscriptions
                // are added.
                if (hasClosed)
                    return;
                // From here on, a console pause leads to a stop, and a return to idle closes to
                // the dashboard. With DoBackClose this forms the cancel sequence pause, stop,
                // idle, dashboard.
                enteredPaused = localSettings.Console?.WhenStateChanged.Where(x
                    => x.Current == ConsoleState.Paused).Subscribe(x =>
                    {
                        EnteredPauseStateCancelling();
                    });
                enteredIdle = localSettings.Console?.WhenStateChanged.Where(x
                    => x.Current == ConsoleState.Idle).Subscribe(z =>
                    {
                        EnteredIdleStateCancelling();
                    });
            });
        }

        /// <summary>
        /// Enables the console's pause override for the video workout. Audio comes from the
        /// recommended mix stream when present, otherwise from the workout metadata. With offline
        /// storage on, the video is downloaded or taken from the cache with progress shown, and an
        /// empty path falls back to streaming prebuffer. The legal-text layout is then shown.
        /// </summary>
        private async Task LoadVideo()
        {
            if (localSettings.Console != null)
                localSettings.Console.PauseOverrideEnabled = true;

            var bufferVideo = true;
            var audioUrl = recommendedMix?.StreamUrl != null ? recommendedMix.StreamUrl : workout?.Metadata?.Audio;
            if (localSettings.IsOfflineVideoStorageEnabled)
            {
                bufferVideo = false;
                ShowVideoDownloadProgress.Value = true;
                whenVideoDownloadProgressChanged = videoDownloader.WhenDownloadProgressChanged.Subscribe(x =>
                {
                    VideoDownloadProgress.Value = string.Format(AppStrings.downloading_video_percent, x.TotalPercentComplete);
                });

                // Only reached for a non-null video workout, so workout.Id is read without a null
                // check.
                var path = await videoDownloader.DownloadOrRetrieveCachedVodVideoPath(workout.Id);

                if (string.IsNullOrWhiteSpace(path))
                {
                    bufferVideo = true;
                    ShowVideoDownloadProgress.Value = false;
                }
                else
                {
                    videoService.LoadFromDirectSource(path, audioUrl);
                }
            }
           
            // Legal-text layout: the video layout with the legal text and without the loading
            // text.
            ShowVideoDownloadProgress.Value = false;
            ShowVideoLayout.Value = true;
            ShowVideoLegalText.Value = true;
            ShowVideoLoadingText.Value = false;
            ShowNonVideoLayout.Value = false;
            ShowCancellingLayout.Value = false;

            // Streams and prebuffers when offline storage is off or returned no path.
            if (bufferVideo)
            {
                videoService.StartPrebufferingVideo(workout.BrightcoveVideoId, audioUrl);
            }

        }

        /// <summary>
        /// Pairs with Init by clearing the loading flag whenever the view is hidden.
        /// </summary>
        protected override void OnViewHidden()
        {
            if (localSettings != null)
                localSettings.IsLoadingWorkout = false;
            base.OnViewHidden();
        }

        /// <summary>
        /// Machines that need no prompt start at once. Otherwise the console must provide the
        /// key-code observable and both start-request and key-press support; if not, strict mode
        /// shows an error and non-strict mode starts without the prompt. When both are supported,
        /// the console is told to require a start request and a 30-second wait for that request is
        /// armed.
        /// </summary>
        private async Task PromptForStartButtonPressBeforeWorkout()
        {
            var showPromptForStartButton = IsNecessaryToPromptForStartButtonPress();

            // Strict unless aip's network state is IsPaired and the AerobicsIndoorCycling flag
            // reads false. A null featureFlagManager makes the comparison true, which also means
            // strict.
            var strictMode = aip?.NetworkState != WifiNetworkState.IsPaired || featureFlagManager?.IsFeatureEnabled(FeatureFlags.AerobicsIndoorCycling) != false;

            if (showPromptForStartButton)
            {
                // A missing observable is only logged here when not in strict mode. The workout
                // then starts without the prompt.
                if (localSettings.Console.ChangeManager?.WhenKeyCodeObserved == null)
                {
                    Log.Error("Workout", "WhenKeyCodeObserved observable in console's change manager is null.", null);

                    if (strictMode)
                    {
                        Log.Error("Workout", "Strict mode on. Cancelling workout.", null);
                        OnError(AppStrings.start_workout_error);
                        return;
                    }

                    await StartWorkout();
                    return;
                }
            }

            if (!showPromptForStartButton)
            {
                await StartWorkout();
                return;
            }

            // Both capabilities are checked because the wait below watches start-requested changes
            // from the console's change manager.
            if (!localSettings.Console.ConsoleInfo.SupportsKeyPressObserved || !localSettings.Console.ConsoleInfo.SupportsStartRequested)
            {
                Log.Trace("Workout", "Console does not either support the keycode bitfield or start requested bitfield.");

                if (strictMode)
                {
                    Log.Trace("Workout", "Strict mode on. Workout not starting.");
                    OnError(AppStrings.press_start_button_unavailable);

                    return;
                }
                else
                {
                    Log.Trace("Workout", "Restriction feature flag not set. Workout setup continuing.");
                    await StartWorkout();
                    return;
                }
            }

            // Stops a second AcceptLegal tap from arming another wait.
            if (isAwaitingStartButtonPrompt)
                return;

            isAwaitingStartButtonPrompt = true;            
            localSettings.Console.EquipmentConsole.SetRequireStartRequested(true);

            Log.Trace("Workout", $"Running on a BLE treadmill. Waiting for user to press treadmill start button...");

            // Prompt layout: the start-button text and the back button show, and the video layout
            // is hidden.
            ShowPressStartButton.Value = true;
            ShowVideoLayout.Value = false;
            ShowVideoLegalText.Value = false;
            ShowVideoLoadingText.Value = true;
            ShowNonVideoLayout.Value = true;

            // Drops any earlier subscription before it is replaced.
            startKeyCodeSub?.Dispose();

            // Only a true start request counts. Timeout errors the stream if none arrives within
            // 30 seconds, and Take(1) ends it after the first press. The error handler runs for
            // any error from the stream, not only the timeout.
            startKeyCodeSub = localSettings.Console.ChangeManager.WhenStartRequestedChanged
                .Where(startRequested => startRequested)
                .Timeout(TimeSpan.FromSeconds(StartButtonPromptTimeoutSeconds))
                .Take(1)
                .SubscribeAsync(async __ => await OnConsoleStartKeyPressed(), ex =>
                {
                    if (isCancellingByPressingBackButton) // Don't trigger this timeout handler if the user clicked the back button and it's currently doing its thing
                        return;

                    Log.Trace("Workout", $"Timeout occurred waiting for user to press treadmill start button: {ex}");

                    // The error is shown, but the console's start-request requirement is cleared
                    // only once the user dismisses the dialog.
                    OnError(AppStrings.press_start_button_timeout, () =>
                    {
                        localSettings.Console?.EquipmentConsole?.SetRequireStartRequested(false);
                    });
                });
        }

        // Handler for when the user presses the start button on a BT console that requires userStartRequired
        private async Task OnConsoleStartKeyPressed()
        {
            // The subscription is disposed first so a later press cannot re-enter.
            startKeyCodeSub?.Dispose();
            startKeyCodeSub = null;
            ShowPressStartButton.Value = false;

            // A press is ignored when no wait is pending or after the back button. The flag is
            // cleared before starting, so a press is used at most once.
            if (!isAwaitingStartButtonPrompt || isCancellingByPressingBackButton)
                return;

            isAwaitingStartButtonPrompt = false;

            Log.Trace("Workout", $"Workout starting. User pressed the treadmill start button.");

            localSettings.Console?.EquipmentConsole?.SetRequireStartRequested(false);

            await StartWorkout();
        }

        /// <summary>
        /// The prompt is needed only on belt-based, non-built-in, non-mock consoles when
        /// OverrideRequireStart is not true. A null console gives false, so the workout starts
        /// directly.
        /// </summary>
        private bool IsNecessaryToPromptForStartButtonPress()
        {
            return !localSettings.IsBuiltIn && localSettings.Console?.ConsoleInfo?.MachineType.IsBeltBasedMachine() == true
                && !localSettings.Console.IsMock() && localSettings.OverrideRequireStart != true;
        }

        /// <summary>
        /// Shows the loading layout, then creates or recovers the workout container on a worker
        /// thread. In every case the finally block waits a second and samples console and container
        /// state. A database reset follows container exceptions other than the video one, and bad
        /// states show an error or wait out a setup or safety warning. A good state shows the
        /// in-workout screen at once for a paused recovered workout, or starts the runner and waits
        /// for the first speed change.
        /// </summary>
        private async Task StartWorkout()
        {
            ShowVideoLayout.Value = false;
            ShowVideoLegalText.Value = false;
            ShowVideoLoadingText.Value = true;
            ShowNonVideoLayout.Value = true;
            ShowCancellingLayout.Value = false;

            // Default message. It is replaced by the video-load message when the container failed
            // with a video exception or the video did not load.
            var errMsg = AppStrings.start_workout_error;

            await Task.Run(async () =>
            {
                // Any exception other than the video one, SQLite or not, leads to the database
                // reset below.
                var shouldNukeDb = false;
                try
                {
                    localSettings.WorkoutContainer = recovering ? await workoutFactory.Recover(recommendedMix, analyticsSource) :
                                                                  await workoutFactory.Create(workout, recommendedMix, analyticsSource);
                    // The container's workout replaces the loaded one, so the video check below
                    // uses the container's copy.
                    workout = localSettings.WorkoutContainer?.Workout;
                }
                catch (FenrevioVideoException)
                {
                    errMsg = AppStrings.video_load_failed;
                }
                catch (SQLiteException e)
                {
                    Log.Error("Workout", $"SQLiteException due to: SQLite3.Result: {e.Result}", e.GetBaseException());
                    shouldNukeDb = true;
                }
                catch (Exception e)
                {
                    Log.Error("Workout", $"{nameof(PreparingWorkoutViewModel)}: Exception when starting workout", e.GetBaseException());
                    shouldNukeDb = true;
                }
                finally
                {
                    // Used while the console is in a setup or safety warning. The first change out
                    // of those states disposes the subscription and shows the safety-key error.
                    Action<StateChange> consoleStateChanged = x =>
                    {
                        consoleStateChangedSub?.Dispose();
                        OnError(AppStrings.safety_key_start_workout_error);
                    };
                    // Used when no speed change arrives within 31 seconds after the runner starts,
                    // and for any other error on that stream.
                    Action<Exception> failedToStart = ex =>
                    {
                        Log.Trace("Workout", $"Timeout when starting workout: {ex.Message}");
                        DisconnectIfBleMachine();
   
                        OnError(errMsg);
                    };

                    await Task.Delay(1000);

                    var bundleIsNull = localSettings.Console == null || localSettings.WorkoutContainer == null;
                    var is30ModeState = localSettings.Console?.LatestBasicInfo?.IsInState(ConsoleState.SetupWarning, ConsoleState.SafetyWarning) == true;
                    var consoleNotReady = !recovering && localSettings.Console?.ReadyToStart() != true;
                    // A video workout counts as failed unless a prebuffered player exists and
                    // reports false; a null service or player counts as failed.
                    var videoFailedToLoad = workout?.IsVideoWorkout() == true && videoService?.PreBufferedVideoPlayer?.VideoFailedToLoad != false;

                    // The database reset takes precedence over all the state checks.
                    if (shouldNukeDb)
                    {
                        NukeDbAndSubmitFatality(SQLite3.Result.Error);
                    }
                    else if (bundleIsNull || consoleNotReady || videoFailedToLoad)
                    {
                        Log.Trace("Workout", $"Bad state when trying to start workout: hasNullValues {bundleIsNull}, videoFailedToLoad {videoFailedToLoad}, console state: {localSettings?.Console?.LatestBasicInfo?.CurrentState}");
                        // A setup or safety warning is waited out rather than reported at once,
                        // but leaving it still ends in the safety-key error. Other bad states show
                        // the error immediately.
                        if (is30ModeState)
                        {
                            consoleStateChangedSub?.Dispose();
                            consoleStateChangedSub = localSettings.Console?.WhenStateChanged
                            .Where(stateChange => !stateChange.ChangedToState(ConsoleState.SetupWarning, ConsoleState.SafetyWarning))
                            .Take(1)
                            .Subscribe(consoleStateChanged);
                        }
                        else
                        {
                            if (videoFailedToLoad)
                                errMsg = AppStrings.video_load_failed;

                            OnError(errMsg);
                        }
                    }
                    else
                    {
                        try
                        {
                            // Navigation without animation that also clears the stack to the
                            // requested view.
                            var presentationBundle = ShireViewParams.AnimateTransition(false);
                            presentationBundle.AppendOrUpdate(ShireViewParams.ClearStackToRequested());

                            // A recovered workout that is already paused moves on without starting
                            // the runner or waiting for a speed change.
                            if (recovering && localSettings.Console?.LatestBasicInfo?.CurrentState == ConsoleState.Paused)
                            {
                                ShowViewModel<InWorkoutViewModel>(null, presentationBundle);
                                DoClose();
                            }
                            else
                            {
                                // The first speed change is taken as the sign the workout has
                                // begun. Because Take(1) comes before Timeout, the 31-second limit
                                // applies only until that first change.
                                localSettings.WorkoutContainer?.WorkoutRunner?.Start();

                                workoutStarted = localSettings.Console?.WhenMetricChanged?
                                    .Where(x => x.Metric == MetricChange.MetricType.Speed)
                                    .Take(1)
                                    .Timeout(TimeSpan.FromSeconds(31))
                                    .Subscribe(x =>
                                    {
                                        ShowViewModel<InWorkoutViewModel>(null, presentationBundle);
                                        DoClose();
                                    }, failedToStart);
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.Trace("Workout", $"Exception when starting workout: {ex.Message}");
                            OnError(errMsg);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// After a start timeout on a non-built-in setup, the BLE console service, if registered,
        /// is disconnected immediately.
        /// </summary>
        private void DisconnectIfBleMachine()
        {
            if (!localSettings.IsBuiltIn
                && Mvx.TryResolve<IBleConsoleService>(out var bie))
            {
                Log.Error("Ble", "Disconnecting BLE device after workout start timeout", null);

                bie?.DisconnectImmediate(false);
            }
        }

        //backControl just clicked by user
        private void DoBackClose()
        {
            // The flag is never reset, so back handling runs at most once per instance.
            if (isCancellingByPressingBackButton)
                return;

            // The cancel depends on console state. Idle closes at once, and paused stops so the
            // idle subscription can close. Any other state pauses, which leaves the pause
            // subscription to stop.
            isCancellingByPressingBackButton = true; // so that pending start key and timeout handlers are ignored

            SetupUIcancelling();
            videoService?.Cleanup();
            StartWorkoutService.StartingWorkout = false;

            var currentState = localSettings.Console?.LatestBasicInfo?.CurrentState;

            startKeyCodeSub?.Dispose();
            startKeyCodeSub = null;

            // Undoes the start-request requirement set when the prompt was armed.
            if (isAwaitingStartButtonPrompt)
                localSettings.Console?.EquipmentConsole?.SetRequireStartRequested(false);

            // if console is sitting idle close back to the dashboard
            if (currentState == ConsoleState.Idle)
            {
                CloseToDashboard();

            }
            else if (currentState == ConsoleState.Paused)
            {
                //already paused, so stop instead of pausing again
                localSettings.Console?.StopWorkout();
            }
            else
            {
                localSettings.Console?.PauseWorkout();
                //wait for pause callback to stop and close
            }
        }

        //Console has set the paused state
        private void EnteredPauseStateCancelling()
        {
            // Runs on every console pause while the screen is subscribed, not only after the back
            // button. Analytics are recorded only for a back-button cancel.
            Log.Trace("Workout", $"{nameof(PreparingWorkoutViewModel)} was paused, stopping workout.");

            if (isCancellingByPressingBackButton && Mvx.TryResolve<IWolfAnalytics>(out var analytic) )
            {
                analytic.EndedWorkoutWithLoadingWorkoutBackButton();
            }

            SetupUIcancelling();
            localSettings.Console?.StopWorkout();
        }

        //Console has returned to the idle state
        private void EnteredIdleStateCancelling()
        {
            CloseToDashboard();
        }

        private void SetupUIcancelling()
        {
            // Leaves only the cancelling layout visible.
            ShowVideoLayout.Value = false;
            ShowVideoLegalText.Value = false;
            ShowVideoLoadingText.Value = false;
            ShowNonVideoLayout.Value = false;
            ShowCancellingLayout.Value = true;
        }

        /// <summary>
        /// Tears down before reporting. It drops the start subscriptions, cleans up video, finishes
        /// and stops the runner (failures there are only logged), and disposes and clears the
        /// workout container. The dialog's single button runs afterDismiss and then closes to the
        /// dashboard.
        /// </summary>
        private void OnError(string error, Action afterDismiss = null)
        {
            DisposeWorkoutStarted();
            videoService?.Cleanup();

            if (localSettings != null)
            {
                try
                {
                    localSettings.WorkoutContainer?.WorkoutRunner?.FinishWorkout();
                    localSettings.WorkoutContainer?.WorkoutRunner?.Stop();
                }
                catch (Exception ex)
                {
                    Log.Error("Workout", $"Exception occurred while cleaning up workout runner: {ex}", null);
                }

                localSettings.WorkoutContainer?.Dispose();
                localSettings.WorkoutContainer = null;
            }

            ShowSimpleConfirmationDialog(AppStrings.error.ToUpper(), error, null, string.Empty, AppStrings.ok, () =>
            {
                afterDismiss?.Invoke();
                CloseToDashboard();
            });
        }

        private async Task FetchRecommendedMix()
        {
            // An empty or null result leaves recommendedMix as it was.
            var recommendedMixes = await Mix.GetWorkoutMixes(fenrevioApi, workoutId);

            if (recommendedMixes != null && recommendedMixes.CountSafe() > 0)
                recommendedMix = recommendedMixes.First();

        }

        public void OnAppBackground()
        {
            // A paused workout is stopped and a preparing one is paused; any other state is left
            // alone. The start subscriptions are then dropped, so no start or timeout handling
            // runs while in background.
            Log.Trace("Workout", $"User backgrounded app while preparing workout. Stopping workout preparations for {workoutId}");

            videoService?.Cleanup();

            // stop workout if it is paused, pause it if it is still preparing
            if (localSettings.Console?.LatestBasicInfo?.CurrentState == ConsoleState.Paused)
            {
                localSettings.Console?.StopWorkout();
            }
            else if (localSettings.Console?.LatestBasicInfo?.CurrentState == ConsoleState.Preparing)
            {
                localSettings.Console?.PauseWorkout();
            }

            DisposeWorkoutStarted();
        }

        public void OnAppForeground()
        {
            // Reopens this screen with the cached arguments, marked as foregrounding so the new
            // instance waits before setup. The console's start-request requirement is cleared
            // first, since the new instance arms its own wait. Without cached arguments the start
            // error is shown instead.
            Log.Trace("Workout", $"App foregrounded on preparing workout. Restarting workout preparations for {workoutId}");

            localSettings.Console?.EquipmentConsole?.SetRequireStartRequested(false);

            if (cachedNavObj != null)
            {
                cachedNavObj.IsForegrounding = true;
                ShowViewModel<PreparingWorkoutViewModel>(cachedNavObj);
            }
            else
                OnError(AppStrings.start_workout_error);
        }

        /// <summary>
        /// The screen's foreground handler: the preparations restart on a new instance of this screen, so this one is
        /// done (true) unless nothing could be restarted and the error is shown here.
        /// </summary>
        public Task<bool> OnAppForegrounded()
        {
            // Read before OnAppForeground runs; it decides whether a new screen takes over.
            var restarted = cachedNavObj != null;
            OnAppForeground();
            return Task.FromResult(restarted);
        }

        private void DisposeWorkoutStarted()
        {
            workoutStarted?.Dispose();
            workoutStarted = null;

            startKeyCodeSub?.Dispose();
            startKeyCodeSub = null;
        }

        /// <summary>
        /// Each field is nulled after disposal, so repeated calls from DoClose and Dispose do no
        /// further work.
        /// </summary>
        private void CleanUp()
        {
            whenVideoDownloadProgressChanged?.Dispose();
            whenVideoDownloadProgressChanged = null;
            enteredPaused?.Dispose();
            enteredPaused = null;
            enteredIdle?.Dispose();
            enteredIdle = null;

            DisposeWorkoutStarted();
        }

        protected override void DoClose()
        {
            // Closes once, with cleanup done before the base close.
            if (hasClosed)
                return;

            hasClosed = true;

            CleanUp();

            base.DoClose();
        }

        private void CloseToDashboard()
        {
            // This screen closes first, then the dashboard is shown.
            DoClose();
            NavigateToDashboardViewModel();
        }

        public override void Dispose()
        {
            // Cleanup also runs here, which covers an instance disposed without DoClose.
            base.Dispose();
            CleanUp();
        }
    }
}
