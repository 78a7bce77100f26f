/*
 * Shows the current pace. It treats the latest speed as kph, converts it to seconds per kilometre
 * or mile, and rebuilds the unit label from that pace on every update.
 */
using System;
using fenreVio.Collections;
using static fenreVio.Formatters.ValueFormatters;
using MathNet.Numerics;
using Shire.Core.FitPro.Console;
using Shire.Core.Util;
using Shire.Core.Util.Extensions;
using UnitConversion;
using Wolf.Core.Resources;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Pace
{
    public class PaceMetric : PaceMetricBase
    {
        public override IconType Icon => IconType.Pace;
        protected override MetricChange.MetricType MetricTarget => MetricChange.MetricType.MphLast;

        public PaceMetric(IWorkoutContainer workoutContainer) : base(workoutContainer) { }

        protected override void SetLabels()
        {
            this.Label = AppStrings.flipper_pace;
            this.SubtitleLabel = AppStrings.flipper_pace;
            this.UnitLabel = this.ReformatSlashes(this.workoutContainer?.IsMetric ?? false ? AppStrings.min_per_km : AppStrings.min_per_mile);
            // Blank until the first update arrives.
            this.Metric = SecondsFormatter.BlankValue;
        }

        protected override void SetValues(double? value = null)
        {
            // The pushed value is used first. Without one, the console's latest Kph reading is
            // used, and 0 if that is missing too.
            var kphPace = value ?? this.workoutContainer?.Console?.LatestBasicInfo?.Kph ?? 0;
            double secondsPace = GetPaceFrom(SpeedUnit.Kph, this.workoutContainer?.IsMetric ?? false, kphPace);
            this.UnitLabel = this.ReformatSlashes(this.FormattedUnitLabel(secondsPace, this.workoutContainer?.IsMetric ?? false));
            // Runs after UnitLabel is reassigned, so it sees the label for the current pace.
            this.UpdateDynamicLabels();
            this.Metric = AbbreviatedTimeFormatter.Format(secondsPace, 1);
        }
    }
}
