/*
 * Builds the workout container from the context that the earlier handlers filled in, stores it on
 * context.Container, and passes the context to the next handler. The handler forwards only when a
 * container was built and a successor exists; otherwise it returns null. CreateContainer resolves
 * the media service from the MvvmCross container and picks the estimates and music-info services.
 * Once the container exists, it attaches a system-volume interactor, a console configuration and,
 * except for strength workouts, chart data. It also reads context.Runner, which
 * WorkoutContainerRunnerHandler sets, and context.WorkoutChangeLevel, which
 * WorkoutContainerSmartAdjust may set.
 */
using System;
using System.Threading.Tasks;
using fenreVio.Logger;
using Shire.Core.Api.FenreVio.DataObjects;
using Shire.Core.Extensions;
using Shire.Core.Source.Services.Playback.ChangeLevel;
using Wolf.Core.Services.Charts;

namespace Wolf.Core.Services.WorkoutContainer.Handlers
{
    public class WorkoutContainerHandler : BaseWorkoutContainerHandler, IDisposable
    {
        public WorkoutContainerHandler(IWorkoutContainerFactoryDependencies dependencies)
            : base(dependencies)
        {
        }

        public override async Task<IWorkoutContainer> HandleRequest(WorkoutContainerContext context)
        {
            if (context == null)
            {
                Log.Error("Workout", "WorkoutContainerContext was null");
                return null;
            }
            
            // The container is stored on the shared context so that later handlers, such as the
            // recovery handler, can reach it through context.Container.
            context.Container = await CreateContainer(context);

            if (Successor != null && context.Container != null)
            {
                return await Successor.HandleRequest(context);
            }

            return null;
        }

        private async Task<WorkoutContainer> CreateContainer(WorkoutContainerContext context)
        {
            WorkoutContainer container = null;

            // Only the constructor call is guarded: an exception is logged and leaves container
            // null, and the null check below then ends creation.
            try
            {
                var mediaService = GetMediaService(context);
                container = new WorkoutContainer(
                    context.Runner,
                    context.Stats,
                    GetEstimates(context),
                    context.Workout,
                    context.ProgramId,
                    context.ChallengeId,
                    context.IsMetric,
                    context.UserWeightKgs,
                    context.UserHeightMeters,
                    Dependencies?.Settings,
                    context.WorkoutChangeLevel,
                    Dependencies?.CurrentConsoleService,
                    Dependencies?.Preferences,
                    mediaService,
                    Dependencies?.LockScreenMediaSettings,
                    GetMusicInfoService(context, mediaService)
                );
            }
            catch (Exception e)
            {
                Log.Error("Workout", $"Error creating workout container: {e}");
            }
            
            if (container == null)
            {
                Log.Error("Workout", "Created WorkoutContainer was null");
                return null;
            }

            // TryResolve leaves the out variable null when nothing is registered, and that null is
            // passed straight to the volume interactor.
            MvvmCross.Platform.Mvx.TryResolve<Wolf.Core.Services.Platform.IPlatformMediaVolumeService>(out var platformService);
            MvvmCross.Platform.Mvx.TryResolve<Pelrenia.Core.Facades.IVolumeFacade>(out var volumeFacade);
            
            container.InWorkoutSystemVolumeInteractor = new InWorkoutSystemVolumeInteractor(Dependencies?.CurrentConsoleService, Dependencies?.DeviceInfo, Dependencies?.MediaSettings, platformService, volumeFacade, 200L);
            
            // The configuration takes the finished container, so it must be built after
            // construction, and before ChartData, which reads container.ConsoleConfiguration.
            container.ConsoleConfiguration =  ConfigurationFactory.Create(
                container, 
                Dependencies?.Connectivity,
                context.Context,
                Dependencies?.DeviceInfo,
                Dependencies?.FenreVioApi,
                Dependencies?.FenreVioGatewayApi,
                Dependencies?.ThemeService);

            // Strength workouts get no chart data provider, so ChartData keeps whatever the
            // constructor left there.
            if (!context.Workout.IsStrengthWorkout())
            {
                container.ChartData = new InWorkoutChartDataProvider(Dependencies?.CurrentConsoleService?.ActiveConsole, Dependencies?.FenreVioApi, context.Workout, context.Context.Context, container.ConsoleConfiguration, context.Stats, context.UserWeightKgs, context.UserHeightMeters, context.UserAge, context.UserMale, context.IsMetric,
                    context.Runner,
                    Dependencies?.CaptionParser,
                    Dependencies?.HrTrainingService,
                    Dependencies?.WorkoutFeatureService);
            }

            // This runs last because it needs the container's Stats to exist before it can link
            // them to the change-level object.
            SetWorkoutChangeLevelMetrics(context, container);
            
            return container;
        }

        /// <summary>
        /// Returns null when no IMediaService is registered, and that null sends
        /// GetMusicInfoService down its non-legacy branch.
        /// </summary>
        private Wolf.Core.Media.IMediaService GetMediaService(WorkoutContainerContext context)
        {
            if (MvvmCross.Platform.Mvx.TryResolve<Wolf.Core.Media.IMediaService>(out var mediaService))
            {
                return mediaService;
            }

            return null;
        }
        
        /// <summary>
        /// The pop-music service is chosen only when a media service exists and its Music reports
        /// legacy pop music. A null Music fails the == true test, so it falls through to
        /// WorkoutMusicInfoService, which is built from the workout and the local blob cache.
        /// </summary>
        private Wolf.Core.Music.Stock.IWorkoutMusicInfoService GetMusicInfoService(WorkoutContainerContext context, Wolf.Core.Media.IMediaService media = null)
        {
            if (media != null && media.Music?.WorkoutHasLegacyPopMusic == true)
            {
                return new Wolf.Core.Music.Stock.WorkoutPopMusicInfoService(media.Music.LegacyMix, Dependencies?.FenreVioApi);
            }
            else
            {
                return new Wolf.Core.Music.Stock.WorkoutMusicInfoService(context.Workout, Dependencies.BlobCacheService.LocalMachine, true);
            }
        }

        /// <summary>
        /// Video estimates are used only when the workout is a video and a VideoSyncService is
        /// available. For example, a video workout with no sync service still gets the standard
        /// estimates.
        /// </summary>
        private Shire.Core.Services.RemainingWorkoutEstimates GetEstimates(WorkoutContainerContext context)
        {
            var isVideo = context.Workout.IsVideoWorkout() && Dependencies?.VideoSyncService != null;
            
            if (!isVideo)
            {
                return new Shire.Core.Services.RemainingWorkoutEstimates(Dependencies?.CurrentConsoleService?.ActiveConsole, context.UserWeightKgs, context.UserHeightMeters, context.UserAge, context.UserMale, context.Workout, context.Runner.WarmUp, context.Runner.CoolDown);
            }

            return new RemainingVideoWorkoutEstimates(Dependencies.VideoSyncService, Dependencies?.CurrentConsoleService?.ActiveConsole, context.UserWeightKgs, context.UserHeightMeters, context.UserAge, context.UserMale, context.Workout, context.Runner.WarmUp, context.Runner.CoolDown);
        }

        /// <summary>
        /// Does nothing when smart adjust created no change-level object or when the container has
        /// no running stats. Otherwise it hands the in-workout metrics manager to the change-level
        /// object that the runner also holds.
        /// </summary>
        private void SetWorkoutChangeLevelMetrics(WorkoutContainerContext context, WorkoutContainer workoutContainer)
        {
            if (context.WorkoutChangeLevel != null)
            {
                if (workoutContainer?.Stats?.RunningStats != null)
                {
                    context.WorkoutChangeLevel.InWorkoutMetricsManager = workoutContainer.Stats.RunningStats.InWorkoutMetrics;
                }
            }
        }

        /// <summary>
        /// Disposes the whole dependencies object passed to the constructor, not only this
        /// handler's own state.
        /// </summary>
        public void Dispose()
        {
            Dependencies?.Dispose();
        }

    }
}
