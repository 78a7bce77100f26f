/*
 * Shows the arithmetic average heart rate over the current interval as a whole number, using the
 * interval stats kept by IntervalMetricBase.
 */
using Shire.Core.Util;
using Wolf.Core.Resources;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Interval {
    public class IntervalAverageHeartRateMetric : IntervalMetricBase {
        protected override int DecimalDigits => 0;

        public override IconType Icon => IconType.IntervalAverageHeartRate;

        public IntervalAverageHeartRateMetric(IWorkoutContainer workoutContainer, double intervalSize, IntervalType type) : base(workoutContainer, intervalSize, type) {}

        protected override void SetLabels() {
            Label = AppStrings.flipper_avg_hr;
        }

        protected override void SetValues(double? value = null) {
            // The previous Metric text stays when warm-up or cool-down makes the value
            // unavailable, or when no interval stats exist yet.
            if (WarmupCooldownValueNotAvailable() || currentIntervalStats == null)
                return;

            // Averages the interval's own stats from time 0, unlike the incline and resistance
            // interval metrics, which pass TimeSeconds to CurrentStateStats.
            var metricValue = currentIntervalStats.GetAveragePulse(0, MetricStats.AverageType.Arithmetic);
            Metric = MetricString(metricValue);
        }
    }
}
