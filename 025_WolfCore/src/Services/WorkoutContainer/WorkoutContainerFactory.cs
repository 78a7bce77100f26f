/*
 * Builds a ready-to-run workout container for the connected console, either from a given workout
 * or by recovering an interrupted one. Create validates the workout and console, adapts and bounds
 * the workout's controls to the console's limits, and builds warmup, cooldown, runner and
 * remaining estimates. It then creates the container and attaches its volume interactor,
 * feature-service wiring, recovery manager, console configuration and chart data, in an order
 * where later pieces take the container or its configuration. Validation failures and exceptions
 * while building the runner, estimates or container are logged and return null. The shorter
 * overloads read units, weight and height from preferences and delegate to the full Create.
 */
using Shire.Core.Extensions;
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Services;
using Shire.Core.Services.Playback;
using Shire.Core.Util;
using Shire.Core.Util.Extensions;
using Shire.Core.Util.Units;
using System;
using System.Linq;
using System.Threading.Tasks;
using Wolf.Core.Services.Charts;
using Wolf.Core.Util;
using fenreVio.Collections;
using fenreVio.Api.Util;
using fenreVio.Logger;
using Wolf.Core.Workouts;
using Wolf.Core.Analytics;
using Plugin.Connectivity.Abstractions;
using System.Reactive.Linq;
using MvvmCross.Platform;
using Splat;
using Wolf.Core.Util.Dashboard;
using Wolf.Core.Hollywood.Services.VideoSync;
using Wolf.Core.Music.Stock;
using Pelrenia.Core.Ble.Service;
using Shire.Core.Hollywood;

namespace Wolf.Core.Services.WorkoutContainer
{
    public class WorkoutContainerFactory : IWorkoutContainerFactory
    {
        private readonly ILocalSettings localSettings;
        private readonly IPreferenceResolver preferences;
        private readonly Shire.Core.Ble.Scan.IScanner scanner;
        private readonly IConnectivity connectivity;
        private readonly IWolfAnalytics analytics;
        private readonly IBleRadioStatusService bluetoothStatusService;
        private readonly fenreVio.Api.IFenrevioApiService fenrevioApi;
        private readonly Akavache.IBlobCache blobCache;
        private readonly IVideoService videoService;
        private readonly ICompetitionService competitionService;
        private readonly IDashboardActivityStatLoader dashboardActivityStatLoader;

        public WorkoutContainerFactory(ILocalSettings localSettings,
                                       IPreferenceResolver preferences,
                                       Shire.Core.Ble.Scan.IScanner scanner,
                                       IConnectivity connectivity,
                                       IWolfAnalytics analytics,
                                       IBleRadioStatusService bluetoothStatusService,
                                       fenreVio.Api.Util.IBlobCacheService blobCacheService,
                                       IVideoService videoService,
                                       fenreVio.Api.IFenrevioApiService fenrevioApi,
                                       ICompetitionService competitonService,
                                       IDashboardActivityStatLoader dashboardActivityStatLoader)
        {
            this.localSettings = localSettings;
            this.preferences = preferences;
            this.scanner = scanner;
            this.connectivity = connectivity;
            this.analytics = analytics;
            this.bluetoothStatusService = bluetoothStatusService;
            // Only the LocalMachine cache is kept; it feeds pop-music detection and the workout
            // music info service.
            this.blobCache = blobCacheService.LocalMachine;
            this.fenrevioApi = fenrevioApi;
            this.videoService = videoService;
            this.dashboardActivityStatLoader = dashboardActivityStatLoader;
            this.competitionService = competitonService;
        }

        /// <summary>
        /// Returns null, not an exception, when the workout, console or console info is missing,
        /// when bounding leaves no controls, or when building the runner, estimates or container
        /// throws.
        /// </summary>
        public async Task<IWorkoutContainer> Create(
            bool isMetric,
            double userWeightKgs,
            double userHeightMeters,
            fenreVio.Api.DataObjects.Workout workout,
            AnalyticsSource analyticsSource,
            ConsoleStateStats stats = null,
            string latestActivityLogId = null,
            fenreVio.Api.DataObjects.Mix recommendedMix = null)
        {

            if (workout == null)
            {
                Log.Error("Workout", "Trying to create workout container with null workout.");
                return null;
            }

            // Stays null when no pre-buffered player exists, so the runner then gets no loading
            // signal.
            IObservable<bool> whenIsLoading = null;

            Log.Trace("Workout", "Creating workout container");
            Log.Trace("Workout", "Is Metric: " + isMetric);
            Log.Trace("Workout", "User Weight Kgs: " + userWeightKgs);
            Log.Trace("Workout", "Workout Id: " + workout.Id);

            var console = localSettings?.Console;
            var player = videoService?.PreBufferedVideoPlayer;
            if (player != null)
            {
                whenIsLoading = player.WhenIsLoadingChanged;
            }

            if (console == null)
            {
                Log.Error("Workout", "Trying to create workout container with null console.");
                return null;
            }

            if (console.ConsoleInfo == null)
            {
                Log.Error("Workout", "Trying to create workout container with null console info.");
                return null;
            }

            // Recovery passes saved stats in; a fresh start gets new stats bound to this console.
            stats = stats ?? new ConsoleStateStats(console);

            // Incline controls are converted to resistance and to the console's control types
            // before bounding, so the limits below apply to the converted values.
            workout.ConvertInclineWorkoutToResistanceIfNecessary(console);
            workout.ConvertWorkoutControlsForConsole(console);

            // Speed is bounded in meters per second, converted from the console's max kph (e.g. 20
            // kph becomes about 5.56 m/s); incline, resistance and gear use the console's own
            // ranges.
            workout.Controls = workout.BoundedControls(console.ConsoleInfo.MaxKph.KphToMps(),
                                                       console.ConsoleInfo.MaxIncline,
                                                       console.ConsoleInfo.MinIncline,
                                                       console.ConsoleInfo.MaxResistanceLevel,
                                                       console.ConsoleInfo.MinGear,
                                                       console.ConsoleInfo.MaxGear);

            // CountSafe counts null as zero, so both a null and an empty list stop here.
            if (workout.Controls.CountSafe() < 1)
            {
                Log.Error("Workout", "Bounded control list was either null or empty. Could not create workout container.");
                return null;
            }

            ///init manual incline off profile
            double? initialIncline = null;
            // Only a workout titled exactly "Manual Workout" takes its warmup incline from the
            // incline control at time 0; otherwise initialIncline stays null.
            if (workout.Title?.Equals("Manual Workout") == true)

            {
                initialIncline = workout.Controls.FirstOrDefault(x => x.Type == fenreVio.Api.DataObjects.Workout.Control.ControlType.Incline && x.At.Equals(0.0))?.Value;
            }

            var type = console.ConsoleInfo.MachineType;
            WorkoutRunner runner = null;
            IRemainingWorkoutEstimates estimates = null;

            // Awaited before the runner is built; the result reaches the container as
            // WorkoutHasPopMusic.
            var popMusicInWorkout = await workout.WorkoutHasPopMusic(blobCache, true);

            IVideoSyncService videoSyncService = null;
            // A video workout counts as video here only if an IVideoSyncService is registered;
            // without one it falls back to the regular estimates.
            var isVideo = workout.IsVideoWorkout() && Mvx.TryResolve<IVideoSyncService>(out videoSyncService);

            try
            {
                var warmupWorkout = WorkoutResolver.Warmup(type, isMetric, Mvx.Resolve<IWorkoutSettings>().WarmUpSeconds, initialIncline: initialIncline);
                var cooldownWorkout = WorkoutResolver.Cooldown(type, isMetric, 18000);
                // The competition service gets the activity log id before the runner that receives
                // that service is built.
                competitionService.ActivityLogId = latestActivityLogId;
                runner = new WorkoutRunner(console, isMetric, userWeightKgs, workout, competitionService, warmupWorkout, cooldownWorkout, whenIsLoading);
                // The console's pause timeout is the settings' max pause time (a club owner's; 0, none set: the runner's default).
                if (Mvx.TryResolve<ISettingsRouter>(out var settingsRouter) && settingsRouter.GetPauseTimeMinutes() > 0)
                    runner.PauseTimeoutSeconds = settingsRouter.GetPauseTimeMinutes() * 60;

                // Both estimate types get the same warmup and cooldown as the runner, so estimates
                // and runner work from the same segments.
                estimates = isVideo
                          ? (IRemainingWorkoutEstimates)new RemainingVideoWorkoutEstimates(videoSyncService, console, userWeightKgs, userHeightMeters, workout, warmupWorkout, cooldownWorkout)
                          : new RemainingWorkoutEstimates(console, userWeightKgs, userHeightMeters, workout, warmupWorkout, cooldownWorkout);
            }
            catch (Exception e)
            {
                Log.Error("Workout", $"Exception occurred creating workout parts: {e}");
                return null;
            }

            WorkoutContainer container = null;
            IWorkoutMusicInfoService popMusicService = null;

            // A recommended mix gets the pop-music info service backed by the API; otherwise music
            // info comes from the workout and the local cache.
            if (recommendedMix != null)
            {
                popMusicService = new WorkoutPopMusicInfoService(recommendedMix, fenrevioApi);
            }
            else
            {
                popMusicService = new WorkoutMusicInfoService(workout, blobCache);
            }
            try
            {
                container = new WorkoutContainer(console, runner, stats, estimates, workout, isMetric, userWeightKgs, userHeightMeters,
                                                scanner, bluetoothStatusService, popMusicInWorkout, recommendedMix, popMusicService);
            }
            catch (Exception e)
            {
                Log.Error("Workout", $"Error creating workout container: {e}");
            }

            // Null here only when the constructor threw, since the catch above logs and swallows
            // the exception.
            if (container == null)
            {
                Log.Error("Workout", "Created WorkoutContainer was null");
                return null;
            }
            // The services the volume interactor needs are resolved here; those not registered stay null.
            Mvx.TryResolve<ICurrentConsoleService>(out var currentConsoleService);
            Mvx.TryResolve<Shire.Core.ShireMvx.IDeviceInformation>(out var deviceInformation);
            Mvx.TryResolve<Wolf.Core.Media.Services.IMediaSettings>(out var mediaSettings);
            Mvx.TryResolve<Wolf.Core.Services.Platform.IPlatformMediaVolumeService>(out var platformService);
            Mvx.TryResolve<Pelrenia.Core.Facades.IVolumeFacade>(out var volumeFacade);
            container.InWorkoutSystemVolumeInteractor = new InWorkoutSystemVolumeInteractor(currentConsoleService, deviceInformation, mediaSettings, platformService, volumeFacade, 200L);

            // The feature service is told of the workout, as the handlers' smart adjust link does: its in-workout
            // checks (the pause screen's Training Mode and ActivePulse switches) and its scaling mode start from it.
            // The training settings follow (and save) the workout's mode switches.
            if (Mvx.TryResolve<IWorkoutFeatureService>(out var workoutFeatureService) && Mvx.TryResolve<IPersonalTrainingSettings>(out var trainingSettings))
            {
                trainingSettings.ListenForSmartAdjustEnabledChanges(workoutFeatureService);
                trainingSettings.ListenForActivePulseEnabledChanges(workoutFeatureService);
                workoutFeatureService.WorkoutStarting(workout, runner.RunContext.Context, type, trainingSettings.ActivePulseEnabled, trainingSettings.SmartAdjustEnabled,
                                                      console.LatestBasicInfo?.IsInRecoverableWorkout() == true);
                // the workout's heart-rate monitor (none at its start) turns ActivePulse's scaling mode on and off
                container.HeartRateHelper?.WhenConnectionChanged.Subscribe(connected => workoutFeatureService.HeartRateMonitorConnected = connected);
            }

            // The recovery manager takes the finished container, so it is created after it.
            container.RecoveryStateManager = new RecoveryStateManager(console, container, competitionService, videoService);
            
            // The configuration reads the container's console info and chart data takes that
            // configuration, so these steps keep this order; an unmapped machine type throws from
            // ConfigurationFactory and is not caught here.
            container.ConsoleConfiguration = ConfigurationFactory.Create(container, workout, localSettings, connectivity);
            container.ChartData = new InWorkoutChartDataProvider(console, workout, container.ConsoleConfiguration, stats, userWeightKgs, userHeightMeters, isMetric);
            container.RecommendedPopMix = recommendedMix;

            // Analytics is optional and awaited only when injected; the user stat cache is cleared
            // on every successful creation.
            if (analytics != null)
                await analytics.StartedWorkout(workout, analyticsSource);
            
            await dashboardActivityStatLoader.ClearUserStatCache();
            return container;
        }

        public async Task<IWorkoutContainer> Create(fenreVio.Api.DataObjects.Workout workout, fenreVio.Api.DataObjects.Mix recommendedMix, AnalyticsSource analyticsSource)
        {
            // Units, weight and height come from preferences; the result is null whenever the full
            // Create returns null.
            var isMetric = await preferences.IsMetric();
            var userWeight = await preferences.UserWeightKgs();
            var userHeight = await preferences.UserHeightMeters();

            return await Create(isMetric, userWeight, userHeight, workout, analyticsSource, recommendedMix: recommendedMix);
        }


        /// <summary>
        /// Loads saved recovery info for the current console; with none, a manual workout is built
        /// from the console's latest grade and running time. The saved stats and activity log id,
        /// when present, are passed on to Create.
        /// </summary>
        public async Task<IWorkoutContainer> Recover(fenreVio.Api.DataObjects.Mix recommendedMix, AnalyticsSource analyticsSource)
        {
            var isMetric = await preferences.IsMetric();
            var userWeight = await preferences.UserWeightKgs();
            var userHeight = await preferences.UserHeightMeters();
            var recoveryInfo = await RecoveryStateManager.GetRecoveryInfo(localSettings.Console, isMetric);
            var container = await Create(isMetric,
                                        userWeight,
                                        userHeight,
                                        recoveryInfo?.Workout ?? fenreVio.Api.DataObjects.Workout.ManualWorkout(isMetric, localSettings.Console?.LatestBasicInfo?.Grade,
                                          localSettings.Console?.LatestBasicInfo?.RunningTime),
                                        analyticsSource,
                                        recoveryInfo?.Stats,
                                        recoveryInfo?.LatestActivityLogId,
                                        recommendedMix: recommendedMix);
            if (container != null)
            {
                // Marks the container as recovered; a video workout also seeks the pre-buffered
                // player to the last saved video time.
                container.IsRecoveryWorkout = true;
                
                if (container.Workout.IsVideoWorkout() && recoveryInfo.LastVideoTimeSeconds.HasValue && videoService.PreBufferedVideoPlayer != null)
                {
                    videoService.PreBufferedVideoPlayer.RecoverVideo(recoveryInfo.LastVideoTimeSeconds.Value);
                }
            }

            return container;
            
        }
    }
}
