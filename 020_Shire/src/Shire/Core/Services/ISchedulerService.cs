/*
 * Publishes a DateTime whenever the day changes and exposes a start time; disposable.
 */
using System;

namespace Shire.Core.Services
{
    public interface ISchedulerService : IDisposable
    {
        IObservable<DateTime> WhenDayChanged { get; }
        DateTime StartTime { get; }
    }
}
