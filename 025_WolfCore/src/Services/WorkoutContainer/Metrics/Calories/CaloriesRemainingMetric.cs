/*
 * Goal-based metric that shows the calories still to burn. It takes them from the workout
 * container's latest remaining-estimate stats and shows them as a whole number.
 */
using Shire.Core.FitPro.Console;
using Wolf.Core.Resources;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Calories
{
    public class CaloriesRemainingMetric : CaloriesMetricBase
    {
        public override IconType Icon => IconType.CaloriesRemaining;
        protected override MetricChange.MetricType MetricTarget => MetricChange.MetricType.Cal;
        public override bool IsGoalBased => true;

        public CaloriesRemainingMetric(IWorkoutContainer workoutContainer) : base(workoutContainer)
        {
        }

        protected override void SetLabels()
        {
            this.Label = AppStrings.flipper_calories_remaining;
            this.SubtitleLabel = AppStrings.flipper_calories_remaining;
            this.UnitLabel = AppStrings.cal;
        }

        protected override void SetValues(double? value = null)
        {
            // Unlike the other calorie metrics, an unavailable warmup/cooldown value leaves the
            // previous text in place instead of showing "0".
            if (this.WarmupCooldownValueNotAvailable()) return;

            // A null at any level of this chain counts as 0 calories.
            var current = this.workoutContainer?.RemainingEstimates?.LatestRemainingStats?.Calories ?? 0;
            this.Metric = this.MetricString(current);
        }
    }
}
