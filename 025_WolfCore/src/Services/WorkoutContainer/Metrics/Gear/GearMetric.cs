/*
 * Shows the console's current gear as a whole number, refreshed on GearIndex changes, and marks
 * itself as needing gear support.
 */
using Wolf.Core.Resources;
using Shire.Core.FitPro.Console;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Gear {
    public class GearMetric : MetricBase {
        public override IconType Icon => IconType.Resistance;

        protected override MetricChange.MetricType MetricTarget => MetricChange.MetricType.GearIndex;

        protected override int DecimalDigits => 0;

        public override bool RequiresGear => true;

        public GearMetric(IWorkoutContainer workoutContainer) : base(workoutContainer) {
        }

        protected override void SetLabels() {
            Label = AppStrings.flipper_resistance;
            SubtitleLabel = AppStrings.flipper_resistance;
        }

        protected override void SetValues(double? value = null) {
            // An explicit value wins. Otherwise the latest gear reading is used, falling back to
            // 1.0 when the console, its info or its gear data is missing, so no console shows 1.
            var gear = value ?? (workoutContainer?.Console?.LatestBasicInfo?.Gear?.CurrentGear ?? 1.0);
            Metric = MetricString(gear);
        }
    }
}
