/*
 * Shows the meters covered since the current interval started, using the start distance that the
 * base class estimates when an interval boundary is crossed.
 */
using System;
using Wolf.Core.Resources;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Interval
{
	public class IntervalDistanceMetric : IntervalMetricBase
	{
		public override IconType Icon => IconType.IntervalDistance;

		public IntervalDistanceMetric(IWorkoutContainer workoutContainer, double intervalSize, IntervalType type) : base(workoutContainer, intervalSize, type)
		{
		}

		protected override void SetLabels()
		{
			this.Label = AppStrings.meters_left;
			this.SubtitleLabel = AppStrings.meters_left;
			this.UnitLabel = AppStrings.m;
		}

		protected override void SetValues(double? value = null)
		{
			if (WarmupCooldownValueNotAvailable())
			{
				return;
			}
			// For example, 2600 m now with an interval start of 2000 m shows 600.
			var current = this.workoutContainer?.Console?.LatestBasicInfo?.DistanceMeters ?? 0;
			// The interval's start distance is in meters for time and distance intervals alike.
			this.Metric = this.MetricString(current - this.currentIntervalStartDistance);
		}
	}
}
