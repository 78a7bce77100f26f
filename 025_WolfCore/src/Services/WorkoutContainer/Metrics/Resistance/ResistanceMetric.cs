/*
 * Shows the console's current resistance level as a whole number on each resistance change.
 */
using Wolf.Core.Resources;
using Shire.Core.FitPro.Console;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Resistance {
    public class ResistanceMetric : ResistanceMetricBase {
        public override IconType Icon => IconType.Resistance;

        protected override MetricChange.MetricType MetricTarget => MetricChange.MetricType.Resistance;

        public ResistanceMetric(IWorkoutContainer workoutContainer) : base(workoutContainer) {}

        protected override void SetLabels() {
            Label = AppStrings.flipper_resistance;
            SubtitleLabel = AppStrings.flipper_resistance;
        }

        protected override void SetValues(double? value = null) {
            // An explicit value wins, then the latest console reading. With neither, 1.0 is shown,
            // the same fallback the gear metric uses.
            var resistance = value ?? workoutContainer?.Console?.LatestBasicInfo?.Resistance ?? 1.0;
            Metric = MetricString(resistance);
        }
    }
}
