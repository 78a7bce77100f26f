/*
 * Shows workout progress as a fraction of the target. It compares elapsed seconds or metres with
 * the workout's target value and refreshes on each TotalTime change.
 */
using System;
using Wolf.Core.Resources;
using Shire.Core.FitPro.Console;
using Shire.Core.Extensions;
using static fenreVio.Api.DataObjects.Workout;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.TotalProgress {
    public class WorkoutProgressMetric : MetricBase {
        public override IconType Icon => IconType.WorkoutProgress;

        protected override MetricChange.MetricType MetricTarget => MetricChange.MetricType.TotalTime;
        
        public override bool IsGoalBased => true;

        public WorkoutProgressMetric(IWorkoutContainer workoutContainer) : base(workoutContainer) {}

        protected override void SetLabels() {
            Label = AppStrings.total_progress;
        }

        protected override void SetValues(double? value = null) {
            // Nothing is updated while warm-up or cool-down makes the value unavailable.
            if (WarmupCooldownValueNotAvailable())
                return;

            var target = workoutContainer?.Workout?.TargetValue ?? 0;
            double metricvalue = 0;

            // Only time and distance targets are handled. Any other target type, or no workout,
            // leaves the progress at 0.
            switch (workoutContainer?.Workout?.Target) {
                case TargetType.Seconds:
                    metricvalue = workoutContainer.Console?.LatestBasicInfo?.TimeSeconds ?? 0;
                    break;
                case TargetType.Meters:
                    metricvalue = workoutContainer.Console?.LatestBasicInfo?.DistanceMeters ?? 0;
                    break;
            }

            // A zero target yields 0 instead of a division, and 900 s against an 1800 s target
            // gives 0.5. The fraction is stored in MetricValue as well as in the display string.
            MetricValue = MathNet.Numerics.Precision.AlmostEqual(target, 0) ? 0 : metricvalue / target;

            Metric = MetricString(MetricValue);
        }
    }
}
