/*
 * Shows the highest speed in the current state's metres-per-second history. The value is converted
 * to kph or mph with the one-decimal DecimalDigits from SpeedMetricBase.
 */
using Pelrenia.Core;
using System;
using System.Linq;
using fenreVio.Collections;
using static fenreVio.Formatters.ValueFormatters;
using MoreLinq;
using MvvmCross.Platform;
using Shire.Core.FitPro.Console;
using Shire.Core.Util;
using Shire.Core.Util.Extensions;
using UnitConversion;
using Wolf.Core.Resources;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Speed
{
    public class MaxSpeedMetric : SpeedMetricBase
    {
        /// <summary>
        /// Resolved from the MvvmCross container when the object is built; MetricTarget reads the
        /// console's machine type through it.
        /// </summary>
        private ILocalSettings localSettings = Mvx.Resolve<ILocalSettings>();
        
        public override IconType Icon => IconType.MaxSpeed;
        /// <summary>
        /// Belt-based machines, and an unknown machine type, target MphLast, which also makes
        /// RequiresKph true. All other machines target Rpm.
        /// </summary>
        protected override MetricChange.MetricType MetricTarget => this.localSettings?.Console?.ConsoleInfo?.MachineType.IsBeltBasedMachine() ?? true 
            ? MetricChange.MetricType.MphLast 
            : MetricChange.MetricType.Rpm;
        
        public MaxSpeedMetric(IWorkoutContainer workoutContainer) : base(workoutContainer)
        {
        }

        protected override void SetLabels()
        {
            this.Label = AppStrings.flipper_max_speed;
            this.SubtitleLabel = AppStrings.max;
            this.UnitLabel = this.workoutContainer?.IsMetric ?? false ? AppStrings.kph : AppStrings.mph;
        }

        protected override void SetValues(double? value = null)
        {
            // No stats or an empty speed history keeps the previous text, so MaxBy never runs on
            // an empty list.
            if (this.CheckIfCurrentStateStatsIsNull() || this.CurrentStateStats.MpsChanges.CountSafe() < 1)
            {
                return;
            }

            // MaxBy yields the entries with the largest second item. First takes one of them, and
            // its second item is the speed in metres per second.
            double metrics = this.CurrentStateStats.MpsChanges.MaxBy(x => x.Item2).First().Item2;

            var metricInUnits = this.workoutContainer?.IsMetric ?? false ?
                UnitUtil.EnsureKph(SpeedUnit.Mps, metrics, this.DecimalDigits) :
                UnitUtil.EnsureMph(SpeedUnit.Mps, metrics, this.DecimalDigits);

            this.Metric = this.MetricString(metricInUnits);
        }
    }
}
