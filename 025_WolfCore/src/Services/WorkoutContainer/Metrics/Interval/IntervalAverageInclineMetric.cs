/*
 * Shows the arithmetic average grade for the interval display, using the base class's default
 * decimal digits.
 */
using Wolf.Core.Resources;
using Shire.Core.Util;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Interval {
    public class IntervalAverageInclineMetric : IntervalMetricBase {
        public override IconType Icon => IconType.IntervalAverageIncline;

        public IntervalAverageInclineMetric(IWorkoutContainer workoutContainer, double intervalSize, IntervalType type) : base(workoutContainer, intervalSize, type) {}

        protected override void SetLabels() {
            Label = AppStrings.flipper_avg_incline;
        }

        protected override void SetValues(double? value = null) {
            if (WarmupCooldownValueNotAvailable() || currentIntervalStats == null)
                return;

            // The null check is on currentIntervalStats, while the average itself comes from
            // CurrentStateStats with TimeSeconds passed in.
            var metricValue = CurrentStateStats.GetAverageGrade(TimeSeconds, MetricStats.AverageType.Arithmetic);
            Metric = MetricString(metricValue);
        }
    }
}
