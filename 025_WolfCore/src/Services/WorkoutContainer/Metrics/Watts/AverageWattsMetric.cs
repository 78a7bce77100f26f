/*
 * Shows average power in whole watts over the current state, recomputed on each TotalTime change
 * so it follows elapsed time.
 */
using Shire.Core.FitPro.Console;
using Shire.Core.Util;
using Wolf.Core.Resources;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Watts {
    public class AverageWattsMetric : WattsMetricBase {
        public override IconType Icon => IconType.AverageWatts;

        protected override MetricChange.MetricType MetricTarget => MetricChange.MetricType.TotalTime;

        public AverageWattsMetric(IWorkoutContainer workoutContainer) : base(workoutContainer) {}

        protected override void SetLabels() {
            Label = AppStrings.flipper_avg_watts;
            SubtitleLabel = AppStrings.average;
        }

        protected override void SetValues(double? value = null) {
            if (CheckIfCurrentStateStatsIsNull())
                return;

            // Takes the arithmetic mean from CurrentStateStats with TimeSeconds passed in. Without
            // stats, the earlier return keeps the previous text.
            var metricValue = CurrentStateStats.GetAverageWatts(TimeSeconds, MetricStats.AverageType.Arithmetic);
            Metric = MetricString(metricValue);
        }
    }
}
