/*
 * Shows the current power as the watt value of the latest entry in the current state's watt change
 * list.
 */
using System;
using System.Linq;
using Shire.Core.FitPro.Console;
using Wolf.Core.Resources;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Watts {
    public class WattsMetric : WattsMetricBase {
        public override IconType Icon => IconType.Watts;

        protected override MetricChange.MetricType MetricTarget => MetricChange.MetricType.CurrentWattsImportant;

        public WattsMetric(IWorkoutContainer workoutContainer) : base(workoutContainer) {}

        protected override void SetLabels() {
            Label = AppStrings.flipper_watts;
            SubtitleLabel = AppStrings.flipper_watts;
        }

        /// <summary>
        /// The medium label is just the plain label.
        /// </summary>
        protected override void UpdateMediumLabel() => MediumLabel = Label;

        protected override void SetValues(double? value = null) {
            // A null WattChanges makes this comparison false, so the method continues and the
            // fallback below shows 0. An empty list returns early and keeps the previous text.
            if (CheckIfCurrentStateStatsIsNull() || CurrentStateStats?.WattChanges?.Count < 1)
                return;

            // Shows Item2 of the last pair, or 0 when there is no pair.
            var metricValue = CurrentStateStats?.WattChanges?.LastOrDefault()?.Item2 ?? 0.0;
            Metric = MetricString(metricValue);
        }
    }
}
