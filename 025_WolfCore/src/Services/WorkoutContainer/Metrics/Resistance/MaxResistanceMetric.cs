/*
 * Shows the highest resistance seen in the current state, recomputed from the resistance change
 * list whenever resistance changes.
 */
using System.Linq;
using Shire.Core.FitPro.Console;
using Wolf.Core.Resources;
using fenreVio.Collections;
using MoreLinq;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Resistance {
    public class MaxResistanceMetric : ResistanceMetricBase {
        public override IconType Icon => IconType.MaxResistance;

        protected override MetricChange.MetricType MetricTarget => MetricChange.MetricType.Resistance;

        public MaxResistanceMetric(IWorkoutContainer workoutContainer) : base(workoutContainer) {}

        protected override void SetLabels() {
            Label = AppStrings.flipper_max_resistance;
            SubtitleLabel = AppStrings.max;
        }

        protected override void SetValues(double? value = null) {
            // Skips the update when stats are missing or the list is empty, where First would have
            // nothing to take.
            if (CheckIfCurrentStateStatsIsNull() || CurrentStateStats.ResistanceChanges.CountSafe() < 1)
                return;

            // Item2 of each pair is the resistance, and tied maxima share one value: 3, 8, 8 gives
            // 8.
            double metricValue = CurrentStateStats.ResistanceChanges.MaxBy(x => x.Item2).First().Item2;
            Metric = MetricString(metricValue);
        }
    }
}
