/*
 * Shows the highest power recorded in the current state, rescanning the watt change list on each
 * CurrentWattsImportant change.
 */
using System.Linq;
using Shire.Core.FitPro.Console;
using Wolf.Core.Resources;
using fenreVio.Collections;
using MoreLinq;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Watts {
    public class MaxWattsMetric : WattsMetricBase {
        public override IconType Icon => IconType.MaxWatts;

        protected override MetricChange.MetricType MetricTarget => MetricChange.MetricType.CurrentWattsImportant;

        public MaxWattsMetric(IWorkoutContainer workoutContainer) : base(workoutContainer) {}

        protected override void SetLabels() {
            Label = AppStrings.flipper_max_watts;
            SubtitleLabel = AppStrings.max;
        }

        protected override void SetValues(double? value = null) {
            // Missing stats or an empty list skip the update, because First would have no item.
            if (CheckIfCurrentStateStatsIsNull() || CurrentStateStats.WattChanges.CountSafe() < 1)
                return;

            // Item2 is the watt value, and tied maxima share it, so First is enough: 150, 240, 240
            // gives 240.
            var metricValue = CurrentStateStats.WattChanges.MaxBy(x => x.Item2).First().Item2;
            Metric = MetricString(metricValue);
        }
    }
}
