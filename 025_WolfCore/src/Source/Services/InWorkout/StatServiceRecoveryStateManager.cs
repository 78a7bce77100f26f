/*
 * Keeps a cached record of the running workout so that, after the app is slept, killed or crashes,
 * the next launch can report how the workout ended and offer to resume it. Construction starts a
 * background read of the previous record from the blob cache and reports it as a clean shutdown or
 * a crash. SaveAndStartRecoveryInterval then rewrites the record every 30 seconds, on return from
 * background and on sleep, where the sleep write marks it as a clean shutdown. Each write goes
 * through SaveInfo, which reads the view model name on the main thread and then chains a
 * background write that first waits for the initial read and any earlier write. GetRecoveryInfo
 * returns the previous record, or a manual-workout record when none has a workout id, with its
 * stats initialized. ClearRecoveryInfo stops the timer and deletes the cached record and the stats
 * files.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using Akavache;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Util;
using fenreVio.Logger;
using fenreVio.Mathematics;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using Shire.Core.Extensions;
using Shire.Core.Hollywood;
using Shire.Core.Competitions;
using Shire.Core.Services;
using Shire.Core.Services.Playback;
using Shire.Core.ShireMvx;
using Shire.Core.Source.Services;
using Shire.Core.Util.Events;
using Pelrenia.Core.Console;
using Pelrenia.Core.Facades;
using Pelrenia.Core.Util;
using Pelrenia.Core.Util.Calories;
using Wolf.Core.Analytics;
using Wolf.Core.Hollywood.Services;
using Wolf.Core.Hollywood.Services.VideoSync;
using Wolf.Core.Services;
using Wolf.Core.Services.WorkoutContainer;
using Wolf.Core.ViewModels.InWorkout.Widgets;
using fenreVio.Video;
using NodaTime;
using Shire.Core.Util.EffortScore;
using System.Runtime.InteropServices;
using Wolf.Core.ViewModels.InWorkout;
using fenreVio.Api;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Shire.Core.FitPro.Console.BitFields;

namespace Wolf.Core.Source.Services.InWorkout
{
    /// <summary>
    /// This service handles saving the current state of the currently running workout and
    /// recovering from a workout in the case that the app is placed into the background or shut down.
    /// Only a number of properties are currently saved per the WorkoutRecoveryInfo class.
    /// </summary>
    public class StatServiceRecoveryStateManager : IWolfRecoveryStateManager
    {
        /// <summary>
        /// The single cache slot that is both read at startup and overwritten during a workout, so
        /// the cache holds at most one recovery record at a time.
        /// </summary>
        private const string CacheKey = "workout-recovery-info";
        /// <summary>
        /// Key name passed to ToDictionary when the recovered record is reported to the pathout
        /// service.
        /// </summary>
        private const string WorkoutIdKey = "workoutId";

        private readonly IVideoService videoService;
        private readonly IAppLifecycleService lifecycleService;

        private readonly IWolfAnalytics analytics;
        private readonly IWorkoutPathoutService workoutPathoutService;
        private readonly IMvxMainThreadDispatcher mainThreadDispatcher;
        /// <summary>
        /// May be null when no cache was injected and IBlobCacheService cannot be resolved.
        /// ClearRecoveryInfo checks for this case.
        /// </summary>
        private readonly IBlobCache cache;
        private readonly ICurrentConsoleService currentConsoleService;
        private readonly IStatRecoveryService statRecoveryService;

        /// <summary>
        /// Completes once the previous session's record has been read. Saves and GetRecoveryInfo
        /// await it first, so a new write never replaces the record before it has been read.
        /// </summary>
        protected readonly Task initialization;

        // Since the save/write operation may run very infrequently but the Writing
        // operation will execute periodically it saves resources to queue up a single Write
        // after a number of Save requests rather than executing a single Save each time.
        protected Task savingTask; // Store if we are in the middle of queuing up a Write already
        /// <summary>
        /// Starts as a completed task. Each save awaits the previous value before replacing it, so
        /// cache writes run one at a time and in order.
        /// </summary>
        private Task writingTask; // store if we are in the middle of writing

        /// <summary>
        /// Set together with container by SaveAndStartRecoveryInterval. CreateWorkoutRecoveryInfo
        /// dereferences both, so no save can be built before that call.
        /// </summary>
        private IFitnessConsole console;
        private IWorkoutContainer container;
        /// <summary>
        /// Holds the record read at startup. GetRecoveryInfo may replace it with a manual record.
        /// The live record written during a workout is a separate local object and is never stored
        /// here.
        /// </summary>
        private WorkoutRecoveryInfo recoveryInfo;
        /// <summary>
        /// Updated by the player's resolution stream and copied into each saved record. It keeps
        /// this text until a player reports a resolution.
        /// </summary>
        private string latestVideoResolution = "Not available";
        /// <summary>
        /// Becomes true on the first Sleep and false again when the app returns. It is saved as the
        /// record's clean-shutdown flag.
        /// </summary>
        private bool isShuttingDown;
        /// <summary>
        /// Written on the main thread before each save and read later by the background write.
        /// </summary>
        private string currentViewModelName;

        private IDisposable saveInfoSub;
        private IDisposable videoReadySub;
        private IDisposable resolutionChangedSub;

        public StatServiceRecoveryStateManager(IVideoService videoService,
                                        IAppLifecycleService lifecycleService,
                                        IWolfAnalytics analytics,
                                        IWorkoutPathoutService workoutPathoutService,
                                        IMvxMainThreadDispatcher mainThreadDispatcher,
                                        ICurrentConsoleService currentConsoleService,
                                        IStatRecoveryService statRecoveryService,
                                        IBlobCache cache = null)
        {
            this.videoService = videoService;
            this.lifecycleService = lifecycleService;
            this.analytics = analytics;
            this.workoutPathoutService = workoutPathoutService;
            this.mainThreadDispatcher = mainThreadDispatcher;
            // When nothing is injected, the secure cache from IBlobCacheService is used. If that
            // service is missing, this stays null.
            this.cache = cache ?? GetBlobCache();
            this.currentConsoleService = currentConsoleService;
            this.statRecoveryService = statRecoveryService;
            // The cache read runs on the thread pool so the constructor returns without waiting
            // for storage.
            this.initialization = Task.Run(async () => await InitializeRecoveryInfo());
            this.writingTask = Task.CompletedTask;
            this.savingTask = Task.CompletedTask;

            // Removing the handler before adding it keeps this handler attached at most once.
            lifecycleService.AppStateChanged -= OnAppStateChanged;
            lifecycleService.AppStateChanged += OnAppStateChanged;

            // Every player that becomes ready gets its resolution changes tracked by
            // VideoPlayerReady.
            videoReadySub = videoService.VideoReady.Subscribe(VideoPlayerReady);
        }

        public void SaveAndStartRecoveryInterval(IWorkoutContainer workoutContainer)
        {
            // A null container leaves any running interval and the current container untouched.
            if (workoutContainer == null)
            {
                return;
            }

            container = workoutContainer;
            console = workoutContainer?.Console;

            // Calling this again replaces the timer instead of stacking a second one.
            saveInfoSub?.Dispose();
            // The interval fires off the main thread. SaveInfo marshals its own main-thread step.
            saveInfoSub = Observable.Interval(TimeSpan.FromSeconds(30))
                                    .SubscribeWithErrorLogging(_ => { SaveInfo(); });

            // start after observing because it can take a while to init
            Task.Run(async () =>
            {
                // The stats service is tied to the same generated id that the saved record
                // carries. InitializeRecoveryInfo uses that id on a later launch to read the stats
                // back.
                await statRecoveryService.InitializeWorkout(container.Stats, container.WorkoutRunner?.WolfGeneratedId);
            });

            // The comparison with false saves immediately only when the flag is exactly false.
            if(container?.IsRecoveryWorkout == false)
            {
                // Workouts that were started from a recovery screen should not save a recovery.
                SaveInfo();
            }
        }

        /// <summary>
        /// Runs only while a recovery interval is active, that is between
        /// SaveAndStartRecoveryInterval and ClearRecoveryInfo or Dispose.
        /// </summary>
        private void OnAppStateChanged(object sender, AppStateEventArgs e)
        {
            // in between a workout
            if (saveInfoSub != null)
            {
                // check `shutdown` - there is no recovery for this because there is no way for us to reliably detect a starup in the
                // Sleep state (crash or user exit) vs Android/iOS client lifecycle starts.

                if (e.CurrentState == AppLifecycleService.AppState.Sleep)
                {
                    // isShuttingDown: The app is going into background and we only want to log the first time.
                    PrepareToShutdown();
                    // Returning here keeps the Sleep path from clearing the flag that
                    // PrepareToShutdown just set.
                    return;
                }

                // Clearing the flag makes the next write record an unclean state. Worked case:
                // Sleep writes CleanShutdown true, resume rewrites it as false, so a crash after
                // resuming is later reported as signalCrash rather than shutdown. It also lets the
                // next Sleep pass PrepareToShutdown's guard again.
                isShuttingDown = false;
                // We came back from background before exiting the LiveWorkoutFragment.
                SaveInfo();
            }
        }

        /// <summary>
        /// Save the current recovery info to the cache.
        ///
        /// This task should be quickly spun off and not awaited when called from the UI thread.
        ///
        /// Only the view model name is gathered on the main thread; the write itself runs in the background so the
        /// main thread can continue on as soon as possible. If SaveInfo() is called again before the prior save is
        /// complete, the call is skipped instead of adding multiple writes to the queue.
        /// </summary>
        private void SaveInfo()
        {
            // This is a reference comparison against the Task.CompletedTask instance that
            // SaveInfoAsync stores when it finishes. Any other task stored here means a save is
            // still queued or running.
            if (savingTask != Task.CompletedTask)
            {
                // A save is already in progress, skip this one so writes can't happen out of order.
                return;
            }
            // The log entry is only written for saves that were not skipped.
            Log.Trace("Workout", "IShireRecoveryStateManager - SaveInfo begin");

            // Must run on main thread, currently we only use main thread to gather extra information about the workout.
            mainThreadDispatcher.RequestMainThreadAction(() =>
            {
                // The view model name must be read on the main thread. savingTask is also assigned
                // there, after the name is captured, so the write sees the name.
                TryGetCurrentViewModelName();
                savingTask = Task.Run(SaveInfoAsync);
            });
        }

        private async Task SaveInfoAsync()
        {
            // Waits for the startup read of the previous record so that this write cannot
            // overwrite the record before it is reported.
            await initialization;
            // Waits for the previous write so that two cache inserts never overlap.
            await writingTask;
            writingTask = Task.Run(WriteToCacheTask);
            await writingTask;
            // Restoring the completed-task instance is what lets the next SaveInfo call pass its
            // check.
            savingTask = Task.CompletedTask;
        }

        private async Task WriteToCacheTask()
        {
            try
            {
                // Builds a fresh record from the current container, console and device state. It
                // shadows the recoveryInfo field and is disposed after the write.
                using var recoveryInfo = CreateWorkoutRecoveryInfo();

                // Do not save a video workout recovery object that has no video position.
                if (recoveryInfo?.WorkoutCategory != fenreVio.Api.DataObjects.Workout.WorkoutCategory.Video
                    || recoveryInfo?.LastVideoTimeSeconds != null)
                {
                    // The entry expires one hour after each write. A record not refreshed within
                    // that time is no longer found at startup and is treated as absent.
                    await cache.InsertObject(CacheKey, recoveryInfo, TimeSpan.FromHours(1));

                    // Flushing pushes the insert to storage right away, which matters when the
                    // process may be killed soon after Sleep.
                    await cache.Flush();
                }
                else
                {
                    // A video workout without a known playback position is not written, so the
                    // last valid record stays in the cache.
                    Log.Trace("Workout", "Ignore invalid recovery object");
                }
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed, so the writing task completes normally and
                // SaveInfoAsync still resets savingTask.
                Log.Error("Workout", "Error when trying to insert object into cache", e);
            }

            Log.Trace("Workout", "IShireRecoveryStateManager - SaveInfo end");
        }

        /// <summary>
        /// This function should be called when the main application activity is about to quit. The service will
        /// save the recovery info so that a recovery attempt will properly report the reason for shutting down.
        /// </summary>
        public void PrepareToShutdown()
        {
            // The guard makes repeated Sleep notifications or explicit calls write only one
            // shutdown record until OnAppStateChanged clears the flag.
            if (isShuttingDown)
            {
                return;
            }

            // only write to shutdown once when an app becomes Sleeps
            if (saveInfoSub != null)
            {
                // Only a workout with an active recovery interval gets a shutdown record.
                Log.Trace("Workout", "IShireRecoveryStateManager - PrepareToShutdown");
                isShuttingDown = true;
                // By the time the continuation runs, SaveInfoAsync has already restored the
                // completed-task instance, so the follow-up SaveInfo is not skipped. The
                // saveInfoSub check drops the follow-up if the workout was cleared meanwhile.
                if (savingTask != Task.CompletedTask)
                {
                    // A save already under way may have read the flag before it was set, so save again after it.
                    savingTask.ContinueWith(_ => { if (saveInfoSub != null) SaveInfo(); });
                }
                else
                {
                    // No save is pending, so a single save is enough to store the shutdown flag.
                    SaveInfo();
                }
            }
        }

        /// <summary>
        /// Requires SaveAndStartRecoveryInterval to have set container and console. A missing
        /// container, workout, console basic info or current console surfaces as an exception,
        /// which WriteToCacheTask logs.
        /// </summary>
        public WorkoutRecoveryInfo CreateWorkoutRecoveryInfo()
        {
            // Each helper falls back to null, zero or empty values when its source is unavailable,
            // so optional services never block a save.
            TryGetLastVideoTimeSeconds(out int? videoTime);
            TryGetCalorieModifierRecoveryInfo(out var calorieModifierInfo);
            TryGetMemoryUsageInfo(out var totalMemory, out var availableMemory, out var lowMemoryThreshold);
            TryGetBufferingInfo(out int buffersSinceLastResume, out int bufferTimeSinceLastResume);

            // Arguments are positional and follow the same order as in GetManualRecoveryInfo.
            // isShuttingDown therefore fills the clean-shutdown slot. The true in the next-to-last
            // slot matches that method's isTv. The stats slot is null because live stats are kept
            // by the stat recovery service under the generated id.
            WorkoutRecoveryInfo info = new WorkoutRecoveryInfo(container.Workout.Id,
                                                               container.WorkoutRunner?.RunContext,
                                                               container.Workout.Category(),
                                                               container.Workout.IsLiveWorkout,
                                                               buffersSinceLastResume,
                                                               bufferTimeSinceLastResume,
                                                               (int)container.Workout.TargetValue,
                                                               latestVideoResolution,
                                                               console.PauseOverrideTime,
                                                               console.LatestBasicInfo.PausedTime,
                                                               videoTime,
                                                               container.WorkoutRunner?.WolfGeneratedId,
                                                               calorieModifierInfo,
                                                               isShuttingDown,
                                                               currentViewModelName,
                                                               totalMemory,
                                                               availableMemory,
                                                               lowMemoryThreshold,
                                                               currentConsoleService.Console.ConsoleInfo.MachineType.ToString(),
                                                               true,
                                                               null);

            return info;
        }

        private void TryGetLastVideoTimeSeconds(out int? lastVideoTimeSeconds)
        {
            // Stays null for non-video workouts and for players that have no position yet.
            // WriteToCacheTask uses that null to skip video records.
            lastVideoTimeSeconds = null;
            if (container.Workout?.IsVideoWorkout() == true && videoService.PreBufferedVideoPlayer?.LastVideoPositionSeconds != null)
            {
                // The position is cast to int, so any fractional seconds are dropped.
                lastVideoTimeSeconds = (int)videoService.PreBufferedVideoPlayer.LastVideoPositionSeconds;
            }
        }

        private void TryGetCalorieModifierRecoveryInfo(out CalorieMultiplierRecoveryInfo calorieMultiplierRecoveryInfo)
        {
            // Only the first console decorator that implements ICalorieMultiplierRecoverable is
            // used. Any others are ignored.
            var modifier =
                console.ChangeManager.Decorators.FirstOrDefault(arg => arg is ICalorieMultiplierRecoverable) as
                    ICalorieMultiplierRecoverable;
            if (modifier == null)
            {
                // A null here means the saved record carries no calorie multiplier state.
                calorieMultiplierRecoveryInfo = null;
                return;
            }

            calorieMultiplierRecoveryInfo = modifier.GetRecoveryInfo();
        }

        private void TryGetVideoResolution(out string videoResolution)
        {
            videoResolution = "Not available";

            // Stays "Not available" when the analytics service is not registered or has no
            // LatestResolution entry.
            if (Mvx.TryResolve(out IMediaAnalyticsService mediaAnalytics))
            {
                if (mediaAnalytics.AnalyticsData.ContainsKey("LatestResolution"))
                {
                    // The stored value must be a Tuple<int, int>, otherwise this cast throws. For
                    // example, (1920, 1080) becomes "1920x1080".
                    var (width, height) = (Tuple<int, int>)mediaAnalytics.AnalyticsData["LatestResolution"];

                    videoResolution = $"{width}x{height}";
                }
            }
        }

        private void TryGetCurrentViewModelName()
        {
            // Reset first so that a failed lookup saves an empty name rather than the previous
            // one.
            currentViewModelName = string.Empty;

            if (Mvx.TryResolve(out IDialogPresenter dialogPresenter))
            {
                // Records only the type name of the presenter's current main view model, or an
                // empty string when there is none.
                currentViewModelName = dialogPresenter.CurrentMainViewModel?.GetType().Name ?? string.Empty;
            }
        }

        private void TryGetMemoryUsageInfo(out long totalMemory, out long availableMemory, out long lowMemoryThreshold)
        {
            // The values stay at zero when IDeviceInformation is not registered.
            totalMemory = 0;
            availableMemory = 0;
            lowMemoryThreshold = 0;

            if (Mvx.TryResolve(out IDeviceInformation deviceInformation))
            {
                totalMemory = deviceInformation.TotalMemory;
                availableMemory = deviceInformation.AvailableMemory;
                lowMemoryThreshold = deviceInformation.LowMemoryThreshold;
            }
        }

        private void TryGetBufferingInfo(out int totalBufferAttempts, out int totalTimeSpentBuffering)
        {
            // Both totals stay at zero when the video sync service is not registered.
            totalBufferAttempts = 0;
            totalTimeSpentBuffering = 0;
            if (Mvx.TryResolve(out IVideoSyncService videoSyncService))
            {
                totalBufferAttempts = videoSyncService.AnalyticsData.TotalBufferAttempts;
                // Buffering time is truncated to whole seconds. For example, 12.9 seconds is
                // stored as 12.
                totalTimeSpentBuffering = (int)videoSyncService.AnalyticsData.TotalTimeSpentBuffering.TotalSeconds;
            }
        }

        private void VideoPlayerReady(ICombinedAudioVideoPlayer player)
        {
            // Each ready player's subscription is stored in the same field, and only the stored
            // one is disposed in Dispose.
            resolutionChangedSub = player.WhenVideoResolutionChanged.Subscribe(x =>
            {
                latestVideoResolution = x;
            });
        }

        private async Task InitializeRecoveryInfo()
        {
            Log.Trace("Workout", "IShireRecoveryStateManager - GetRecoveryInfo begin");

            try
            {
                // Akavache throws KeyNotFoundException when the key is missing or expired. That
                // lands in the first catch below as the normal no-record case.
                recoveryInfo = await cache.GetObject<WorkoutRecoveryInfo>(CacheKey);
                // A record without a workout id is still kept. GetRecoveryInfo later swaps it for
                // a manual record.
                if (recoveryInfo.WorkoutId == null)
                {
                    Log.Warn("Workout", $"Found recovery info, but workout is null. CleanShutdown: {recoveryInfo.CleanShutdown}");
                }
                else
                {
                    Log.Trace("Workout", "Found recovery info for workout id " + recoveryInfo.WorkoutId);
                }

                if (recoveryInfo.WolfGeneratedId == null)
                {
                    Log.Warn("Workout", $"Found recovery info, but the WolfGeneratedId is null so we can't get the workout stats. CleanShutdown: {recoveryInfo.CleanShutdown}");
                }
                else
                {
                    Log.Trace("Workout", $"Recovering stats from file for {recoveryInfo.WolfGeneratedId}");

                    // metaInfo refers to the same object, so the recovered stats are attached to
                    // the field.
                    var metaInfo = recoveryInfo;
                    metaInfo.Stats = await statRecoveryService.RecoverStats(recoveryInfo.WolfGeneratedId);
                }

                if (Mvx.TryResolve(out IWorkoutSettings workoutSettings))
                {
                    // Recomputed from the current settings at every launch rather than taken from
                    // the saved record.
                    recoveryInfo.ShouldAutomaticallyShowLeaderboard = workoutSettings.PreferredRightWorkoutWidget == WidgetType.Leaderboard;
                }

                // CleanShutdown is the isShuttingDown value saved last. True means the app went to
                // Sleep during the workout and did not return to the foreground before the process
                // ended.
                if (recoveryInfo.CleanShutdown)
                {
                    workoutPathoutService.TrackFromRecovery("shutdown", (Dictionary<string, object>)recoveryInfo.ToDictionary(WorkoutIdKey));
                }
                else // signalCrash
                {
                    // A record last written while the app was in the foreground means the process
                    // ended without a Sleep, so it is reported as a crash and sent to analytics as
                    // an unexpected shutdown.
                    workoutPathoutService.TrackFromRecovery("signalCrash", (Dictionary<string, object>)recoveryInfo.ToDictionary(WorkoutIdKey));

                    await analytics.UnexpectedShutdownInWorkout(recoveryInfo);
                }
            }
            catch (KeyNotFoundException)
            {
                // Not an error
                Log.Trace("Workout", "IShireRecoveryStateManager - Did not find recovery info");
            }
            catch (Exception e)
            {
                // Any failure here, including one from stats recovery or analytics reporting,
                // discards the whole record.
                Log.Error("Workout", $"{nameof(IShireRecoveryStateManager)} - Caught {e.GetType()} while initializing recovery info", e);

                // can't load this info, clear it out
                workoutPathoutService.TrackFromRecovery("recoveryParseFailed", null);
                // Invalidating the key keeps the same unreadable record from failing again on the
                // next launch.
                cache.Invalidate(CacheKey);

                // Resetting the field makes GetRecoveryInfo fall back to a manual record.
                recoveryInfo = null;
            }

            Log.Trace("Workout", "IShireRecoveryStateManager - GetRecoveryInfo end");
        }

        public async Task<WorkoutRecoveryInfo> GetRecoveryInfo(IFitnessConsole currentConsole,
                                                               IFenrevioApiService api,
                                                               Shire.Core.Services.IFeatureFlagManager featureFlagManager,
                                                               IMultiReadResultSetter multiReadResultSetter,
                                                               bool isMetric)
        {
            // Callers made before the startup read finishes wait for it here.
            await initialization;

            var generateManualWorkout = false;
            // Covers both the no-record case and a record without a workout id. Either way a
            // manual workout built from the current console is returned instead.
            if (recoveryInfo?.WorkoutId == null)
            {
                recoveryInfo = GetManualRecoveryInfo(currentConsole, isMetric);
                generateManualWorkout = true;
            }

            // recoveryInfo is never null at this point, because the branch above replaced any
            // missing record. RunContext must be set, which both a saved record and the manual one
            // provide.
            var effortCalculator = new EffortScoreCalculator(api?.CurrentlyAuthenticatedUser,
                                                    currentConsole,
                                                    featureFlagManager.IsLeaderboardDataUploadEnabledForWorkout(recoveryInfo.RunContext.Context),
                                                    generateManualWorkout);

            // The console's facade repository is passed as null when no console is given.
            var facade = new ConsoleStateStatsFacade(multiReadResultSetter, currentConsole?.FacadeRepository, currentConsoleService.FitnessConsoleManager);
            // init even if stats is null so we can track duration
            recoveryInfo?.Stats?.Init(currentConsole, facade, effortCalculator);

            // Returns the field itself, so later calls return the same object until it is
            // replaced.
            return recoveryInfo;
        }

        public async Task ClearRecoveryInfo()
        {
            Log.Trace("Workout", $"{nameof(StatServiceRecoveryStateManager)} - ClearRecoveryInfo");

            // don't let the timer try writing after we clear the object
            saveInfoSub?.Dispose();
            // Nulling the field also stops OnAppStateChanged and PrepareToShutdown from writing
            // again.
            saveInfoSub = null;

            if (cache == null)
            {
                Log.Trace("Workout", $"{nameof(StatServiceRecoveryStateManager)} - ClearRecoveryInfo - cache is null, Unable to clear old workout recovery info.");
                return;
            }

            try
            {
                // Removes the cached record even if a save is still in flight. A save that
                // finishes afterwards can write it again unless the interval was already stopped.
                await cache.InvalidateObject<WorkoutRecoveryInfo>(CacheKey);

                await cache.Flush();

                // Deletes the stats file for the workout that was recovered at startup.
                await statRecoveryService.DeleteWorkoutRecoveryFile(recoveryInfo?.WolfGeneratedId);

                // The running workout's stats file is deleted under its own id as well.
                var currentGeneratedId = container?.WorkoutRunner?.WolfGeneratedId;
                // When both ids are equal, including when both are null, only one delete is
                // issued.
                if (currentGeneratedId != recoveryInfo?.WolfGeneratedId)
                {
                    await statRecoveryService.DeleteWorkoutRecoveryFile(currentGeneratedId);
                }
            }
            catch (Exception e)
            {
                // Failures are logged and not rethrown, so callers cannot tell whether the record
                // was removed.
                Log.Error("Workout", $"{nameof(StatServiceRecoveryStateManager)} - ClearRecoveryInfo - Error attempting to clear cache.", e);
            }
        }

        private static IBlobCache GetBlobCache()
        {
            if (!Mvx.TryResolve<IBlobCacheService>(out var blobCache))
            {
                return null;
            }

            // The secure cache of the blob cache service is used for recovery records.
            return blobCache.Secure;
        }

        private static WorkoutRecoveryInfo GetManualRecoveryInfo(IFitnessConsole console, bool isMetric)
        {
            // The manual workout is built from the console's latest grade and running time, with
            // each value null when the console or its basic info is missing.
            var manualWorkout = fenreVio.Api.DataObjects.Workout.ManualWorkout(isMetric, console?.LatestBasicInfo?.Grade, console?.LatestBasicInfo?.RunningTime);
            // Taking the manual workout's id gives the returned record a non-null workout id, so
            // GetRecoveryInfo does not rebuild it.
            var workoutId = manualWorkout.Id;
            var runContext = WorkoutRunnerContext.DefaultOnDemandContext;
            var workoutCategory = fenreVio.Api.DataObjects.Workout.WorkoutCategory.WholeBody;
            var isLiveWorkout = false;
            var buffersSinceLastResume = 0;
            var bufferTimeSinceLastResume = 0;
            var targetValue = 0;
            var videoResolution = "";
            var pauseOverrideTime = 0;
            var pausedTime = 0;
            var lastVideoTimeSeconds = 0;
            // With an empty generated id, this record has no stats file to delete or recover.
            var wolfGeneratedId = "";
            CalorieMultiplierRecoveryInfo calorieMultiplierRecoveryInfo = null;
            // The manual record is marked as an unclean shutdown.
            var cleanShutdown = false;
            var currentViewModelName = "";
            long totalMemory = 0;
            long availableMemory = 0;
            long lowMemoryThreshold = 0;
            string machineType = "";
            bool isTv = true;
            // A fresh stats object lets GetRecoveryInfo initialize stats for the manual workout,
            // so tracking starts from the console's current state.
            var stats = new Shire.Core.Services.ConsoleStateStats();

            var recoveryInfo = new WorkoutRecoveryInfo(workoutId,
                                                       runContext,
                                                       workoutCategory,
                                                       isLiveWorkout,
                                                       buffersSinceLastResume,
                                                       bufferTimeSinceLastResume,
                                                       targetValue,
                                                       videoResolution,
                                                       pauseOverrideTime,
                                                       pausedTime,
                                                       lastVideoTimeSeconds,
                                                       wolfGeneratedId,
                                                       calorieMultiplierRecoveryInfo,
                                                       cleanShutdown,
                                                       currentViewModelName,
                                                       totalMemory,
                                                       availableMemory,
                                                       lowMemoryThreshold,
                                                       machineType,
                                                       isTv,
                                                       stats);
            return recoveryInfo;
        }


        #region IDisposable
        /// <summary>
        /// Makes repeated Dispose calls no-ops.
        /// </summary>
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Stopping the timer here ends periodic saves. Any save already queued still
                    // runs to completion.
                    saveInfoSub?.Dispose();
                    saveInfoSub = null;
                    // Detaching from the lifecycle service keeps it from calling this instance
                    // after disposal.
                    lifecycleService.AppStateChanged -= OnAppStateChanged;
                    videoReadySub?.Dispose();
                    videoReadySub = null;
                    resolutionChangedSub?.Dispose();
                    resolutionChangedSub = null;
                    // Dropping the container means any save that runs after disposal fails inside
                    // WriteToCacheTask and is only logged.
                    container = null;
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
