/*
 * Exposes a timing report for starting periodic data.
 */
namespace Wolf.Core.Util.Monitoring {
    public interface IStartPeriodicDataTimingMonitor {
        StartPeriodicDataTimingReport PeriodicDataTimingReport { get; }

    }
}
