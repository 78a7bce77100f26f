/*
 * Base for speed metrics that sets one decimal digit. It reports RequiresKph only when the metric
 * follows MphLast changes.
 */
using Shire.Core.FitPro.Console;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Speed
{
    public abstract class SpeedMetricBase : MetricBase
    {
        protected override int DecimalDigits => 1;
        public override bool RequiresKph => this.MetricTarget == MetricChange.MetricType.MphLast;

        public SpeedMetricBase(IWorkoutContainer workoutContainer) : base(workoutContainer)
        {
        }
    }
}
