/*
 * Shows the highest cadence recorded in the current state, scanning the list of RPM change pairs
 * whenever the current RPM changes.
 */
using System.Linq;
using Shire.Core.FitPro.Console;
using Wolf.Core.Resources;
using fenreVio.Collections;
using MoreLinq;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.RPM {
    public class MaxRPMMetric : RPMMetricBase {
        public override IconType Icon => IconType.MaxRPM;

        protected override MetricChange.MetricType MetricTarget => MetricChange.MetricType.CurrentRpm;

        public MaxRPMMetric(IWorkoutContainer workoutContainer) : base(workoutContainer) {}

        protected override void SetLabels() {
            Label = AppStrings.flipper_max_cadence;
            SubtitleLabel = AppStrings.max;
            UnitLabel = AppStrings.rpm;
        }

        protected override void SetValues(double? value = null) {
            // A missing stats object or an empty list leaves the display as it was, because First
            // would have no item to take.
            if (CheckIfCurrentStateStatsIsNull() || CurrentStateStats.RpmChanges.CountSafe() < 1)
                return;

            // Item2 of each pair is the RPM. MaxBy can return several tied pairs, all with the
            // same value, so First suffices: values 60, 85, 85 give 85.
            double metricValue = CurrentStateStats.RpmChanges.MaxBy(x => x.Item2).First().Item2;
            Metric = MetricString(metricValue);
        }
    }
}
