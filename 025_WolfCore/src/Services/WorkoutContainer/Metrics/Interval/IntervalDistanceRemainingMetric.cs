using System;
using Wolf.Core.Resources;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Interval
{
	/// <summary>
	/// Shows the remaining distance as IntervalSize minus the total console distance, not the
	/// distance inside the interval.
	/// </summary>
	public class IntervalDistanceRemainingMetric : IntervalMetricBase
	{
		public override IconType Icon => IconType.IntervalDistanceRemaining;
		public override bool IsGoalBased => true;

		public IntervalDistanceRemainingMetric(IWorkoutContainer workoutContainer, double intervalSize, IntervalType type) : base(workoutContainer, intervalSize, type)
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
			var current = this.workoutContainer?.Console?.LatestBasicInfo?.DistanceMeters ?? 0;
			// Goes negative once the total distance passes IntervalSize.
			this.Metric = this.MetricString(this.IntervalSize - current);
		}
	}
}
