/*
 * Starts workout analytics as one step of the handler chain. Outside retail demo, and only when an
 * analytics service exists, it gives the container a fresh analytics id and reports the workout
 * start. It then passes the context on, or returns the context's container when it is the last
 * handler.
 */
using System;
using System.Threading.Tasks;
using Pelrenia.Core;

namespace Wolf.Core.Services.WorkoutContainer.Handlers
{
    public class WorkoutContainerAnalyticsHandler : BaseWorkoutContainerHandler
    {
        public WorkoutContainerAnalyticsHandler(IWorkoutContainerFactoryDependencies dependencies) : base(dependencies) { }

        public override async Task<IWorkoutContainer> HandleRequest(WorkoutContainerContext context)
        {
            if (!context.InRetailDemo)
            {
                if (Dependencies?.Analytics != null)
                {
                    // Set before StartedWorkout runs, because that call receives the context and
                    // can reach this id through context.Container.
                    context.Container.WorkoutAnalyticsId = Guid.NewGuid();

                    var console = Dependencies.CurrentConsoleService.Console;

                    await Dependencies.Analytics.StartedWorkout(context, console).ConfigureAwait(false);
                }
            }

            if (Successor != null)
            {
                return await Successor.HandleRequest(context);
            }

            return context.Container;
        }
    }
}
