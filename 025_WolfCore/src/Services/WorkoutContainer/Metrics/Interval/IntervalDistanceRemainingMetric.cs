using System;
using Wolf.Core.Resources;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Interval
{
	/// <summary>
	/// Shows the remaining distance as IntervalSize minus the distance covered inside the
	/// current interval.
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
			// Distance covered inside the current interval.
			if (this.IntervalSize > 0)
			{
				current = current % this.IntervalSize;
			}
			this.Metric = this.MetricString(this.IntervalSize - current);
		}
	}
}
