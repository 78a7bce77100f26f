/*
 * Clears the user's cached dashboard stats when a workout container is built, skipping that when
 * no stat loader exists. It then hands the context to the next handler, or returns the container
 * already on the context when it is last.
 */
using System.Threading.Tasks;

namespace Wolf.Core.Services.WorkoutContainer.Handlers
{
    public class WorkoutContainerCacheHandler : BaseWorkoutContainerHandler
    {
        public WorkoutContainerCacheHandler(IWorkoutContainerFactoryDependencies dependencies) : base(dependencies) { }

        public override async Task<IWorkoutContainer> HandleRequest(WorkoutContainerContext context)
        {
            if (Dependencies?.DashboardActivityStatLoader != null)
            {
                await Dependencies.DashboardActivityStatLoader.ClearUserStatCache().ConfigureAwait(false);
            }

            if (Successor != null)
            {
                return await Successor.HandleRequest(context);
            }

            return context.Container;
        }
    }
}
