/*
 * Shows the best pace reached in the workout. It takes the highest metres-per-second entry in the
 * current state's speed history and converts it to kph or mph rounded to one decimal. That speed
 * is then turned into seconds per kilometre or mile.
 */
using fenreVio.Collections;
using static fenreVio.Formatters.ValueFormatters;
using MathNet.Numerics;
using MoreLinq;
using Shire.Core.FitPro.Console;
using Shire.Core.Util;
using Shire.Core.Util.Extensions;
using UnitConversion;
using System;
using Wolf.Core.Resources;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Pace
{
    public class MaxPaceMetric : MetricBase
    {
        public override IconType Icon => IconType.MaxPace;
        protected override MetricChange.MetricType MetricTarget => MetricChange.MetricType.MphLast;

        public MaxPaceMetric(IWorkoutContainer workoutContainer) : base(workoutContainer) { }

        protected override void SetLabels()
        {
            this.Label = AppStrings.flipper_max_pace;
            this.SubtitleLabel = AppStrings.flipper_max_pace;
            this.UnitLabel = this.ReformatSlashes(this.workoutContainer?.IsMetric ?? false ? AppStrings.min_per_km : AppStrings.min_per_mile);
        }

        protected override void SetValues(double? value = null)
        {
            // With no stats or an empty speed history, the previous text is kept and MaxBy never
            // runs on an empty list.
            if (this.CheckIfCurrentStateStatsIsNull() || this.CurrentStateStats.MpsChanges.CountSafe() < 1)
            {
                return;
            }

            double metrics = this.CurrentStateStats.MpsChanges.MaxBy(x => x.Item2).First().Item2;
            // Rounding happens before the division, so the pace shown matches a one-decimal speed.
            // MidpointRounding.AwayFromZero turns 9.95 into 10.0.
            double metricOptimized = Math.Round(this.workoutContainer?.IsMetric ?? false ? UnitUtil.EnsureKph(SpeedUnit.Mps, metrics, -1) : UnitUtil.EnsureMph(SpeedUnit.Mps, metrics, -1),1,MidpointRounding.AwayFromZero);
            // Example: 10.0 kph gives 3600 / 10 = 360 seconds per km. A speed of about zero gives
            // 0 instead of dividing by zero.
            double secs = metricOptimized.AlmostEqual(0) ? 0 : 3600 / metricOptimized;
            this.Metric = SecondsFormatter.Format(secs, 0);
        }
    }
}
