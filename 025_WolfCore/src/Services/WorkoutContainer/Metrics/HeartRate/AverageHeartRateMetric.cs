/*
 * Shows the session's average pulse as a heart-rate metric: the labels are fixed text, and the
 * value comes from the current state's statistics rather than from any value passed in.
 */
using static Shire.Core.FitPro.Console.MetricChange;
using Wolf.Core.Resources;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.HeartRate
{
    public class AverageHeartRateMetric : HeartRateMetricBase
    {
        public override IconType Icon { get { return IconType.AverageHeartRate; } }
        protected override MetricType MetricTarget { get { return MetricType.hr; } }

        public AverageHeartRateMetric(IWorkoutContainer workoutContainer) : base(workoutContainer) { }

        protected override void SetLabels()
        {
            Label = AppStrings.flipper_avg_hr;
            SubtitleLabel = AppStrings.average;
            UnitLabel = AppStrings.bpm;
        }

        protected override void SetValues(double? value = null)
        {
            // When there are no current-state stats, Metric keeps its previous text.
            if (CheckIfCurrentStateStatsIsNull()) { return; }

            var avgHR = CurrentStateStats.GetAveragePulse();

            Metric = MetricString(avgHR);
        }
    }
}
