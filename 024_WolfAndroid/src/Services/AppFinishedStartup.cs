using System.Threading.Tasks;
using Shire.Core.Services;

namespace Wolf.Android.Services
{
    /// <summary>
    /// Lets callers wait until the app says its start-up is over; waits begun after that end at once.
    /// </summary>
    public class AppFinishedStartup : IAppFinishedStartup
    {
        private readonly TaskCompletionSource<bool> startUpComplete = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        public Task WaitForStartUpToComplete() => startUpComplete.Task;

        public void FinishedStartUp() => startUpComplete.TrySetResult(true);
    }
}
