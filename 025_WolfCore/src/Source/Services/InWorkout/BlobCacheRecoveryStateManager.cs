/*
 * Keeps a snapshot of the running workout in an Akavache blob cache so that the previous session
 * can be recovered or reported after the app restarts. The constructor starts loading any earlier
 * snapshot in the background, records whether it ended in a clean shutdown or a crash, and
 * subscribes to app lifecycle and video-ready events. Once a workout container is supplied, a
 * 30-second timer and app state changes trigger saves. Each save gathers state from the container,
 * the console, the video player and services resolved through Mvx, then writes it with a one-hour
 * expiration. Saves are serialized through savingTask and writingTask, and saves and reads both
 * wait for the initial load first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Akavache;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Util;
using fenreVio.Logger;
using fenreVio.Api;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using Pelrenia.Core.Console;
using Pelrenia.Core.Facades;
using Pelrenia.Core.Util;
using Pelrenia.Core.Util.Calories;
using Shire.Core.Competitions;
using Shire.Core.Extensions;
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using Shire.Core.Source.Services;
using Shire.Core.Services.Playback;
using Shire.Core.Util.EffortScore;
using Shire.Core.Util.Events;
using Shire.Core.Hollywood;
using fenreVio.Video;
using Wolf.Core.Analytics;
using Wolf.Core.Hollywood.Services;
using Wolf.Core.Hollywood.Services.VideoSync;
using Wolf.Core.Services;
using Wolf.Core.Services.WorkoutContainer;
using Wolf.Core.ViewModels.InWorkout.Widgets;
using Shire.Core.FitPro.Console.BitFields;
using Log = fenreVio.Logger.Log;

namespace Wolf.Core.Source.Services.InWorkout
{
    public class BlobCacheRecoveryStateManager : IWolfRecoveryStateManager, IShireRecoveryStateManager, IDisposable
    {
        /// <summary>
        /// There is one snapshot under this key. Each save overwrites it, and clearing it or
        /// failing to parse it removes it.
        /// </summary>
        private const string CacheKey = "workout-recovery-info";
        /// <summary>
        /// Key name passed to ToDictionary when recovery events are tracked.
        /// </summary>
        private const string WorkoutIdKey = "workoutId";
        /// <summary>
        /// Background load started by the constructor. SaveInfoAsync and GetRecoveryInfo await it,
        /// so a new save cannot overwrite the earlier snapshot before it has been read.
        /// </summary>
        protected readonly Task initialization;
        private readonly IVideoService videoService;
        private readonly IWolfAnalytics analytics;
        private readonly IWorkoutPathoutService workoutPathoutService;
        private readonly IMvxMainThreadDispatcher mainThreadDispatcher;
        private readonly IBlobCache cache;
        private readonly ICurrentConsoleService currentConsoleService;
        private readonly IAppLifecycleService lifecycleService;
        /// <summary>
        /// Holding Task.CompletedTask means no save is in flight. SaveInfo claims the slot with
        /// CompareExchange, and SaveInfoAsync puts the completed task back when its write finishes.
        /// </summary>
        protected Task savingTask;
        /// <summary>
        /// The most recent cache write, run on the thread pool. Each save awaits it before starting
        /// another, so writes never overlap.
        /// </summary>
        private Task writingTask;
        private IFitnessConsole console;
        private IWorkoutContainer container;
        /// <summary>
        /// The snapshot read from the cache at startup, or the manual replacement built by
        /// GetRecoveryInfo when it has no workout id.
        /// </summary>
        private Shire.Core.Source.Services.WorkoutRecoveryInfo recoveryInfo;
        /// <summary>
        /// Set when the app goes to the background and cleared when it returns. It is passed into
        /// every snapshot.
        /// </summary>
        private bool isShuttingDown;
        private string currentViewModelName;
        /// <summary>
        /// Non-null only between SaveAndStartRecoveryInterval and ClearRecoveryInfo or Dispose.
        /// While it is null, app state changes and PrepareToShutdown do nothing.
        /// </summary>
        private IDisposable saveInfoSub;
        private IDisposable videoReadySub;
        private IDisposable resolutionChangedSub;
        /// <summary>
        /// Overwritten by the current player's resolution stream. This default is saved until a
        /// player reports a value.
        /// </summary>
        private string latestVideoResolution = "Not available";
        private bool disposedValue = false;

        public BlobCacheRecoveryStateManager(
            IVideoService videoService,
            IAppLifecycleService lifecycleService,
            IWolfAnalytics analytics,
            IWorkoutPathoutService workoutPathoutService,
            IMvxMainThreadDispatcher mainThreadDispatcher,
            ICurrentConsoleService currentConsoleService,
            IBlobCache cache = null)
        {
            this.videoService = videoService;
            this.analytics = analytics;
            this.workoutPathoutService = workoutPathoutService;
            this.mainThreadDispatcher = mainThreadDispatcher;
            // With no injected cache, the Secure cache of the Mvx-resolved blob cache service is
            // used. If that service is not registered, the cache is null.
            this.cache = cache ?? GetBlobCache();
            this.currentConsoleService = currentConsoleService;
            this.lifecycleService = lifecycleService;
            // Run on the thread pool so the constructor returns without waiting for the cache
            // read.
            initialization = Task.Run(async () => await InitializeRecoveryInfo());
            // Both tasks must start as Task.CompletedTask, because SaveInfo compares against that
            // exact reference to decide whether a save is already running.
            writingTask = Task.CompletedTask;
            savingTask = Task.CompletedTask;
            // Removing the handler first prevents it from being attached twice to the same
            // lifecycle service.
            lifecycleService.AppStateChanged -= OnAppStateChanged;
            lifecycleService.AppStateChanged += OnAppStateChanged;
            // Every time a new player becomes ready, the resolution subscription moves over to it.
            videoReadySub = videoService.VideoReady.Subscribe(VideoPlayerReady);
        }

        /// <summary>
        /// Binds the workout and console used by later snapshots and starts periodic saving. A null
        /// container leaves all state untouched.
        /// </summary>
        public void SaveAndStartRecoveryInterval(IWorkoutContainer workoutContainer)
        {
            if (workoutContainer == null)
            {
                return;
            }
            container = workoutContainer;
            console = workoutContainer?.Console;
            // Disposing the previous timer means a second call restarts the 30-second interval
            // instead of adding another one.
            saveInfoSub?.Dispose();
            saveInfoSub = Observable.Interval(TimeSpan.FromSeconds(30))
                .SubscribeWithErrorLogging(_ => SaveInfo());

            // A recovery workout is not saved immediately, so its first save comes on the first
            // timer tick, 30 seconds later.
            if (container?.IsRecoveryWorkout == false)
            {
                SaveInfo();
            }
        }

        /// <summary>
        /// Ignored until saving has started. Moving to the background saves with the shutdown flag
        /// set, and any other state clears the flag and saves again.
        /// </summary>
        private void OnAppStateChanged(object sender, AppStateEventArgs e)
        {
            if (saveInfoSub == null)
            {
                return;
            }
            if (e.CurrentState == AppLifecycleService.AppState.Background)
            {
                PrepareToShutdown();
            }
            else
            {
                isShuttingDown = false;
                SaveInfo();
            }
        }

        /// <summary>
        /// The task is created cold so it can be published to savingTask before it runs. If a save
        /// is already pending, this request is dropped rather than queued. For example, a timer
        /// tick that arrives while a background save is still writing is skipped.
        /// </summary>
        private void SaveInfo()
        {
            var run = new Task<Task>(SaveInfoAsync);
            var saving = run.Unwrap();
            if (System.Threading.Interlocked.CompareExchange(ref savingTask, saving, Task.CompletedTask) != Task.CompletedTask)
            {
                return;
            }
            Log.Trace("Workout", $"IShireRecoveryStateManager - SaveInfo begin");
            // The view model name is read on the main thread, and the save is then started on the
            // default scheduler so the cache write stays off the main thread.
            mainThreadDispatcher.RequestMainThreadAction(() =>
            {
                TryGetCurrentViewModelName();
                run.Start(TaskScheduler.Default);
            });
        }

        /// <summary>
        /// Orders each save after the initial load and after any earlier write, then releases the
        /// saving slot so the next SaveInfo can claim it.
        /// </summary>
        private async Task SaveInfoAsync()
        {
            await initialization;
            await writingTask;
            writingTask = Task.Run(WriteToCacheTask);
            await writingTask;
            savingTask = Task.CompletedTask;
        }

        /// <summary>
        /// Builds a snapshot and writes it. Every exception is caught and logged, so the awaiting
        /// save always completes and releases its slot.
        /// </summary>
        private async Task WriteToCacheTask()
        {
            Shire.Core.Source.Services.WorkoutRecoveryInfo info = null;
            try
            {
                info = CreateWorkoutRecoveryInfo();
                // A video workout whose player position is still unknown is not written, so the
                // previous cached snapshot stays. Manual workouts are written without a position.
                if (!info.IsManualWorkout && info.LastVideoTimeSeconds == null)
                {
                    Log.Trace("Workout", "Ignore invalid recovery object");
                }
                else
                {
                    // The entry expires after one hour. A snapshot older than that is not found at
                    // the next startup and is treated as absent.
                    await cache.InsertObject(CacheKey, info, TimeSpan.FromHours(1));
                    // Flushing pushes the write to storage before the app may be suspended or
                    // killed.
                    await cache.Flush();
                }
            }
            catch (Exception e)
            {
                Log.Error("Workout", "Error when trying to insert object into cache", e);
            }
            finally
            {
                // The snapshot is disposed after the attempt, whether or not the write succeeded.
                info?.Dispose();
            }
            Log.Trace("Workout", $"IShireRecoveryStateManager - SaveInfo end");
        }

        /// <summary>
        /// The flag ensures that repeated background events produce a single shutdown save until
        /// returning to the foreground clears it.
        /// </summary>
        public void PrepareToShutdown()
        {
            if (isShuttingDown)
            {
                return;
            }
            if (saveInfoSub != null)
            {
                Log.Trace("Workout", "IShireRecoveryStateManager - PrepareToShutdown");
                isShuttingDown = true;
                SaveInfo();
            }
        }

        /// <summary>
        /// Collects current state into a new snapshot. The helper methods fall back to null or zero
        /// when a service is missing. The container and console must already be set by
        /// SaveAndStartRecoveryInterval. The literal true fills the slot that the manual builder
        /// names isMachineTypeAvailable.
        /// </summary>
        public Shire.Core.Source.Services.WorkoutRecoveryInfo CreateWorkoutRecoveryInfo()
        {
            TryGetLastVideoTimeSeconds(out var lastVideoTimeSeconds);
            TryGetCalorieModifierRecoveryInfo(out var calorieMultiplierRecoveryInfo);
            TryGetMemoryUsageInfo(out var totalMemory, out var availableMemory, out var lowMemoryThreshold);
            TryGetBufferingInfo(out var totalBufferAttempts, out var totalTimeSpentBuffering);
            return new Shire.Core.Source.Services.WorkoutRecoveryInfo(container.Workout.Id,
                container.WorkoutRunner?.RunContext,
                container.Workout.Category(),
                container.Workout.IsLiveWorkout,
                totalBufferAttempts,
                totalTimeSpentBuffering,
                (int)container.Workout.TargetValue,
                latestVideoResolution,
                console.PauseOverrideTime,
                console.LatestBasicInfo.PausedTime,
                lastVideoTimeSeconds,
                container.WorkoutRunner?.WolfGeneratedId,
                calorieMultiplierRecoveryInfo,
                isShuttingDown,
                currentViewModelName,
                totalMemory,
                availableMemory,
                lowMemoryThreshold,
                currentConsoleService.Console.ConsoleInfo.MachineType.ToString(),
                true,
                container.Stats);
        }

        /// <summary>
        /// Only video workouts get a position, truncated to whole seconds. For example, 125.9
        /// becomes 125.
        /// </summary>
        private void TryGetLastVideoTimeSeconds(out int? lastVideoTimeSeconds)
        {
            lastVideoTimeSeconds = null;
            if (container.Workout?.IsVideoWorkout() == true &&
                videoService.PreBufferedVideoPlayer?.LastVideoPositionSeconds != null)
            {
                lastVideoTimeSeconds = (int)videoService.PreBufferedVideoPlayer.LastVideoPositionSeconds;
            }
        }

        private void TryGetCalorieModifierRecoveryInfo(out CalorieMultiplierRecoveryInfo calorieMultiplierRecoveryInfo)
        {
            // Only the first console decorator that implements the recoverable calorie interface
            // is used.
            var calorieModifierThing = console.ChangeManager.Decorators
                                   .FirstOrDefault(arg => arg is ICalorieMultiplierRecoverable) as ICalorieMultiplierRecoverable;
            if (calorieModifierThing == null)
            {
                calorieMultiplierRecoveryInfo = null;
            }
            else
            {
                calorieMultiplierRecoveryInfo = calorieModifierThing.GetRecoveryInfo();
            }
        }

        /// <summary>
        /// Formats the stored width and height tuple as width x height, so (1280, 720) gives
        /// "1280x720". Without the analytics service or the key, the result stays "Not available".
        /// </summary>
        private void TryGetVideoResolution(out string videoResolution)
        {
            videoResolution = "Not available";
            if (Mvx.TryResolve<Wolf.Core.Hollywood.Services.IMediaAnalyticsService>(out var mediaAnalytics))
            {
                if (mediaAnalytics.AnalyticsData.ContainsKey("LatestResolution"))
                {
                    (int width, int height) = (Tuple<int, int>)mediaAnalytics.AnalyticsData["LatestResolution"];
                    videoResolution = $"{width}x{height}";
                }
            }
        }

        /// <summary>
        /// Stores the type name of the presenter's current main view model, or an empty string when
        /// no presenter or view model is available.
        /// </summary>
        private void TryGetCurrentViewModelName()
        {
            currentViewModelName = string.Empty;
            if (Mvx.TryResolve<IDialogPresenter>(out var dialogPresenter))
            {
                currentViewModelName = dialogPresenter?.CurrentMainViewModel?.GetType().Name ?? string.Empty;
            }
        }

        /// <summary>
        /// All three values stay 0 when no device information service is registered.
        /// </summary>
        private void TryGetMemoryUsageInfo(out long totalMemory, out long availableMemory, out long lowMemoryThreshold)
        {
            totalMemory = 0;
            availableMemory = 0;
            lowMemoryThreshold = 0;

            if (Mvx.TryResolve<IDeviceInformation>(out var deviceInformation))
            {
                totalMemory = deviceInformation.TotalMemory;
                availableMemory = deviceInformation.AvailableMemory;
                lowMemoryThreshold = deviceInformation.LowMemoryThreshold;
            }
        }

        /// <summary>
        /// Both values stay 0 without a video sync service.
        /// </summary>
        private void TryGetBufferingInfo(out int totalBufferAttempts, out int totalTimeSpentBuffering)
        {
            totalBufferAttempts = 0;
            totalTimeSpentBuffering = 0;

            if (Mvx.TryResolve<IVideoSyncService>(out var videoSyncService))
            {
                totalBufferAttempts = videoSyncService.AnalyticsData.TotalBufferAttempts;
                // Buffering time is truncated to whole seconds, so 90.7 seconds is saved as 90.
                totalTimeSpentBuffering = (int)videoSyncService.AnalyticsData.TotalTimeSpentBuffering.TotalSeconds;
            }
        }

        /// <summary>
        /// Replaces any earlier resolution subscription so only the newest player updates
        /// latestVideoResolution.
        /// </summary>
        private void VideoPlayerReady(ICombinedAudioVideoPlayer player)
        {
            resolutionChangedSub?.Dispose();
            resolutionChangedSub = player.WhenVideoResolutionChanged.Subscribe(x => latestVideoResolution = x);
        }

        /// <summary>
        /// Loads the previous session's snapshot once and reports how that session ended. A missing
        /// entry is normal, and any other failure discards the entry.
        /// </summary>
        private async Task InitializeRecoveryInfo()
        {
            Log.Trace("Workout", $"IShireRecoveryStateManager - GetRecoveryInfo begin");
            try
            {
                var info = await cache.GetObject<Shire.Core.Source.Services.WorkoutRecoveryInfo>(CacheKey);
                recoveryInfo = info;

                // A snapshot without a workout id is still kept and reported. GetRecoveryInfo
                // later swaps it for a manual one.
                if (recoveryInfo.WorkoutId == null)
                {
                    Log.Warn("Workout", $"Found recovery info, but workout is null. CleanShutdown: {recoveryInfo.CleanShutdown}");
                }
                else
                {
                    Log.Trace("Workout", $"Found recovery info for workout id {recoveryInfo.WorkoutId}");
                }

                // The leaderboard choice comes from the current settings, not from the saved
                // snapshot.
                if (Mvx.TryResolve<IWorkoutSettings>(out var settings))
                {
                    recoveryInfo.ShouldAutomaticallyShowLeaderboard = settings.PreferredRightWorkoutWidget == WidgetType.Leaderboard;
                }

                // A clean shutdown is tracked as "shutdown". Anything else is tracked as
                // "signalCrash" and is also sent to analytics as an unexpected shutdown.
                if (recoveryInfo.CleanShutdown)
                {
                    workoutPathoutService.TrackFromRecovery("shutdown", recoveryInfo.ToDictionary(WorkoutIdKey));
                }
                else
                {
                    workoutPathoutService.TrackFromRecovery("signalCrash", recoveryInfo.ToDictionary(WorkoutIdKey));
                    await analytics.UnexpectedShutdownInWorkout(recoveryInfo);
                }
            }
            catch (KeyNotFoundException)
            {
                // Akavache throws this when the key is absent or expired, which happens on a
                // normal first start.
                Log.Trace("Workout", $"IShireRecoveryStateManager - Did not find recovery info");
            }
            catch (Exception e)
            {
                // Invalidating the unreadable entry stops the same failure from recurring at the
                // next start.
                Log.Error("Workout", $"IShireRecoveryStateManager - Caught {e.GetType()} while initializing recovery info", e);
                workoutPathoutService.TrackFromRecovery("recoveryParseFailed", null);
                cache?.Invalidate(CacheKey);
                recoveryInfo = null;
            }
            Log.Trace("Workout", $"IShireRecoveryStateManager - GetRecoveryInfo end");
        }

        /// <summary>
        /// Waits for the initial load, then returns the snapshot with its stats bound to the
        /// current console and a new effort score calculator.
        /// </summary>
        public async Task<Shire.Core.Source.Services.WorkoutRecoveryInfo> GetRecoveryInfo(
            IFitnessConsole currentConsole,
            IFenrevioApiService api,
            IFeatureFlagManager featureFlagManager,
            IMultiReadResultSetter multiReadResultSetter,
            bool isMetric)
        {
            await initialization;
            var wasInfoInvalid = false;
            // A missing snapshot or missing workout id is replaced by a manual workout snapshot,
            // and the calculator is told that the data was invalid.
            if (recoveryInfo?.WorkoutId == null)
            {
                recoveryInfo = GetManualRecoveryInfo(currentConsole, isMetric);
                wasInfoInvalid = true;
            }
            // When the snapshot has no run context, the default on-demand context decides the
            // leaderboard upload flag.
            var calc = new EffortScoreCalculator(api?.CurrentlyAuthenticatedUser,
                currentConsole,
                featureFlagManager.IsLeaderboardDataUploadEnabledForWorkout((recoveryInfo.RunContext ?? WorkoutRunnerContext.DefaultOnDemandContext).Context),
                wasInfoInvalid);

            var facade = new ConsoleStateStatsFacade((IMultiReadResultSetter)multiReadResultSetter, currentConsole?.FacadeRepository, currentConsoleService.FitnessConsoleManager);
            // The stats are initialized here, after loading, because they need the live console
            // and a facade that a cached object cannot carry.
            recoveryInfo?.Stats?.Init(currentConsole, facade, (IEffortScoreCalculator)calc);

            return recoveryInfo;
        }

        /// <summary>
        /// Stops periodic saving first so no new save starts, then removes the cached snapshot.
        /// </summary>
        public async Task ClearRecoveryInfo()
        {
            Log.Trace("Workout", "BlobCacheRecoveryStateManager - ClearRecoveryInfo");
            saveInfoSub?.Dispose();
            saveInfoSub = null;
            if (cache == null)
            {
                Log.Trace("Workout", "BlobCacheRecoveryStateManager - ClearRecoveryInfo - cache is null, Unable to clear old workout recovery info.");
                return;
            }
            try
            {
                // Waiting for any pending save prevents that save from writing the entry back
                // after it has been invalidated.
                await savingTask;
                await cache.InvalidateObject<Shire.Core.Source.Services.WorkoutRecoveryInfo>(CacheKey);
                await cache.Flush();
            }
            catch (Exception e)
            {
                Log.Error("Workout", "BlobCacheRecoveryStateManager - ClearRecoveryInfo - Error attempting to clear cache.", e);
            }
        }

        /// <summary>
        /// Returns the Secure cache of the registered blob cache service, or null when none is
        /// registered.
        /// </summary>
        private static IBlobCache GetBlobCache()
        {
            if (!Mvx.TryResolve<IBlobCacheService>(out var blobCacheService))
            {
                return null;
            }
            return blobCacheService.Secure;
        }

        /// <summary>
        /// Only the id depends on the console, through its grade and running time. Every other
        /// field is zero, empty, default or false, and the stats object is fresh.
        /// </summary>
        private static Shire.Core.Source.Services.WorkoutRecoveryInfo GetManualRecoveryInfo(IFitnessConsole console, bool isMetric)
        {
            var useMetric = isMetric;
            var durationSeconds = console?.LatestBasicInfo?.RunningTime;
            var id = fenreVio.Api.DataObjects.Workout.ManualWorkout(useMetric, console?.LatestBasicInfo?.Grade, durationSeconds).Id;
            var runContext = WorkoutRunnerContext.DefaultOnDemandContext;
            var category = fenreVio.Api.DataObjects.Workout.WorkoutCategory.unknown;
            var isLiveWorkout = false;
            var totalBufferAttempts = 0;
            var totalTimeSpentBuffering = 0;
            var targetValue = 0;
            var videoResolution = "";
            var console_PauseOverrideTime = 0;
            var console_LatestBasicInfo_PausedTime = 0;
            var lastVideoPosition = 0;
            var guid = "";
            var calorieMultiplierRecoveryInfo = (CalorieMultiplierRecoveryInfo)null;
            var isShuttingDown = false;
            var currentViewModelName = "";
            var totalMemory = 0L;
            var availableMemory = 0L;
            var lowMemoryThreshold = 0L;
            var machineType = "";
            var isMachineTypeAvailable = true;
            var stats = new ConsoleStateStats();
            return new Shire.Core.Source.Services.WorkoutRecoveryInfo(id, runContext, category, isLiveWorkout, totalBufferAttempts, totalTimeSpentBuffering, targetValue, videoResolution, console_PauseOverrideTime, console_LatestBasicInfo_PausedTime, lastVideoPosition, guid, calorieMultiplierRecoveryInfo, isShuttingDown, currentViewModelName, totalMemory, availableMemory, lowMemoryThreshold, machineType, isMachineTypeAvailable, stats);
        }

        /// <summary>
        /// The first call unsubscribes from events and subscriptions and drops the container. Later
        /// calls do nothing. The cached snapshot is left in place.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Dispose of managed resources here
                    lifecycleService.AppStateChanged -= OnAppStateChanged;
                    saveInfoSub?.Dispose();
                    saveInfoSub = null;
                    videoReadySub?.Dispose();
                    videoReadySub = null;
                    resolutionChangedSub?.Dispose();
                    resolutionChangedSub = null;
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
    }
}
