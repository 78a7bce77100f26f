/*
 * Shows the average speed within the current interval in kph or mph, computed from the interval
 * stats slice that the base class selects before each update.
 */
using System.Reactive.Linq;
using Shire.Core.FitPro.Console;
using Shire.Core.Util;
using UnitConversion;
using Wolf.Core.Resources;
using Wolf.Core.Util;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Interval
{
	public class IntervalAverageSpeedMetric : IntervalMetricBase
	{
		public override IconType Icon => IconType.IntervalAverageSpeed;

		public IntervalAverageSpeedMetric(IWorkoutContainer workoutContainer, double intervalSize, IntervalType type) : base(workoutContainer, intervalSize, type)
		{
		}

		protected override void SetLabels()
		{
			this.Label = AppStrings.avg_speed;
		}

		protected override void SetValues(double? value = null)
		{
			// currentIntervalStats stays null until SelectIntervalValues has run with state stats
			// present. Until then, and during unavailable warm-up or cool-down, the previous text
			// is kept.
			if (WarmupCooldownValueNotAvailable() || this.currentIntervalStats == null)
			{
				return;
			}

			var avgMps = this.currentIntervalStats.GetAverageMps();
			var speed = this.workoutContainer?.IsMetric ?? false
				? UnitUtil.EnsureKph(SpeedUnit.MetersPerSecond, avgMps, 1)
				: UnitUtil.EnsureMph(SpeedUnit.MetersPerSecond, avgMps, 1);

			this.Metric = this.MetricString(speed);
		}
	}
}
