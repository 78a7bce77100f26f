/*
 * Shared base for heart-rate metrics: values show with no decimal places, and these metrics are
 * flagged as needing a heart monitor.
 */
using Wolf.Core.Resources;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.HeartRate
{
    public abstract class HeartRateMetricBase : MetricBase
    {
        protected override int DecimalDigits { get { return 0; } }
        public override bool RequiresHeartMonitor { get { return true; } }

        public HeartRateMetricBase(IWorkoutContainer workoutContainer) : base(workoutContainer) { }
    }
}
