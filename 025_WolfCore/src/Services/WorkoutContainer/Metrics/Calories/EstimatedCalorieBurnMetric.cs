/*
 * Shows a goal-based projection of total calories for the workout: calories already recorded in
 * the current state stats plus the remaining estimate. Treadmill-type consoles refresh on calorie
 * changes and other consoles refresh on watts changes. In both cases the emitted value only
 * triggers the update and is not used in the sum. A missing workout, warmup/cooldown value or
 * console basic info shows "0".
 */
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Equipment.DataObjects;
using Wolf.Core.Resources;
using System;
using Pelrenia.Core.Util;
using System.Linq;
using Shire.Core.Util.Extensions;
using System.Reactive.Linq;
using Shire.Core.Util;
using Pelrenia.Core;
using Pelrenia.Core.Util;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Calories
{
    public class EstimatedCalorieBurnMetric : CaloriesMetricBase
    {
        public override IconType Icon => IconType.CaloriesPerHour;
        public override bool IsGoalBased => true;
        protected override MetricChange.MetricType MetricTarget => MetricChange.MetricType.Wkcal;

        public EstimatedCalorieBurnMetric(IWorkoutContainer workoutContainer) : base(workoutContainer)
        {
        }

        protected override void SetSubscription()
        {
            if (this.workoutContainer?.Console?.ConsoleInfo?.MachineType == ConsoleType.Tred ||
                this.workoutContainer?.Console?.ConsoleInfo?.MachineType == ConsoleType.Treadmill)
            {
                this.sub = this.workoutContainer?.Console?.WhenMetricChanged
                    ?.Where(x =>
                        x.Metric == MetricChange.MetricType.Cal
                    )
                    ?.Select(x => x.Current)
                   ?.SubscribeWithErrorLogging(x => this.SetValues(x));
            }
            else
            {
                this.sub = this.workoutContainer?.Console?.WhenMetricChanged
                    ?.Where(x => x.Metric == MetricChange.MetricType.Watts)
                    ?.Select(x => x.Current)
                    ?.SubscribeWithErrorLogging(x => this.SetValues(x));
            }
        }

        protected override void SetLabels()
        {
            this.Label = AppStrings.flipper_estimated_calorie_burn;
            this.SubtitleLabel = AppStrings.flipper_est_cal_burn;
        }

        protected override void UpdateMediumLabel()
        {
            this.MediumLabel = this.Label;
        }

        protected override void SetValues(double? value = null)
        {
            if (this.workoutContainer?.Workout == null)
            {
                this.Metric = "0";
                return;
            }

            if (this.WarmupCooldownValueNotAvailable())
            {
                this.Metric = "0";
                return;
            }

            if (this.workoutContainer.Console?.LatestBasicInfo == null)
            {
                this.Metric = "0";
                return;
            }

            // Takes the second item of the last calorie change as the calories so far. Null stats
            // or an empty change list count as 0.
            var current = this.CurrentStateStats?.CalorieChanges.LastOrDefault()?.Item2 ?? 0;
            // Example: 120 calories so far plus a remaining estimate of 80 displays 200. A missing
            // estimate adds 0, so only the calories so far are shown.
            var future = current + (this.workoutContainer?.RemainingEstimates?.LatestRemainingStats?.Calories ?? 0);
            this.Metric = this.MetricString(future);
        }
    }
}
