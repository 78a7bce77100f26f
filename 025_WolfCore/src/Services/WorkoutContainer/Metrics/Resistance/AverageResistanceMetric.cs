/*
 * Shows average resistance over the current state to one decimal place, refreshing on each
 * TotalTime change so the average follows elapsed time.
 */
using Shire.Core.FitPro.Console;
using Shire.Core.Util;
using Wolf.Core.Resources;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Resistance {
    public class AverageResistanceMetric : ResistanceMetricBase {
        public override IconType Icon => IconType.AverageResistance;

        /// <summary>
        /// Overrides the whole-number default of the resistance base to show one decimal.
        /// </summary>
        protected override int DecimalDigits => 1;

        protected override MetricChange.MetricType MetricTarget => MetricChange.MetricType.TotalTime;

        public AverageResistanceMetric(IWorkoutContainer workoutContainer) : base(workoutContainer) {}

        protected override void SetLabels() {
            Label = AppStrings.flipper_avg_resistance;
            SubtitleLabel = AppStrings.average;
        }

        protected override void SetValues(double? value = null) {
            // Missing stats leave the previous text in place.
            if (CheckIfCurrentStateStatsIsNull())
                return;

            var metricValue = CurrentStateStats.GetAverageResistance(TimeSeconds, MetricStats.AverageType.Arithmetic);
            Metric = MetricString(metricValue);
        }
    }
}
