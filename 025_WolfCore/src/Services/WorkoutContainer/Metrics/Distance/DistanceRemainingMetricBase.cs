/*
 * Base for goal-based distance-left displays that convert the latest remaining estimate from
 * meters to kilometers or miles according to the container's IsMetric flag. Subclasses set only
 * the decimal places.
 */
using Shire.Core.FitPro.Console;
using UnitConversion;
using Wolf.Core.Resources;
using Wolf.Core.Util;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Distance
{
	public abstract class DistanceRemainingMetricBase : MetricBase
	{
		public override IconType Icon => IconType.DistanceRemaining;
		protected override MetricChange.MetricType MetricTarget => MetricChange.MetricType.DistanceMeters;
		protected override int DecimalDigits => 2;
		public override bool IsGoalBased => true;

		public DistanceRemainingMetricBase(IWorkoutContainer workoutContainer) : base(workoutContainer)
		{
		}

		protected override void SetLabels()
		{
			this.Label = AppStrings.flipper_distance_left;
			this.SubtitleLabel = this.Label;
			this.UnitLabel = this.workoutContainer.IsMetric ? AppStrings.km : AppStrings.mi;
			// UnitLabel is assigned first because the extended label embeds it.
			this.ExtendedLabel = string.Format(AppStrings.left, this.UnitLabel);
		}

		/// <summary>
		/// The value argument is ignored, and the number always comes from the remaining estimate.
		/// </summary>
		protected override void SetValues(double? value = null)
		{
			// In both early returns Metric keeps its previous text instead of showing 0, unlike
			// the calories display.
			if (WarmupCooldownValueNotAvailable())
			{
				return;
			}
			if (this.workoutContainer?.RemainingEstimates?.LatestRemainingStats == null)
			{
				return;
			}

			var meters = this.workoutContainer.RemainingEstimates.LatestRemainingStats.Meters;
			var distance = this.workoutContainer.IsMetric
				? UnitUtil.EnsureKilometers(DistanceUnit.Meters, meters, 3)
				: UnitUtil.EnsureMiles(DistanceUnit.Meters, meters, 3);

			this.Metric = this.MetricString(distance);
		}
	}
}
