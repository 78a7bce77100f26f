/*
 * Shows total vertical gain, in meters when the container is metric and in feet otherwise, taking
 * a passed value before the console's latest reading.
 */
using System;
using Shire.Core.FitPro.Console;
using UnitConversion;
using Wolf.Core.Resources;
using Wolf.Core.Util;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Elevation
{
	public class ElevationGainMetric : ElevationMetricBase
	{
		public override IconType Icon => IconType.VerticalNet;
		protected override MetricChange.MetricType MetricTarget => MetricChange.MetricType.VerticalMetersGain;
		public override bool RequiresVerticalGain => true;

		public ElevationGainMetric(IWorkoutContainer workoutContainer) : base(workoutContainer)
		{
		}

		protected override void SetLabels()
		{
			this.Label = AppStrings.vertical_gain;
			this.SubtitleLabel = this.Label;
			this.ExtendedLabel = this.Label;
			this.UnitLabel = this.workoutContainer.IsMetric ? AppStrings.m : AppStrings.ft;
		}

		protected override void SetValues(double? value = null)
		{
			var gain = value ?? this.workoutContainer?.Console?.LatestBasicInfo?.VerticalMetersGain ?? 0;
			// A null container counts as imperial here, so the meters are converted to feet.
			gain = this.workoutContainer?.IsMetric ?? false ? gain : UnitUtil.EnsureFeet(DistanceUnit.Meters, gain, -1);
			// MetricValue is set before formatting because ElevationMetricBase chooses its decimal
			// places from it.
			this.MetricValue = gain;
			this.Metric = this.MetricString(gain);
		}
	}
}
