/*
 * Goal-based display of how far the current interval has progressed, as a fraction of
 * IntervalSize.
 */
using Shire.Core.FitPro.Console;
using Shire.Core.Util.Units;
using Wolf.Core.Resources;
using Wolf.Core.Util;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Interval
{
	public class IntervalProgressMetric : IntervalMetricBase
	{
		public override IconType Icon => IconType.IntervalProgress;
		public override bool IsGoalBased => true;

		public IntervalProgressMetric(IWorkoutContainer workoutContainer, double intervalSize, IntervalType type) : base(workoutContainer,
			intervalSize,
			type)
		{
		}

		protected override void SetLabels()
		{
			this.Label = AppStrings.interval_percent_complete;
		}

		protected override void SetValues(double? value = null)
		{
			if (WarmupCooldownValueNotAvailable())
			{
				return;
			}
			// For example, 2500 m with 1000 m intervals gives (2500 - 2000) / 1000 = 0.5. The
			// value drops back to 0 at each interval boundary.
			this.MetricValue = (this.CurrentValue - this.CurrentIntervalStart) / this.IntervalSize;
			this.Metric = this.MetricString(this.MetricValue);
		}
	}
}
