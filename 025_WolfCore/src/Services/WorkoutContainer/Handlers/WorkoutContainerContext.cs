/*
 * Holds everything the handler chain needs to build one workout container: the user's body values
 * and units, the workout and its program or challenge ids, the runner context, the analytics
 * source, the stats and the shared services. Both constructors are private, so instances come only
 * from the static factories. Create makes a context for a new workout, either from caller-supplied
 * user values or by reading them from settings and preferences. Recover resumes a workout from
 * saved recovery state. Handlers share one instance and change the objects it points to, such as
 * the container's analytics id and the workout's controls.
 */
using System;
using System.Threading.Tasks;
using Shire.Core.Services;
using Shire.Core.Services.Playback;
using Shire.Core.Services.Playback.ChangeLevel;
using fenreVio.Api.DataObjects;
using Pelrenia.Core.Console;
using Pelrenia.Core.Facades;
using Pelrenia.Core.Util;
using Wolf.Core.Hollywood.Services.VideoSync;
using Shire.Core.Util.EffortScore;
using Shire.Core.Competitions;
using Shire.Core.Extensions;
using Shire.Core.Source.Services;
using fenreVio.Api;
using Wolf.Core.Analytics;

namespace Wolf.Core.Services.WorkoutContainer.Handlers
{
    public class WorkoutContainerContext
    {
        public bool IsMetric { get; private set; }
        public double UserWeightKgs { get; private set; }
        public double UserHeightMeters { get; private set; }
        public double UserAge { get; private set; }
        public bool UserMale { get; private set; }
        public Workout Workout { get; private set; }
        public string ProgramId { get; private set; }
        public string ChallengeId { get; private set; }
        /// <summary>
        /// Its own Context member holds the workout context, such as Streaming, which decides how
        /// controls are built and which leaderboard flag the default stats use.
        /// </summary>
        public WorkoutRunnerContext Context { get; private set; }
        public AnalyticsSource AnalyticsSource { get; private set; }
        /// <summary>
        /// Settable. The new-workout constructor fills a default when none is given, while the
        /// recovery path copies it from the recovery info, where it may be null.
        /// </summary>
        public ConsoleStateStats Stats { get; set; }
        /// <summary>
        /// Comes from latestActivityLogId for a new workout, which the async Create passes as null,
        /// or from the recovery info when recovering.
        /// </summary>
        public string WolfGeneratedId { get; private set; }
        /// <summary>
        /// Set only by the recovery constructor, so it stays null for every context made by Create.
        /// </summary>
        public WorkoutRecoveryInfo RecoveryInfo { get; private set; }
        public IWorkoutContainerFactoryDependencies Dependencies { get; private set; }
        public IWorkoutRunner Runner { get; set; }
        public IWorkoutContainer Container { get; set; }
        public IWorkoutChangeLevel WorkoutChangeLevel { get; set; }
        public bool InRetailDemo { get; set; }
        public bool ShouldAutomaticallyShowLeaderboard { get; set; }

        /// <summary>
        /// New-workout constructor: it copies the values as given and builds default stats only
        /// when the caller supplied none; RecoveryInfo is left null.
        /// </summary>
        private WorkoutContainerContext(IWorkoutContainerFactoryDependencies dependencies,
                                        bool isMetric,
                                        double userWeightKgs,
                                        double userHeightMeters,
                                        double userAge,
                                        bool userMale,
                                        Workout workout,
                                        string programId,
                                        string challengeId,
                                        WorkoutRunnerContext runningContext,
                                        AnalyticsSource analyticsSource,
                                        ConsoleStateStats stats = null,
                                        string latestActivityLogId = null,
                                        bool inRetailDemo = false,
                                        bool shouldAutomaticallyShowLeaderboard = true)
        {
            Dependencies = dependencies;

            IsMetric = isMetric;
            UserWeightKgs = userWeightKgs;
            UserHeightMeters = userHeightMeters;

            UserAge = userAge;
            UserMale = userMale;

            Workout = workout;
            ProgramId = programId;
            ChallengeId = challengeId;

            Context = runningContext;

            AnalyticsSource = analyticsSource;

            // The ?? operator short-circuits, so GetDefaultStats runs only when stats is null. A
            // null runningContext makes the defaults treat the workout as Streaming.
            Stats = stats ?? GetDefaultStats(dependencies, workout, runningContext?.Context ?? Workout.WorkoutContext.Streaming);

            WolfGeneratedId = latestActivityLogId;

            InRetailDemo = inRetailDemo;

            ShouldAutomaticallyShowLeaderboard = shouldAutomaticallyShowLeaderboard;
        }

        /// <summary>
        /// Recovery constructor: Context, Stats and WolfGeneratedId all come from recoveryInfo and
        /// are null when it is null, and no default stats are built. ProgramId, ChallengeId and
        /// ShouldAutomaticallyShowLeaderboard are never set here, so they keep null, null and
        /// false.
        /// </summary>
        private WorkoutContainerContext(IWorkoutContainerFactoryDependencies dependencies,
                                        bool isMetric,
                                        double userWeightKgs,
                                        double userHeightMeters,
                                        double userAge,
                                        bool userMale,
                                        Workout workout,
                                        WorkoutRecoveryInfo recoveryInfo,
                                        IConsoleBasicInfo consoleBasicInfo,
                                        AnalyticsSource analyticsSource,
                                        bool inRetailDemo = false)
        {
            Dependencies = dependencies;

            IsMetric = isMetric;
            UserWeightKgs = userWeightKgs;
            UserHeightMeters = userHeightMeters;

            UserAge = userAge;
            UserMale = userMale;

            Workout = workout;

            Context = recoveryInfo?.RunContext;

            AnalyticsSource = analyticsSource;

            Stats = recoveryInfo?.Stats;

            WolfGeneratedId = recoveryInfo?.WolfGeneratedId;

            RecoveryInfo = recoveryInfo;

            InRetailDemo = inRetailDemo;
        }

        /// <summary>
        /// The caller supplies every user value here; all arguments are forwarded unchanged,
        /// including the optional defaults.
        /// </summary>
        public static WorkoutContainerContext Create(IWorkoutContainerFactoryDependencies dependencies,
                                                     bool isMetric,
                                                     double userWeightKgs,
                                                     double userHeightMeters,
                                                     double userAge,
                                                     bool userMale,
                                                     Workout workout,
                                                     string programId,
                                                     string challengeId,
                                                     WorkoutRunnerContext runningContext,
                                                     AnalyticsSource analyticsSource,
                                                     ConsoleStateStats stats = null,
                                                     string latestActivityLogId = null,
                                                     bool inRetailDemo = false,
                                                     bool shouldAutomaticallyShowLeaderboard = true)
        {
            return new WorkoutContainerContext(dependencies,
                                               isMetric,
                                               userWeightKgs,
                                               userHeightMeters,
                                               userAge,
                                               userMale,
                                               workout,
                                               programId,
                                               challengeId,
                                               runningContext,
                                               analyticsSource,
                                               stats,
                                               latestActivityLogId,
                                               inRetailDemo,
                                               shouldAutomaticallyShowLeaderboard);
        }

        /// <summary>
        /// Reads the metric flag and weight from Settings, and height, age and sex from
        /// Preferences, awaiting each one in turn in argument order. Stats and the activity log id
        /// are passed as null, so default stats are built and WolfGeneratedId stays null.
        /// Dependencies, Settings and Preferences must be present, because awaiting the null task
        /// that ?. yields throws a NullReferenceException.
        /// </summary>
        public static async Task<WorkoutContainerContext> Create(IWorkoutContainerFactoryDependencies dependencies,
                                                                Workout workout,
                                                                string programId,
                                                                string challengeId,
                                                                WorkoutRunnerContext runningContext,
                                                                AnalyticsSource analyticsSource,
                                                                bool inRetailDemo = false,
                                                                bool shouldAutomaticallyShowLeaderboard = true)
        {
            return new WorkoutContainerContext(dependencies,
                                               await dependencies?.Settings?.GetIsMetric(false),
                                               await dependencies?.Settings?.GetWeightKgs(),
                                               await dependencies?.Preferences?.UserHeightMeters(),
                                               await dependencies?.Preferences?.UserAge(),
                                               await dependencies?.Preferences?.UserMale() == true,
                                               workout,
                                               programId,
                                               challengeId,
                                               runningContext,
                                               analyticsSource,
                                               null,
                                               null,
                                               inRetailDemo,
                                               shouldAutomaticallyShowLeaderboard);
        }

        /// <summary>
        /// Reads the metric flag first because GetRecoveryInfo needs it, along with the active
        /// console, the API, the flag manager and the result setter. Unlike the async Create, the
        /// weight comes from Preferences. Retail demo is always off for a recovered workout.
        /// </summary>
        public static async Task<WorkoutContainerContext> Recover(IWorkoutContainerFactoryDependencies dependencies, Workout workout, AnalyticsSource analyticsSource)
        {
            bool isMetric = await dependencies?.Preferences?.GetIsMetric(null, false);

            WorkoutRecoveryInfo recoveryInfo = await dependencies?.RecoveryStateManager?.GetRecoveryInfo(dependencies.CurrentConsoleService?.ActiveConsole,
                                                                                                          dependencies.FenreVioApi,
                                                                                                          dependencies.FeatureFlagManager,
                                                                                                          dependencies.MultiReadResultSetter,
                                                                                                          isMetric);

            return new WorkoutContainerContext(dependencies,
                                               isMetric,
                                               await dependencies?.Preferences?.UserWeightKgs(),
                                               await dependencies?.Preferences?.UserHeightMeters(),
                                               await dependencies?.Preferences?.UserAge(),
                                               await dependencies?.Preferences?.UserMale() == true,
                                               workout,
                                               recoveryInfo,
                                               dependencies?.CurrentConsoleService?.ActiveConsole?.LatestBasicInfo,
                                               analyticsSource,
                                               false);
        }

        /// <summary>
        /// Builds stats for the active console from a facade over the result setter, the console's
        /// facade repository and the console manager, plus an effort score calculator. A missing
        /// service becomes a null argument instead of stopping the build.
        /// </summary>
        private ConsoleStateStats GetDefaultStats(IWorkoutContainerFactoryDependencies dependencies, Workout workout, Workout.WorkoutContext runningContext)
        {
            IFitnessConsole console = dependencies?.CurrentConsoleService?.ActiveConsole;

            var stateStats = new ConsoleStateStatsFacade(dependencies?.MultiReadResultSetter, console?.FacadeRepository, dependencies?.CurrentConsoleService?.FitnessConsoleManager);

            return new ConsoleStateStats(console, stateStats, new EffortScoreCalculator(dependencies?.FenreVioApi?.CurrentlyAuthenticatedUser,
                                                                                        console,
                                                                                        dependencies?.FeatureFlagManager?.IsLeaderboardDataUploadEnabledForWorkout(runningContext) == true,
                                                                                        workout?.IsManual() ?? true));
        }
    }
}
