/*
 * Builds a singly linked chain of handlers. Each handler does its own step with the shared
 * services and may then pass the same context to its successor. The result of the chain is the
 * workout container.
 */
using Pelrenia.Core.Console;
using System.Threading.Tasks;

namespace Wolf.Core.Services.WorkoutContainer.Handlers
{
    public abstract class BaseWorkoutContainerHandler
    {
        protected IWorkoutContainerFactoryDependencies Dependencies { get; private set; }

        protected IFitnessConsole Console => Dependencies?.CurrentConsoleService?.ActiveConsole;

        protected BaseWorkoutContainerHandler Successor { get; private set; }

        protected BaseWorkoutContainerHandler(IWorkoutContainerFactoryDependencies dependencies)
        {
            Dependencies = dependencies;
        }

        public BaseWorkoutContainerHandler AddHandler(BaseWorkoutContainerHandler handler)
        {
            // Returns the added handler, so a.AddHandler(b).AddHandler(c) links a to b to c;
            // calling it twice on one handler replaces its successor.
            Successor = handler;
            return Successor;
        }

        public abstract Task<IWorkoutContainer> HandleRequest(WorkoutContainerContext context);
    }
}
