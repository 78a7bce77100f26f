/*
 * Shows the current cadence as the RPM value of the last entry in the current state's RPM change
 * list.
 */
using System.Linq;
using Wolf.Core.Resources;
using Shire.Core.FitPro.Console;
using fenreVio.Collections;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.RPM {
    public class RPMMetric : RPMMetricBase {
        public override IconType Icon => IconType.RPM;

        protected override MetricChange.MetricType MetricTarget => MetricChange.MetricType.CurrentRpm;

        public RPMMetric(IWorkoutContainer workoutContainer) : base(workoutContainer) {}

        protected override void SetLabels() {
            Label = AppStrings.flipper_cadence;
            SubtitleLabel = AppStrings.flipper_cadence;
            UnitLabel = AppStrings.rpm;
        }

        protected override void SetValues(double? value = null) {
            // With no stats or no RPM entries, the previous display stays rather than dropping to
            // 0.
            if (CheckIfCurrentStateStatsIsNull() || CurrentStateStats.RpmChanges.CountSafe() < 1)
                return;

            // The last pair's Item2 is shown, so a list ending in a pair whose Item2 is 72 shows
            // 72.
            double metricValue = CurrentStateStats.RpmChanges.LastOrDefault()?.Item2 ?? 0.0;
            Metric = MetricString(metricValue);
        }
    }
}
