/*
 * Shows average pace as time per kilometre or per mile. SetValues averages the current state's
 * metres-per-second changes over TimeSeconds, using MetricStats with the Distance average type.
 * GetPaceFrom converts that speed to seconds per unit. The unit label is then rebuilt from that
 * pace before the value is formatted with one decimal digit.
 */
using fenreVio.Collections;
using static fenreVio.Formatters.ValueFormatters;
using Shire.Core.FitPro.Console;
using Shire.Core.Util;
using Shire.Core.Util.Extensions;
using UnitConversion;
using Wolf.Core.Resources;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Pace
{
    public class AveragePaceMetric : PaceMetricBase
    {
        public override IconType Icon => IconType.AveragePace;
        protected override MetricChange.MetricType MetricTarget => MetricChange.MetricType.Cal;
        public AveragePaceMetric(IWorkoutContainer workoutContainer) : base(workoutContainer) {}

        protected override void SetLabels()
        {
            this.Label = AppStrings.flipper_avg_pace;
            this.SubtitleLabel = AppStrings.average;
            this.UnitLabel = ReformatSlashes(this.workoutContainer?.IsMetric ?? false ? AppStrings.min_per_km : AppStrings.min_per_mile);
            this.LabelWithUnits = AppStrings.flipper_avg_pace;
            // Until the first update, the metric shows the formatter's blank value.
            this.Metric = SecondsFormatter.BlankValue;
        }

        protected override void SetValues(double? value = null)
        {
            bool isMs = this.workoutContainer?.IsMetric ?? false;
            // Without a speed history the average is 0, and that zero speed is still passed to
            // GetPaceFrom.
            var mps = this.CurrentStateStats?.MpsChanges != null
                ? MetricStats.GetAverage(MetricStats.AverageType.Distance, this.CurrentStateStats.MpsChanges, 1, TimeSeconds)
                : 0;
            double secs = GetPaceFrom(SpeedUnit.Mps, isMs, mps);
            // The unit label is rebuilt on every update because it depends on the computed pace.
            this.UnitLabel = this.ReformatSlashes(this.FormattedUnitLabel(secs, isMs));
            // Runs after UnitLabel is reassigned, so it sees the label for the current pace.
            this.UpdateDynamicLabels();
            this.Metric = AbbreviatedTimeFormatter.Format(secs, 1);
        }
    }
}
