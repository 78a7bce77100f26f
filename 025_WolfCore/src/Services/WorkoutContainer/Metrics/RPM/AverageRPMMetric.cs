/*
 * Shows average cadence in RPM over the current state. It recomputes on each TotalTime change
 * rather than on RPM changes, so the figure moves as time advances.
 */
using Shire.Core.FitPro.Console;
using Shire.Core.Util;
using Wolf.Core.Resources;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.RPM {
    public class AverageRPMMetric : RPMMetricBase {
        public override IconType Icon => IconType.AverageRPM;

        protected override MetricChange.MetricType MetricTarget => MetricChange.MetricType.TotalTime;

        public AverageRPMMetric(IWorkoutContainer workoutContainer) : base(workoutContainer) {}

        protected override void SetLabels() {
            Label = AppStrings.flipper_avg_cadence;
            SubtitleLabel = AppStrings.average;
            UnitLabel = AppStrings.rpm;
        }

        protected override void SetValues(double? value = null) {
            // Returns without touching Metric when no current-state stats exist, so the last shown
            // text stays.
            if (CheckIfCurrentStateStatsIsNull())
                return;

            var metricValue = CurrentStateStats.GetAverageRpm(TimeSeconds, MetricStats.AverageType.Arithmetic);
            Metric = MetricString(metricValue);
        }
    }
}
