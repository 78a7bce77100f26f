/*
 * Shows the live pulse as a heart-rate metric, preferring a value handed to SetValues and
 * otherwise reading the console's latest basic info.
 */
using static Shire.Core.FitPro.Console.MetricChange;
using Wolf.Core.Resources;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.HeartRate
{
    public class HeartRateMetric : HeartRateMetricBase
    {
        public override IconType Icon { get { return IconType.HeartRate; } }
        protected override MetricType MetricTarget { get { return MetricType.hr; } }

        public HeartRateMetric(IWorkoutContainer workoutContainer) : base(workoutContainer) { }

        protected override void SetLabels()
        {
            Label = AppStrings.flipper_heart_rate;
            SubtitleLabel = AppStrings.current;
            UnitLabel = AppStrings.bpm;
        }

        protected override void SetValues(double? value = null)
        {
            // Each null link in the chain falls through to 0, so a missing console or pulse
            // reading shows 0 rather than keeping the old value.
            var currentPulse = value ?? workoutContainer?.Console?.LatestBasicInfo?.CurrentPulse?.UserPulse ?? 0;

            Metric = MetricString(currentPulse);

            // Metric is formatted again from the stored MetricValue, so the text shown matches the
            // number kept on the metric.
            MetricValue = value ?? workoutContainer?.Console?.LatestBasicInfo?.CurrentPulse?.UserPulse ?? 0;

            Metric = MetricString(MetricValue);
        }
    }
}
