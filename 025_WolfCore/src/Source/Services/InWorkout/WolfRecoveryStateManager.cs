/*
 * Keeps a snapshot of the running workout in a blob cache so the next launch can tell how the last
 * session ended and resume it. At construction it reads any earlier snapshot in the background and
 * reports whether that session shut down cleanly or not. Once a workout starts, it saves a new
 * snapshot every 30 seconds and on app state changes. Only one save runs at a time: the view model
 * name is read on the main thread, then the cache write runs on the thread pool after the startup
 * read and any earlier write. GetRecoveryInfo waits for the startup read and returns the stored
 * snapshot, or a manual-workout snapshot when none has a workout id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Akavache;
using fenreVio.Api;
using fenreVio.Api.Util;
using fenreVio.Logger;
using fenreVio.Video;
using Newtonsoft.Json;
using Plugin.DeviceInfo;
using Shire.Core.Hollywood;
using Shire.Core.ShireMvx;
using Shire.Core.Services;
using Shire.Core.Services.Playback;
using Shire.Core.Source.Services;
using Shire.Core.Util.Events;
using Shire.Core.Util.EffortScore;
using Shire.Core.Extensions;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;
using Pelrenia.Core.Util.Calories;
using Pelrenia.Core.Facades;
using System.Threading;
using System.Threading.Tasks;
using System.Reactive;
using System.Reactive.Linq;
using Wolf.Core.Analytics;
using Wolf.Core.Hollywood.Services;
using Wolf.Core.Hollywood.Services.VideoSync;
using Wolf.Core.Services;
using Wolf.Core.Services.WorkoutContainer;
using Plugin.Connectivity.Abstractions;
using Plugin.InAppBilling;
using fenreVio.Api.DataObjects;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using Shire.Core.FitPro.Console.BitFields;

namespace Wolf.Core.Source.Services.InWorkout
{
	public class WolfRecoveryStateManager : IWolfRecoveryStateManager, IShireRecoveryStateManager, IDisposable
	{
		/// <summary>
		/// Key of the single snapshot entry; each write replaces it and sets it to expire one hour
		/// later.
		/// </summary>
		private const string CacheKey = "workout-recovery-info";
		private const string WorkoutIdKey = "workoutId";

		private readonly IVideoService videoService;
		private readonly IWolfAnalytics analytics;
		private readonly IWorkoutPathoutService workoutPathoutService;
		private readonly IMvxMainThreadDispatcher mainThreadDispatcher;
		private readonly IBlobCache cache;
		private readonly ICurrentConsoleService currentConsoleService;
		private readonly IAppLifecycleService lifecycleService;
		/// <summary>
		/// Startup read of the earlier snapshot. Saves and GetRecoveryInfo await it, so the earlier
		/// record is read before a new write replaces it.
		/// </summary>
		protected readonly Task initialization;
		protected Task savingTask;
		/// <summary>
		/// 0 or 1, changed only through Interlocked. It is 1 from the moment a save is requested
		/// until that save finishes.
		/// </summary>
		private int saveInProgress;
		private Pelrenia.Core.Console.IFitnessConsole console;
		private Task writingTask;
		private Wolf.Core.Services.WorkoutContainer.IWorkoutContainer container;
		private WorkoutRecoveryInfo recoveryInfo;
		private bool isShuttingDown;
		private string currentViewModelName;
		/// <summary>
		/// Holds this text until a player reports a resolution; after that it holds the value from
		/// the latest resolution change.
		/// </summary>
		private string latestVideoResolution = "Not available";
		
		private IDisposable saveInfoSub;
		private IDisposable videoReadySub;
		private IDisposable resolutionChangedSub;
		private bool disposedValue;

		public WolfRecoveryStateManager(IVideoService videoService, IAppLifecycleService lifecycleService, IWolfAnalytics analytics, IWorkoutPathoutService workoutPathoutService, IMvxMainThreadDispatcher mainThreadDispatcher, ICurrentConsoleService currentConsoleService, IBlobCache cache = null)
		{
			this.videoService = videoService;
			this.analytics = analytics;
			this.workoutPathoutService = workoutPathoutService;
			this.mainThreadDispatcher = mainThreadDispatcher;
			// Stays null when no cache is passed and no IBlobCacheService is registered;
			// ClearRecoveryInfo checks for that case.
			this.cache = cache ?? GetBlobCache();
			this.currentConsoleService = currentConsoleService;
			this.lifecycleService = lifecycleService;

			// Runs on the thread pool so the constructor does not wait for the cache read.
			initialization = Task.Run(async () => await InitializeRecoveryInfo());
			writingTask = Task.CompletedTask;
			savingTask = Task.CompletedTask;
			// Removing the handler before adding it keeps this instance from attaching it twice.
			lifecycleService.AppStateChanged -= OnAppStateChanged;
			lifecycleService.AppStateChanged += OnAppStateChanged;
			videoReadySub = videoService.VideoReady.Subscribe(VideoPlayerReady);
		}

		#region IShireRecoveryStateManager

		/// <summary>
		/// Stores the container and console that every snapshot reads. It then restarts the 30
		/// second save timer. Only a workout that is not a recovery workout is saved at once; a
		/// recovery workout waits for the first tick.
		/// </summary>
		public void SaveAndStartRecoveryInterval(IWorkoutContainer workoutContainer)
		{
			if (workoutContainer == null)
				return;
			
			container = workoutContainer;
			console = workoutContainer?.Console;
			saveInfoSub?.Dispose();
			// Disposing the previous timer first means repeated calls still leave exactly one
			// timer running.
			saveInfoSub = Observable.Interval(TimeSpan.FromSeconds(30)).SubscribeWithErrorLogging(_ => SaveInfo());
			if (container?.IsRecoveryWorkout == false)
			{
				SaveInfo();
			}
		}

		#endregion

		private void OnAppStateChanged(object sender, AppStateEventArgs e)
		{
			// saveInfoSub is null before a workout starts and after ClearRecoveryInfo, so app
			// state events save nothing then.
			if (saveInfoSub == null)
			{
				return;
			}

			if (e.CurrentState == AppLifecycleService.AppState.ShuttingDown)
			{
				PrepareToShutdown();
			}
			else
			{
				// Any state other than ShuttingDown clears the shutdown flag, so a resumed app
				// writes a snapshot that is not marked as a shutdown.
				isShuttingDown = false;
				SaveInfo();
			}
		}

		private void SaveInfo()
		{
			// Atomically changes the flag from 0 to 1 and returns the old value. If the old value
			// was 1, a save is already pending, and this call is dropped rather than queued.
			if (Interlocked.CompareExchange(ref saveInProgress, 1, 0) != 0)
			{
				return;
			}

			Log.Trace("Workout", $"{nameof(IShireRecoveryStateManager)} - SaveInfo begin");
			// Only the view model lookup runs on the main thread; the write itself is moved to the
			// thread pool.
			mainThreadDispatcher.RequestMainThreadAction(() =>
			{
				TryGetCurrentViewModelName();
				savingTask = Task.Run(SaveInfoAsync);
			});
		}

		private async Task SaveInfoAsync()
		{
			try
			{
				// The order matters: wait for the startup read, then for any earlier write, then
				// start and await this write.
				await initialization;
				await writingTask;
				writingTask = Task.Run(WriteToCacheTask);
				await writingTask;
			}
			catch (Exception e)
			{
				Log.Error("Workout", $"{nameof(IShireRecoveryStateManager)} - Error when saving recovery info", e);
				// Replaces a failed write with a completed task, so the next save does not await
				// the faulted one and throw again.
				writingTask = Task.CompletedTask;
			}
			finally
			{
				savingTask = Task.CompletedTask;
				// Releases the flag; from here on, SaveInfo can start a new save.
				Interlocked.Exchange(ref saveInProgress, 0);
			}
		}

		private async Task WriteToCacheTask()
		{
			// The snapshot is disposed once the insert finishes. An insert error is only logged,
			// and the flush still runs; a flush error reaches SaveInfoAsync's catch.
			using (var info = CreateWorkoutRecoveryInfo())
			{
				try
				{
					await cache.InsertObject(CacheKey, info, TimeSpan.FromHours(1));
				}
				catch (Exception e)
				{
					Log.Error("Workout", "Error when trying to insert object into cache", e);
				}
			}
				
			await cache.Flush();
			Log.Trace("Workout", $"{nameof(IShireRecoveryStateManager)} - SaveInfo end");
		}
		
		/// <summary>
		/// Sets the shutdown flag that the next snapshot carries. If a save is already pending,
		/// SaveInfo drops this call.
		/// </summary>
		public void PrepareToShutdown()
		{
			isShuttingDown = true;
			SaveInfo();
		}

		/// <summary>
		/// Expects SaveAndStartRecoveryInterval to have set container and console, because both are
		/// dereferenced without checks.
		/// </summary>
		public WorkoutRecoveryInfo CreateWorkoutRecoveryInfo()
		{
			TryGetLastVideoTimeSeconds(out var lastVideoTimeSeconds);
			TryGetCalorieModifierRecoveryInfo(out var calorieInfo);
			TryGetMemoryUsageInfo(out var totalMemory, out var availableMemory, out var lowMemoryThreshold);
			TryGetBufferingInfo(out var totalBufferAttempts, out var totalTimeSpentBuffering);

			return new WorkoutRecoveryInfo(
				container.Stats, container.Workout.Id, container.WorkoutRunner?.RunContext, container.Workout.Category(), 
				container.Workout.IsLiveWorkout, totalBufferAttempts, totalTimeSpentBuffering, (int)container.Workout.TargetValue, 
				latestVideoResolution, console.PauseOverrideTime, console.LatestBasicInfo.PausedTime, lastVideoTimeSeconds, 
				container.WorkoutRunner?.WolfGeneratedId, calorieInfo, isShuttingDown, currentViewModelName, 
				totalMemory, availableMemory, lowMemoryThreshold, currentConsoleService.Console.ConsoleInfo.MachineType.ToString());
		}

		private void TryGetLastVideoTimeSeconds(out int lastVideoTimeSeconds)
		{
			lastVideoTimeSeconds = 0;
			// The position is used only for video workouts that have one; otherwise it stays 0. A
			// fractional position is truncated by the cast, so 95.7 gives 95.
			if (container.Workout?.IsVideoWorkout() == true && videoService.PreBufferedVideoPlayer?.LastVideoPositionSeconds != null)
			{
				lastVideoTimeSeconds = (int)videoService.PreBufferedVideoPlayer.LastVideoPositionSeconds;
			}
		}

		private void TryGetCalorieModifierRecoveryInfo(out CalorieMultiplierRecoveryInfo calorieMultiplierRecoveryInfo)
		{
			// Uses the first console decorator that can report calorie multiplier state. When
			// there is none, the snapshot gets null.
			var recoverableFormula =
				(console.ChangeManager.Decorators.FirstOrDefault(arg => arg is ICalorieMultiplierRecoverable) as
					ICalorieMultiplierRecoverable);
			
			if (recoverableFormula == null)
			{
				calorieMultiplierRecoveryInfo = null;
				return;
			}
			
			calorieMultiplierRecoveryInfo = recoverableFormula.GetRecoveryInfo();
		}

		private void TryGetVideoResolution(out string videoResolution)
		{
			const string PropertyName = "LatestResolution";
			
			videoResolution = "Not available";
			if (Mvx.TryResolve<IMediaAnalyticsService>(out var mas) && mas.AnalyticsData.ContainsKey(PropertyName))
			{
				var (width, height) = (Tuple<int, int>)mas.AnalyticsData[PropertyName];
				videoResolution = $"{width}x{height}";
			}
		}

		private void TryGetCurrentViewModelName()
		{
			// Reset first, so a name from an earlier save is not reused when the presenter cannot
			// be resolved.
			currentViewModelName = string.Empty;
			if (Mvx.TryResolve<IDialogPresenter>(out var ds))
			{
				currentViewModelName = ds.CurrentMainViewModel?.GetType().Name ?? string.Empty;
			}
		}

		private void TryGetMemoryUsageInfo(out long totalMemory, out long availableMemory, out long lowMemoryThreshold)
		{
			// Zeros are kept when device information cannot be resolved.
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

		private void TryGetBufferingInfo(out int totalBufferAttempts, out int totalTimeSpentBuffering)
		{
			totalBufferAttempts = 0;
			totalTimeSpentBuffering = 0;
			if (Mvx.TryResolve<IVideoSyncService>(out var syncService))
			{
				totalBufferAttempts = syncService.AnalyticsData.TotalBufferAttempts;
				// Whole seconds only, so a buffering total of 12.9 seconds is stored as 12.
				totalTimeSpentBuffering = (int)syncService.AnalyticsData.TotalTimeSpentBuffering.TotalSeconds;
			}
		}

		private void VideoPlayerReady(ICombinedAudioVideoPlayer player)
		{
			// A newly ready player replaces the subscription to the previous player's resolution
			// changes.
			resolutionChangedSub?.Dispose();
			resolutionChangedSub = player.WhenVideoResolutionChanged.Subscribe(x => { latestVideoResolution = x; });
		}

		#region Read Cache

		/// <summary>
		/// A KeyNotFoundException means there is no earlier snapshot, and recoveryInfo stays null.
		/// Any other failure, for example data that cannot be deserialized, is tracked as
		/// recoveryParseFailed, the entry is invalidated and recoveryInfo is set to null.
		/// </summary>
		private async Task InitializeRecoveryInfo()
		{
			Log.Trace("Workout", $"{nameof(IShireRecoveryStateManager)} - GetRecoveryInfo begin");
			try
			{
				recoveryInfo = await cache.GetObject<WorkoutRecoveryInfo>(CacheKey);

				if (recoveryInfo.WorkoutId == null) 
					Log.Warn("Workout", $"Found recovery info, but workout is null. CleanShutdown: {recoveryInfo.CleanShutdown}");
				else 
					Log.Trace("Workout", $"Found recovery info for workout id {recoveryInfo.WorkoutId}");

				// The leaderboard choice comes from the current workout settings, not from the
				// stored snapshot.
				if (Mvx.TryResolve<IWorkoutSettings>(out var ws))
					recoveryInfo.ShouldAutomaticallyShowLeaderboard =
						ws.PreferredRightWorkoutWidget == Wolf.Core.ViewModels.InWorkout.Widgets.WidgetType.Leaderboard;
            
				// A clean shutdown is tracked as "shutdown". Anything else is tracked as
				// "signalCrash" and also reported to analytics as an unexpected shutdown.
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
				Log.Trace("Workout", $"{nameof(IShireRecoveryStateManager)} - Did not find recovery info");
			}
			catch (Exception e)
			{
				Log.Error("Workout", $"{nameof(IShireRecoveryStateManager)} - Caught {e.GetType()} while initializing recovery info", e);
				workoutPathoutService.TrackFromRecovery("recoveryParseFailed", null);
				cache?.Invalidate(CacheKey);
				recoveryInfo = null;
			}
			Log.Trace("Workout", $"{nameof(IShireRecoveryStateManager)} - GetRecoveryInfo end");
		}

		/// <summary>
		/// Replaces a missing snapshot, or one without a workout id, with a manual-workout snapshot
		/// built from the console. The stats are then rebound to the current console using a new
		/// score calculator and stats facade.
		/// </summary>
		public async Task<WorkoutRecoveryInfo> GetRecoveryInfo(IFitnessConsole currentConsole, IFenrevioApiService api, IFeatureFlagManager featureFlagManager, IMultiReadResultSetter multiReadResultSetter, bool isMetric)
		{
			await initialization;
			
			if (recoveryInfo?.WorkoutId == null)
				recoveryInfo = GetManualRecoveryInfo(currentConsole, isMetric);

			var scoreCalculator = new EffortScoreCalculator(api?.CurrentlyAuthenticatedUser, currentConsole, featureFlagManager);
			var statsFacade = new ConsoleStateStatsFacade(multiReadResultSetter, currentConsole?.FacadeRepository, currentConsoleService.FitnessConsoleManager);
			recoveryInfo?.Stats?.Init(currentConsole, statsFacade, scoreCalculator);
			return recoveryInfo;
		}

		public async Task ClearRecoveryInfo()
		{
			Log.Trace("Workout", $"{nameof(IShireRecoveryStateManager)} - ClearRecoveryInfo");
			// Stopping the timer and nulling the subscription also makes OnAppStateChanged stop
			// saving.
			saveInfoSub?.Dispose();
			saveInfoSub = null;
			if (cache == null)
			{
				Log.Trace("Workout", $"{nameof(IShireRecoveryStateManager)} - ClearRecoveryInfo - cache is null, Unable to clear old workout recovery info.");
				return;
			}
			
			// Invalidation and flush errors are logged and not rethrown.
			try
			{
				await cache.InvalidateObject<WorkoutRecoveryInfo>(CacheKey);
				await cache.Flush();
			}
			catch (Exception e)
			{
				Log.Error("Workout", $"{nameof(IShireRecoveryStateManager)} - ClearRecoveryInfo - Error attempting to clear cache.", e);
			}
		}

		private static IBlobCache GetBlobCache()
		{
			if (!Mvx.TryResolve<IBlobCacheService>(out var blobCacheService))
			{
				return null;
			}
			
			// Returns the service's Secure cache; the early return above yields null when the
			// service is not registered.
			return blobCacheService.Secure;
		}

		/// <summary>
		/// Builds a fallback around Workout.ManualWorkout from the console's grade and running
		/// time, which are null when the console or its basic info is null. The other fields are
		/// zero, empty or null.
		/// </summary>
		private static WorkoutRecoveryInfo GetManualRecoveryInfo(IFitnessConsole console, bool isMetric)
		{
			var stats = new ConsoleStateStats();
			var metric = isMetric;
			var grade = console?.LatestBasicInfo?.Grade;
			var time = (double?)console?.LatestBasicInfo?.RunningTime;

			return new WorkoutRecoveryInfo(
				stats, Workout.ManualWorkout(metric, grade, time).Id, WorkoutRunnerContext.DefaultOnDemandContext, default(Workout.WorkoutCategory),
				false, 0, 0, 0, "", 0, 0, 0, "",
				null, false, "", 0, 0, 0, "");

		}

		#endregion

		protected virtual void Dispose(bool disposing)
		{
			// disposedValue makes repeated Dispose calls do nothing. Disposing stops the timer and
			// both video subscriptions, detaches the lifecycle handler and drops the container;
			// the cache entry is left as it is.
			if (!disposedValue)
			{
				if (disposing)
				{
					saveInfoSub?.Dispose();
					saveInfoSub = null;
					videoReadySub?.Dispose();
					videoReadySub = null;
					resolutionChangedSub?.Dispose();
					resolutionChangedSub = null;
					lifecycleService.AppStateChanged -= OnAppStateChanged;

					container = null;
				}

				disposedValue = true;
			}
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}
	}
}
