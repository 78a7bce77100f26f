/*
 * Base for displays that split a workout into equal intervals of time or distance. A console
 * subscription reacts to time or distance changes while the console is in an active or running
 * state. For each change it first re-estimates where the current interval began, then selects the
 * stats slice for that interval, then lets the subclass format its value. Interval starts come
 * from floor division of the current value, and the matching distance or second is interpolated
 * linearly from the recorded distance samples. The start fields are shared state that the
 * subclasses read.
 */
using System;
using Pelrenia.Core.Util;
using System.Linq;
using System.Reactive.Linq;
using fenreVio.Collections;
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Util;
using Shire.Core.Util.Extensions;
using UnitConversion;
using Wolf.Core.Resources;
using Wolf.Core.Util;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Interval
{
	public abstract class IntervalMetricBase : MetricBase
	{
		protected override int DecimalDigits => 1;
		public override bool HideInCoolDown => true;
		public double IntervalSize { get; }
		public IntervalType IntervalTypeTarget { get; }

		protected override MetricChange.MetricType MetricTarget => MetricChange.MetricType.DistanceMeters;

		protected double CurrentValue => this.GetCurrentValue();
		/// <summary>
		/// This is the start of the interval that contains the current value, in the same unit as
		/// CurrentValue. For example, 2500 with an IntervalSize of 1000 gives 2000.
		/// </summary>
		protected double CurrentIntervalStart => Math.Floor(this.CurrentValue / this.IntervalSize) * this.IntervalSize;
		/// <summary>
		/// Holds the interval start for which the start distance and seconds were last estimated.
		/// It begins at 0, so during the first interval the start fields keep their initial 0.
		/// </summary>
		protected double lastUpdatedIntervalStartPeriod;
		protected double currentIntervalStartDistance;
		protected double currentIntervalStartSeconds;
		protected MetricStats currentIntervalStats;

		protected IntervalMetricBase(IWorkoutContainer workoutContainer, double intervalSize, IntervalType type) : base(workoutContainer)
		{
			this.IntervalSize = intervalSize;
			this.IntervalTypeTarget = type;
		}

		/// <summary>
		/// Distance intervals use meters for metric users and miles otherwise. Time intervals use
		/// the console's elapsed seconds, and a null container gives 0.
		/// </summary>
		private double GetCurrentValue()
		{
			double value = 0;
			if (this.IntervalTypeTarget == IntervalType.Distance && this.workoutContainer != null)
			{
				var meters = this.workoutContainer.Console?.LatestBasicInfo?.DistanceMeters ?? 0;
				value = this.workoutContainer.IsMetric ? meters : UnitUtil.EnsureMiles(DistanceUnit.Meters, meters, -1);
			}
			else
			{
				value = this.workoutContainer?.Console?.LatestBasicInfo?.TimeSeconds ?? 0;
			}

			return value;
		}

		protected void SelectIntervalValues()
		{
			if (this.CurrentStateStats == null)
			{
				return;
			}

			// Slices the stats from the interval's start second to the console's current second.
			// IntervalAverageSpeedMetric reads the result.
			this.currentIntervalStats = this.CurrentStateStats.Select(
				this.currentIntervalStartSeconds, this.workoutContainer?.Console?.LatestBasicInfo?.TimeSeconds ?? 0, true
			);
		}

		protected override void SetSubscription()
		{
			var metricType = this.IntervalTypeTarget == IntervalType.Distance
				? MetricChange.MetricType.DistanceMeters
				: MetricChange.MetricType.TimeSeconds;

			this.sub = this.workoutContainer?.Console?.WhenMetricChanged
				.Where(x => x.Metric == metricType && this.workoutContainer.Console.LatestBasicInfo?.CurrentState is ConsoleState.SessionActive or ConsoleState.Running // a FitPro1 console's running state
				).Select(x => x.Current)
				.SubscribeWithErrorLogging(
					x =>
					{
						// The order matters here: the start seconds must be current before the
						// slice is selected, and both must be ready before SetValues formats the
						// value.
						this.UpdateIntervalStartTime();
						this.SelectIntervalValues();
						this.SetValues(x);
					});
		}

		protected void UpdateIntervalStartTime()
		{
			if (this.WarmupCooldownValueNotAvailable())
			{
				return;
			}
			// Runs only when a new interval has begun and at least three distance samples exist.
			// lastUpdatedIntervalStartPeriod is set after these checks, so a boundary crossed with
			// too few samples is retried on the next change.
			if (Math.Abs(this.lastUpdatedIntervalStartPeriod - this.CurrentIntervalStart) < 0.01 || this.CurrentStateStats == null ||
				this.CurrentStateStats.DistanceChanges.CountSafe() < 3)
			{
				return;
			}
			this.lastUpdatedIntervalStartPeriod = this.CurrentIntervalStart;
			var times = this.CurrentStateStats.DistanceChanges.Select(x => x.Item1).ToList();
			var distances = this.CurrentStateStats.DistanceChanges.Select(x => x.Item2).ToList();
			if (this.IntervalTypeTarget == IntervalType.Time)
			{
				// For time intervals CurrentIntervalStart is already in seconds, so 130 s with 60
				// s intervals gives 120.
				this.currentIntervalStartSeconds = this.CurrentIntervalStart;
				// For time intervals it estimates the distance reached at the start second from
				// the samples. The console counts whole seconds, so several samples share a time;
				// only the first of each second is taken, as shared times make the line's slope infinite.
				var firstOfEachSecond = this.CurrentStateStats.DistanceChanges.GroupBy(x => x.Item1).Select(x => x.First()).ToList();
				this.currentIntervalStartDistance = MathNet.Numerics.Interpolate.Linear(
					firstOfEachSecond.Select(x => x.Item1),
					firstOfEachSecond.Select(x => x.Item2)
				).Interpolate(CurrentIntervalStart);
			}
			else
			{
				var startMeters = this.ToMeters(this.CurrentIntervalStart);
				this.currentIntervalStartDistance = startMeters;
				// For distance intervals it estimates the second at which the start distance was
				// reached. CurrentIntervalStart is in miles for imperial users, so it is taken in meters here.
				this.currentIntervalStartSeconds = MathNet.Numerics.Interpolate.Linear(
					distances,
					times
				).Interpolate(startMeters);
			}
		}

		private double ToMeters(double value)
		{
			if (this.workoutContainer == null || this.workoutContainer.IsMetric)
			{
				return value;
			}
			// Dividing by the miles in one meter turns miles back into meters, so a start of 1
			// mile becomes about 1609 m.
			return value / UnitUtil.EnsureMiles(DistanceUnit.Meters, 1, -1);
		}

		public enum IntervalType
		{
			Time,
			Distance
		}
	}
}
