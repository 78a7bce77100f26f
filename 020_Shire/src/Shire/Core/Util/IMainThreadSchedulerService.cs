/*
 * Supplies the Rx scheduler that callers use for main-thread work.
 */
using System.Reactive.Concurrency;

namespace Shire.Core.Util
{
    public interface IMainThreadSchedulerService
    {
        IScheduler Scheduler { get; }
    }
}
