/*
 * Shows the arithmetic average resistance for the interval display. Like the other interval
 * metrics, it skips the update during warm-up or cool-down and until interval stats exist.
 */
using Shire.Core.Util;
using Wolf.Core.Resources;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Interval {
    public class IntervalAverageResistanceMetric : IntervalMetricBase {
        /// <summary>
        /// This metric uses the IntervalAverageSpeed icon.
        /// </summary>
        public override IconType Icon => IconType.IntervalAverageSpeed;

        public IntervalAverageResistanceMetric(IWorkoutContainer workoutContainer, double intervalSize, IntervalType type) : base(workoutContainer, intervalSize, type) {}

        protected override void SetLabels() {
            Label = AppStrings.flipper_avg_resistance;
        }

        protected override void SetValues(double? value = null) {
            if (WarmupCooldownValueNotAvailable() || currentIntervalStats == null)
                return;

            // Makes the same CurrentStateStats call with TimeSeconds as AverageResistanceMetric.
            var metricValue = CurrentStateStats.GetAverageResistance(TimeSeconds, MetricStats.AverageType.Arithmetic);
            Metric = MetricString(metricValue);
        }
    }
}
