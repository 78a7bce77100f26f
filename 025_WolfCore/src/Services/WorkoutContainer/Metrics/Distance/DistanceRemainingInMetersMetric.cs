/*
 * Shows the distance left in whole meters from the container's latest remaining estimate, and is
 * hidden for time-based workouts.
 */
using Shire.Core.FitPro.Console;
using UnitConversion;
using Wolf.Core.Resources;
using Wolf.Core.Util;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Distance
{
	public class DistanceRemainingInMetersMetric : MetricBase
	{
		public override IconType Icon => IconType.Distance;
		protected override MetricChange.MetricType MetricTarget => MetricChange.MetricType.DistanceMeters;

		protected override int DecimalDigits => 0;

		public override bool HideWhenTimeBased => true;

		public DistanceRemainingInMetersMetric(IWorkoutContainer workoutContainer) : base(workoutContainer)
		{
		}

		protected override void SetLabels()
		{
			this.Label = AppStrings.flipper_distance_left;
			this.SubtitleLabel = this.Label;
			this.UnitLabel = AppStrings.m;
			// The localized "left" text has the unit formatted into it, so UnitLabel must be
			// assigned before this line.
			this.ExtendedLabel = string.Format(AppStrings.left, this.UnitLabel);
		}

		protected override void SetValues(double? value = null)
		{
			// With no remaining estimate yet, the previous Metric text is kept rather than reset
			// to 0, and any passed value is ignored.
			if (this.workoutContainer?.RemainingEstimates?.LatestRemainingStats == null)
			{
				return;
			}

			var meters = this.workoutContainer?.RemainingEstimates?.LatestRemainingStats.Meters ?? 0;
			var distance = UnitUtil.EnsureMeters(DistanceUnit.Meters, meters, 3);
			this.Metric = this.MetricString(distance);
		}
	}
}
