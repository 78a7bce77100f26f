using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace Shire.Core.Services
{
    /// <summary>
    /// Service that is used to provide events and services related to schedules, timers, and other services.
    /// </summary>
    public class SchedulerService : ISchedulerService, IDisposable
    {
        /// <summary>
        /// Gets the when day changed.
        /// </summary>
        /// <value>The when day changed.</value>
        public IObservable<DateTime> WhenDayChanged
        {
            get
            {
                return whenDayChanged;
            }
        }

        /// <summary>
        /// Gets the time the SchedulerService was started.
        /// </summary>
        /// <value>The start time.</value>
        public DateTime StartTime { get; protected set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SchedulerService"/> class.
        /// </summary>
        public SchedulerService() : this(null, null)
        {
        }

        private readonly Subject<DateTime> whenDayChanged = new Subject<DateTime>();
        private IDisposable timerSub;
        /// <summary>
        /// Both spans default when null, so the public constructor gets the daily 3 AM schedule and
        /// only CreateWithMockTimespans can pass custom ones.
        /// </summary>
        private SchedulerService(TimeSpan? dueTime = null, TimeSpan? period = null)
        {
            StartTime = DateTime.Now;
            // First tick lands at 03:00 the next morning, then every 24 hours. Started at 22:00,
            // for example, it fires 5 hours later.
            dueTime = dueTime ?? DateTime.Today.AddDays(1) - DateTime.Now + TimeSpan.FromHours(3);
            period = period ?? TimeSpan.FromHours(24);

            timerSub = Observable.Timer(dueTime.Value, period.Value)
                                 .Subscribe(x =>
            {
                whenDayChanged.OnNext(DateTime.Now);
            });
        }

        public static SchedulerService CreateWithMockTimespans(TimeSpan dueTime, TimeSpan period)
        {
            return new SchedulerService(dueTime, period);
        }

        public void Dispose()
        {
            // The subject is disposed before the timer subscription. Calling Dispose twice is
            // harmless because timerSub is nulled.
            whenDayChanged?.Dispose();
            timerSub?.Dispose();
            timerSub = null;
        }
    }
}
