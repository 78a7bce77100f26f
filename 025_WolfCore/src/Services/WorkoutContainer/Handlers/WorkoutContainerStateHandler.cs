/*
 * Validates the request before any building starts. It logs and returns null when the workout, the
 * active console or its console info is missing, traces basic workout details, and otherwise
 * forwards. As the last handler it returns null.
 */
using System;
using System.Threading.Tasks;
using fenreVio.Logger;
using Wolf.Core.Services.WorkoutContainer;

namespace Wolf.Core.Services.WorkoutContainer.Handlers
{
    public class WorkoutContainerStateHandler : BaseWorkoutContainerHandler
    {
        public WorkoutContainerStateHandler(IWorkoutContainerFactoryDependencies dependencies)
            : base(dependencies)
        {
        }

        public override async Task<IWorkoutContainer> HandleRequest(WorkoutContainerContext context)
        {
            // Workout is checked first because the trace lines below read context.Workout.Id.
            if (context.Workout == null)
            {
                Log.Error("Workout", "Trying to create workout container with null workout.");
                return null;
            }

            Log.Trace("Workout", "Creating workout container");
            Log.Trace("Workout", "Is Metric: " + context.IsMetric);
            Log.Trace("Workout", "User Weight Kgs: " + context.UserWeightKgs);
            Log.Trace("Workout", "Workout Id: " + context.Workout.Id);

            // Later handlers read ActiveConsole and its ConsoleInfo, so a missing console stops
            // the chain here.
            if (Dependencies?.CurrentConsoleService?.ActiveConsole == null)
            {
                Log.Error("Workout", "Trying to create workout container with null console.");
                return null;
            }

            if (Dependencies?.CurrentConsoleService?.ActiveConsole?.ConsoleInfo == null)
            {
                Log.Error("Workout", "Trying to create workout container with null console info.");
                return null;
            }

            if (Successor != null)
            {
                return await Successor.HandleRequest(context);
            }

            return null;
        }



    }
}
