/*
 * Shows average pace for the current interval as seconds per kilometre or per mile. It takes the
 * console's elapsed time and distance, minus the values recorded when the interval started, and
 * formats the result as a time.
 */
using MathNet.Numerics;
using Wolf.Core.Resources;
using UnitConversion;
using Shire.Core.Extensions;
using static fenreVio.Formatters.ValueFormatters;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Interval {
    public class IntervalAveragePaceMetric : IntervalMetricBase {
        public override IconType Icon => IconType.IntervalAveragePace;

        public IntervalAveragePaceMetric(IWorkoutContainer workoutContainer, double intervalSize, IntervalType type) : base(workoutContainer, intervalSize, type) {}

        protected override void SetLabels() {
            Label = AppStrings.flipper_avg_pace;
        }

        protected override void SetValues(double? value = null) {
            if (WarmupCooldownValueNotAvailable())
                return;

            var elapsedTime = (workoutContainer?.Console?.LatestBasicInfo?.TimeSeconds ?? 0.0) - currentIntervalStartSeconds;
            var distance = (workoutContainer?.Console?.LatestBasicInfo?.DistanceMeters ?? 0.0) - currentIntervalStartDistance;
            // The metres covered become kilometres when the container is metric and miles
            // otherwise. A missing container counts as not metric.
            var distanceUnits = (workoutContainer?.IsMetric ?? false) ? UnitUtil.EnsureKilometers(DistanceUnit.Meters, distance) : UnitUtil.EnsureMiles(DistanceUnit.Meters, distance);
            // Avoids dividing by zero: 300 s over 0.5 km gives 600 s per km, while no distance yet
            // gives 0.
            var metricValue = distanceUnits.AlmostEqual(0) ? 0 : elapsedTime / distanceUnits;

            Metric = SecondsFormatter.Format(metricValue, DecimalDigits);
        }
    }
}
