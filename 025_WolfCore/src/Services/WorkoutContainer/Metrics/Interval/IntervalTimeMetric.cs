/*
 * Shows the elapsed time within the current interval as the console's elapsed seconds minus the
 * interval start second estimated by the base class.
 */
using System;
using Shire.Core.FitPro.Console;
using Shire.Core.Util.Units;
using Wolf.Core.Resources;
using Wolf.Core.Util;
using static fenreVio.Formatters.ValueFormatters;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Interval
{
	public class IntervalTimeMetric : IntervalMetricBase
	{
		public override IconType Icon => IconType.IntervalTime;

		public IntervalTimeMetric(IWorkoutContainer workoutContainer, double intervalSize, IntervalType type) : base(workoutContainer, intervalSize, type)
		{
		}

		protected override void SetLabels()
		{
			this.Label = AppStrings.interval_time;
		}

		protected override void SetValues(double? value = null)
		{
			if (WarmupCooldownValueNotAvailable())
			{
				return;
			}
			var current = this.workoutContainer?.Console?.LatestBasicInfo?.TimeSeconds ?? 0;
			// For example, 130 s now with a start at 120 s formats 10 seconds with no decimals.
			this.Metric = fenreVio.Formatters.ValueFormatters.SecondsFormatter.Format(current - this.currentIntervalStartSeconds, 0);
		}
	}
}
