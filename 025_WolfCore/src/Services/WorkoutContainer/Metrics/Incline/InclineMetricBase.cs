/*
 * Shared base for incline metrics: values show with one decimal place, and these metrics are
 * flagged as needing incline support.
 */
using Wolf.Core.Resources;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Incline
{
    public abstract class InclineMetricBase : MetricBase
    {
        protected override int DecimalDigits { get { return 1; } }
        public override bool RequiresIncline { get { return true; } }

        public InclineMetricBase(IWorkoutContainer workoutContainer) : base(workoutContainer) { }
    }
}
