/*
 * Shows the number of the interval in progress, counted from the current time or distance, with a
 * unit label that subclasses supply.
 */
using System;
using Shire.Core.FitPro.Console;
using Shire.Core.Util.Units;
using Wolf.Core.Resources;
using Wolf.Core.Util;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Interval
{
	public abstract class IntervalCountMetric : IntervalMetricBase
	{
		public override IconType Icon => IconType.IntervalCount;
		protected virtual string UnitLabelString => "";

		protected IntervalCountMetric(IWorkoutContainer workoutContainer, double intervalSize, IntervalType type) : base(workoutContainer, intervalSize, type)
		{
		}

		protected override void SetLabels()
		{
			this.Label = AppStrings.interval_percent_complete;
			this.UnitLabel = this.UnitLabelString;
		}

		protected override void SetValues(double? value = null)
		{
			if (WarmupCooldownValueNotAvailable())
			{
				return;
			}

			// Ceiling makes a started interval count, so 2500 m with 1000 m intervals shows 3,
			// while exactly 0 shows 0.
			this.Metric = Math.Ceiling(this.CurrentValue / this.IntervalSize).ToString();
		}
	}
}
