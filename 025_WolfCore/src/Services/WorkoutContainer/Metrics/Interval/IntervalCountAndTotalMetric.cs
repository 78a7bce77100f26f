/*
 * Goal-based display of the current interval number over the total number of intervals in the
 * workout target, with a unit label supplied by subclasses.
 */
using System;
using System.Reactive.Linq;
using Shire.Core.FitPro.Console;
using UnitConversion;
using Wolf.Core.Resources;
using Wolf.Core.Util;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Interval
{
	public abstract class IntervalCountAndTotalMetric : IntervalMetricBase
	{
		public override IconType Icon => IconType.IntervalCount;
		protected virtual string UnitLabelString => "";
		public override bool IsGoalBased => true;

		protected IntervalCountAndTotalMetric(IWorkoutContainer workoutContainer, double intervalSize, IntervalType type) : base(workoutContainer, intervalSize, type)
		{
		}

		protected override void SetLabels()
		{
			this.Label = AppStrings.interval_count_and_total;
			this.UnitLabel = this.UnitLabelString;
		}

		protected override void SetValues(double? value = null)
		{
			if (WarmupCooldownValueNotAvailable())
			{
				return;
			}

			// Ceiling counts a started interval as a whole one. With 1000 m intervals, 2500 m
			// gives 3, exactly 2000 m gives 2, and 0 gives 0.
			var numerator = Math.Ceiling(this.CurrentValue / this.IntervalSize);
			// The target is held in meters and is converted to miles for imperial users, matching
			// the unit CurrentValue uses for distance. A 5000 m target with 1000 m intervals gives
			// a total of 5.
			var denominator = Math.Ceiling((this.workoutContainer.IsMetric
				? this.workoutContainer.Workout.TargetValue
				: UnitUtil.EnsureMiles(DistanceUnit.Meters, this.workoutContainer.Workout.TargetValue, -1)) / this.IntervalSize);
			this.Metric = $"{numerator}/{denominator}";
		}
	}
}
