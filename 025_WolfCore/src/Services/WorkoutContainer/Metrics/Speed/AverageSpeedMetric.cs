/*
 * Shows average speed in kph or mph. It averages the current state's metres-per-second changes
 * over TimeSeconds, using MetricStats with the Distance average type. It then converts the result
 * with the one-decimal DecimalDigits inherited from SpeedMetricBase.
 */
using fenreVio.Collections;
using static fenreVio.Formatters.ValueFormatters;
using MvvmCross.Platform;
using Shire.Core.FitPro.Console;
using Shire.Core.Util;
using UnitConversion;
using Wolf.Core.Resources;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Speed
{
    public class AverageSpeedMetric : SpeedMetricBase
    {
        public override IconType Icon => IconType.AverageSpeed;
        /// <summary>
        /// Targeting Cal rather than MphLast makes the inherited RequiresKph false for this metric.
        /// </summary>
        protected override MetricChange.MetricType MetricTarget => MetricChange.MetricType.Cal;

        public AverageSpeedMetric(IWorkoutContainer workoutContainer) : base(workoutContainer)
        {
        }

        protected override void SetLabels()
        {
            this.Label = AppStrings.avg_speed;
            this.SubtitleLabel = AppStrings.average;
            this.UnitLabel = this.workoutContainer?.IsMetric ?? false ? AppStrings.kph : AppStrings.mph;
        }

        protected override void SetValues(double? value = null)
        {
            // Missing stats or an unavailable warmup/cooldown value keep the previous text.
            if (this.CheckIfCurrentStateStatsIsNull())
            {
                return;
            }

            if (this.WarmupCooldownValueNotAvailable()) return;

            // With no speed history the average is 0, so the metric shows zero speed.
            var metric = this.CurrentStateStats?.MpsChanges != null
                ? MetricStats.GetAverage(MetricStats.AverageType.Distance, this.CurrentStateStats.MpsChanges, 1, TimeSeconds)
                : 0;
            // DecimalDigits (1) is passed to the conversion from metres per second into the chosen
            // display unit.
            var metricInUnits = this.workoutContainer?.IsMetric ?? false ?
                UnitUtil.EnsureKph(SpeedUnit.Mps, metric, this.DecimalDigits) :
                UnitUtil.EnsureMph(SpeedUnit.Mps, metric, this.DecimalDigits);

            this.Metric = this.MetricString(metricInUnits);
        }
    }
}
