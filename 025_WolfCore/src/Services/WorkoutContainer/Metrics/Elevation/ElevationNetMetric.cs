/*
 * Shows net vertical change in meters or feet, preferring a passed value over the console's latest
 * reading. A null container is treated as imperial.
 */
using System;
using Shire.Core.FitPro.Console;
using UnitConversion;
using Wolf.Core.Resources;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Elevation
{
	public class ElevationNetMetric : ElevationMetricBase
	{
		public override IconType Icon => IconType.VerticalNet;
		protected override MetricChange.MetricType MetricTarget => MetricChange.MetricType.VerticalMetersNet;

		public ElevationNetMetric(IWorkoutContainer workoutContainer) : base(workoutContainer)
		{
		}

		protected override void SetLabels()
		{
			this.Label = AppStrings.flipper_vertical_net;
			this.SubtitleLabel = this.Label;
			this.UnitLabel = this.workoutContainer.IsMetric ? AppStrings.m : AppStrings.ft;
		}

		protected override void SetValues(double? value = null)
		{
			var net = value ?? this.workoutContainer?.Console?.LatestBasicInfo?.VerticalMetersNet ?? 0;
			net = this.workoutContainer?.IsMetric ?? false ? net : UnitUtil.EnsureFeet(DistanceUnit.Meters, net, -1);
			// Set before formatting because the base class chooses decimal places from
			// MetricValue.
			this.MetricValue = net;
			this.Metric = this.MetricString(net);
		}
	}
}
