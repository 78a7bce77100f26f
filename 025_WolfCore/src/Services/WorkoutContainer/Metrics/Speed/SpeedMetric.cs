/*
 * Shows current speed in kph or mph. Each update takes the pushed value, or else the console's
 * latest Kph reading, as kph and converts it to the display unit. On machines that are not
 * belt-based it shows 0 whenever the latest RPM is about zero.
 */
using Pelrenia.Core;
using System;
using fenreVio.Collections;
using static fenreVio.Formatters.ValueFormatters;
using MathNet.Numerics;
using MvvmCross.Platform;
using Shire.Core.FitPro.Console;
using Shire.Core.Util;
using Shire.Core.Util.Extensions;
using UnitConversion;
using Wolf.Core.Resources;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Speed
{
    public class SpeedMetric : SpeedMetricBase
    {
        public override IconType Icon => IconType.Speed;

        /// <summary>
        /// Same rule as MaxSpeedMetric: belt-based or unknown machines follow MphLast changes, and
        /// other machines follow Rpm changes.
        /// </summary>
        protected override MetricChange.MetricType MetricTarget => this.localSettings?.Console?.ConsoleInfo?.MachineType.IsBeltBasedMachine() ?? true 
            ? MetricChange.MetricType.MphLast 
            : MetricChange.MetricType.Rpm;

        /// <summary>
        /// Instance field initializers run before the base constructor. localSettings is therefore
        /// already resolved if base-class construction reads MetricTarget.
        /// </summary>
        private ILocalSettings localSettings = Mvx.Resolve<ILocalSettings>();

        public SpeedMetric(IWorkoutContainer workoutContainer) : base(workoutContainer)
        {
        }

        protected override void SetLabels()
        {
            this.Label = AppStrings.speed;
            this.SubtitleLabel = AppStrings.current;
            this.UnitLabel = this.workoutContainer?.IsMetric ?? false ? AppStrings.kph : AppStrings.mph;
        }

        protected override void SetValues(double? value = null)
        {
            double metrics;
            // Example: a bike reporting 0 RPM shows 0 even when its Kph reading is non-zero. An
            // unknown machine type counts as belt-based and skips this check.
            if (!(this.workoutContainer?.Console?.ConsoleInfo?.MachineType.IsBeltBasedMachine() ?? true) && MathNet.Numerics.Precision.AlmostEqual(this.workoutContainer?.Console?.LatestBasicInfo?.Rpm ?? 0, 0))
            {
                metrics = 0;
            }
            else
            {
                // Falls back from the pushed value to the latest Kph reading, then to 0.
                metrics = value ?? this.workoutContainer?.Console?.LatestBasicInfo?.Kph ?? 0;
            }
            
            // The source unit here is Kph, not Mps as in the average and max speed metrics.
            var metricInUnits = this.workoutContainer?.IsMetric ?? false ?
                UnitUtil.EnsureKph(SpeedUnit.Kph, metrics, this.DecimalDigits) :
                UnitUtil.EnsureMph(SpeedUnit.Kph, metrics, this.DecimalDigits);

            this.Metric = this.MetricString(metricInUnits);
        }
    }
}
