using System.Reactive.Concurrency;
using Shire.Core.Util;

namespace Wolf.Android.Util
{
    /// <summary>
    /// The UI thread's scheduler: work is posted to the application's main looper.
    /// </summary>
    public class MainThreadSchedulerService : IMainThreadSchedulerService
    {
        public IScheduler Scheduler { get; } = new SynchronizationContextScheduler(global::Android.App.Application.SynchronizationContext);
    }
}
