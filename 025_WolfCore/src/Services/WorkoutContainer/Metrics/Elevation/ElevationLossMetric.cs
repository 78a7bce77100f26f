/*
 * Shows vertical loss as the console's total gain minus its net vertical change, in meters or
 * feet. It always reads both values from the console and ignores any passed value.
 */
using System;
using Shire.Core.FitPro.Console;
using UnitConversion;
using Wolf.Core.Resources;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Elevation
{
	public class ElevationLossMetric : ElevationMetricBase
	{
		public override IconType Icon => IconType.VerticalLoss;
		protected override MetricChange.MetricType MetricTarget => MetricChange.MetricType.VerticalMetersNet;
		public override bool RequiresVerticalGain => true;
		public override bool RequiresVerticalNet => true;

		public ElevationLossMetric(IWorkoutContainer workoutContainer) : base(workoutContainer)
		{
		}

		protected override void SetLabels()
		{
			this.Label = AppStrings.flipper_vertical_loss;
			this.SubtitleLabel = this.Label;
			this.ExtendedLabel = this.Label;
			this.UnitLabel = this.workoutContainer.IsMetric ? AppStrings.m : AppStrings.ft;
		}

		protected override void SetValues(double? value = null)
		{
			var gain = this.workoutContainer?.Console?.LatestBasicInfo?.VerticalMetersGain ?? 0;
			var net = this.workoutContainer?.Console?.LatestBasicInfo?.VerticalMetersNet ?? 0;
			// For example, a gain of 50 m with a net of 20 m gives 30 m of descent; a missing
			// reading counts as 0.
			var difference = gain - net;
			difference = this.workoutContainer?.IsMetric ?? false ? difference : UnitUtil.EnsureFeet(DistanceUnit.Meters, difference, -1);
			// Stored before formatting so the base class's decimal places follow this value and
			// not the previous one.
			this.MetricValue = difference;
			this.Metric = this.MetricString(difference);
		}
	}
}
