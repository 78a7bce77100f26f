/*
 * Shows the time left in a goal-based workout, and is hidden when the workout is distance based.
 * In warm-up or cool-down it shows the console's own seconds reading; otherwise it shows the
 * remaining-seconds estimate. At ten hours or more, the unit label switches to hours.
 */
using Wolf.Core.Resources;
using Shire.Core.FitPro.Console;
using static fenreVio.Api.DataObjects.Workout;
using Shire.Core.Extensions;
using static fenreVio.Formatters.ValueFormatters;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Time {
    public class TimeRemainingMetric : MetricBase {
        /// <summary>
        /// 36000 seconds is ten hours.
        /// </summary>
        private const int justHoursCutoff = 36000;
        
        public override IconType Icon => IconType.TimeRemaining;

        protected override MetricChange.MetricType MetricTarget => MetricChange.MetricType.TotalTime;

        public override bool IsGoalBased => true;
        public override bool HideWhenDistanceBased => true;

        public TimeRemainingMetric(IWorkoutContainer workoutContainer) : base(workoutContainer) {}

        protected override void SetLabels() {
            Label = AppStrings.flipper_remaining_time;
            LabelWithUnits = AppStrings.flipper_remaining_time;
            SubtitleLabel = AppStrings.hud_remaining_time;
            ExtendedLabel = AppStrings.hud_remaining_time;
        }

        protected override void UpdateCompactLabel() {
            CompactLabel = LabelWithUnits;
        }

        protected override void SetValues(double? value = null) {
            // Without a remaining estimate nothing is updated, even during warm-up or cool-down.
            if (workoutContainer?.RemainingEstimates?.LatestRemainingStats == null)
                return;

            double remainingTime = 0;

            // During warm-up or cool-down, the console's time reading is shown directly as the
            // remaining time.
            if (workoutContainer?.Console?.LatestBasicInfo?.InWarmupCooldown() == true)
                remainingTime = workoutContainer.Console.LatestBasicInfo.TimeSeconds;
            else
                remainingTime = workoutContainer?.RemainingEstimates?.LatestRemainingStats?.Seconds ?? 0;

            if (remainingTime >= justHoursCutoff)
                UnitLabel = AppStrings.hrs;
            else
                UnitLabel = string.Empty;

            // Refreshed after UnitLabel changes so the derived labels match the unit.
            UpdateDynamicLabels();
            Metric = AbbreviatedTimeFormatter.Format(remainingTime, 10);
        }
    }
}
