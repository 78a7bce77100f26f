/*
 * Creates the workout runner and stores it on context.Runner, forwarding to the next handler only
 * when a runner was made and a successor exists. The runner is built by the runner factory from
 * the active console, the user data and the workout. It also gets warm-up and cool-down segments
 * resolved for the console's machine type, plus the pre-buffered video player's loading-change
 * stream. Any missing prerequisite or exception yields null, which stops the chain here.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using Shire.Core;
using Shire.Core.Api.FenreVio.DataObjects;
using Shire.Core.Services.Playback;
using Shire.Core.Source.Services.Playback;
using Wolf.Core.Workouts;

namespace Wolf.Core.Services.WorkoutContainer.Handlers
{
    public class WorkoutContainerRunnerHandler : BaseWorkoutContainerHandler
    {
        public WorkoutContainerRunnerHandler(IWorkoutContainerFactoryDependencies dependencies)
            : base(dependencies)
        {
        }

        public override async Task<IWorkoutContainer> HandleRequest(WorkoutContainerContext context)
        {
            context.Runner = CreateRunner(context);

            if (Successor != null && context.Runner != null)
            {
                return await Successor.HandleRequest(context);
            }

            return null;
        }

        private IWorkoutRunner CreateRunner(WorkoutContainerContext context)
        {
            IWorkoutRunner runner = null;

            // May be null when there is no media, video or pre-buffered player, and that null is
            // handed to the runner factory.
            var isLoadingChanged = WhenIsLoadingChanged();

            var type = Dependencies?.CurrentConsoleService?.ActiveConsole?.ConsoleInfo?.MachineType;
            // Returns null when Console offers no machine type or when there are no local
            // settings.
            if (Console?.ConsoleInfo?.MachineType == null)
            {
                return null;
            }

            if (Dependencies?.LocalSettings == null)
            {
                return null;
            }

            try
            {
                // Warm-up length comes from the workout settings, and its starting incline comes
                // from GetInitialIncline, which is non-null only for manual workouts.
                var warmup = WorkoutResolver.Warmup(type.Value, context.IsMetric,
                    Dependencies.WorkoutSettings.WarmUpSeconds, GetInitialIncline(context.Workout));
                var cooldown = WorkoutResolver.Cooldown(type.Value, context.IsMetric, 600);

                // The runner stays null unless both the runner factory and the competition service
                // exist. The competition service receives the console stats before the runner is
                // created.
                if (Dependencies?.WorkoutRunnerFactory != null)
                {
                    if (Dependencies?.CompetitionService != null)
                    {
                        Dependencies.CompetitionService.SetConsoleStateStats(context.Stats);
                        runner = Dependencies.WorkoutRunnerFactory.CreateWorkoutRunner(
                            Dependencies?.CurrentConsoleService?.ActiveConsole,
                            context.IsMetric,
                            context.UserWeightKgs,
                            context.UserAge,
                            context.UserMale,
                            context.Workout,
                            context.Context,
                            Dependencies.CompetitionService,
                            Dependencies.HrTrainingService,
                            Dependencies.WorkoutFeatureService,
                            Dependencies.CurrentConsoleService.IsCurrentConsoleClub,
                            Dependencies.FenreVioApi.HasLoggedInUser,
                            warmup,
                            cooldown,
                            isLoadingChanged,
                            context.RecoveryInfo?.WolfGeneratedId);
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception from resolving segments or from the factory is logged and turns
                // into a null runner.
                Log.Error("Workout", $"Exception occurred creating workout parts: {e}");
                return null;
            }

            return runner;
        }

        /// <summary>
        /// Returns the incline control value at position exactly 0 for a workout whose title equals
        /// ManualWorkoutTitle. Any other workout, a null title (which makes isManual null, so the
        /// is-true test fails) or no such control gives null.
        /// </summary>
        private double? GetInitialIncline(Workout workout)
        {
            double? initialIncline = default;
            var isManual = workout.Title?.Equals(Workout.ManualWorkoutTitle);
            if (isManual is true)
            {
                initialIncline = workout.Controls.FirstOrDefault(x => x.Type == Workout.Control.ControlType.Incline && x.At.Equals(0d))?.Value;
            }

            return initialIncline;
        }

        private IObservable<bool> WhenIsLoadingChanged()
        {
            return Dependencies?.Media?.Video?.PreBufferedVideoPlayer?.WhenIsLoadingChanged;
        }
    }
}
