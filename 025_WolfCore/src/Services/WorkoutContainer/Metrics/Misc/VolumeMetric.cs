/*
 * Shows the console's volume level, refreshed on Volume changes, and sets no labels.
 */
using Shire.Core.FitPro.Console;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Misc {
    public class VolumeMetric : MetricBase {
        public override IconType Icon => IconType.Volume;

        protected override MetricChange.MetricType MetricTarget => MetricChange.MetricType.Volume;

        public VolumeMetric(IWorkoutContainer workoutContainer) : base(workoutContainer) {
        }

        protected override void SetLabels() {}

        protected override void SetValues(double? value = null) {
            // An explicit value takes precedence. Otherwise the latest console volume is used, or
            // 0 when there is no reading.
            var volumeValue = value ?? workoutContainer?.Console?.LatestBasicInfo?.Volume ?? 0.0;
            Metric = MetricString(volumeValue);
        }
    }
}
