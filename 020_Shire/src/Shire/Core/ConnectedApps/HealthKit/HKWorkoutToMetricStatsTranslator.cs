/*
 * Turns a HealthKit workout into MetricStats holding calorie, distance, elevation and heart-rate
 * series. Each series is keyed by seconds since workout start. Samples outside the workout's start
 * and end are dropped. Calories, distance and elevation become running totals; heart rate keeps
 * raw values. A series with samples gets a closing point at the workout duration. When calories,
 * distance or elevation have no usable samples, a nonzero workout total is written instead as two
 * points.
 */
using System;
using System.Collections.Generic;
using fenreVio.Collections;
using fenreVio.Logger;
using MathNet.Numerics;
using Shire.Core.Util;

namespace Shire.Core.ConnectedApps.HealthKit
{
	public class HKWorkoutToMetricStatsTranslator : IHKWorkoutToMetricStatsTranslator
	{
		public MetricStats ToMetricStats(IHKWorkoutWrapper workout)
		{
			if (workout == null)
				throw new ArgumentNullException(nameof(workout), "IHKWorkoutWrapper must be non-null");

			return CreateMetricStatGroup(workout);
		}

		private MetricStats CreateMetricStatGroup(IHKWorkoutWrapper workout)
		{
			var metricStats = new MetricStats();

			PopulateMetricStatListWithFallback(metricStats.CalorieChanges,
				source: workout.Calories,
				workout: workout,
				transformToCumulativeSum: true,
				summaryFallbackValue: workout.TotalCalories,
				statTypeDebugName: "calorie");

			// Walk/run distances win; cycle distances are used only when the walk/run list is null
			// or empty.
			PopulateMetricStatListWithFallback(metricStats.DistanceChanges,
				source: workout.WalkRunDistances.IsNullOrEmpty() ? workout.CycleDistances : workout.WalkRunDistances,
				workout: workout,
				transformToCumulativeSum: true,
				summaryFallbackValue: workout.TotalDistance,
				statTypeDebugName: "distance");

			PopulateMetricStatListWithFallback(metricStats.VerticalMetersNetChanges,
				source: workout.ElevationGained,
				workout: workout,
				transformToCumulativeSum: true,
				summaryFallbackValue: workout.TotalElevationGain,
				statTypeDebugName: "elevationGain");

			// Heart rate is a level, not an amount, so it is neither summed nor given a
			// total-based fallback.
			PopulateMetricStatList(metricStats.PulseChanges,
				source: workout.HeartRates,
				workout: workout,
				transformToCumulativeSum: false,
				statTypeDebugName: "heartrate");

			return metricStats;
		}

		private void PopulateMetricStatListWithFallback(MetricStatList destination, List<HealthKitStat> source,
			IHKWorkoutWrapper workout, bool transformToCumulativeSum, double summaryFallbackValue,
			string statTypeDebugName = "")
		{
			// A null destination is skipped without error, here and in PopulateMetricStatList.
			if (destination == null)
				return;

			PopulateMetricStatList(destination, source, workout, transformToCumulativeSum, statTypeDebugName);

			// The fallback applies only when no sample survived filtering and the total isn't
			// about zero. For example, 250 calories over 1800 s gives the points (0, 0) and (1800,
			// 250).
			if (destination.Count == 0 && !Precision.AlmostEqual(summaryFallbackValue, 0))
			{
				destination.RecordStat(0, 0); //When adding Summary Workout stats, we should have 0 as the first stat
				destination.RecordStat(workout.DurationInSeconds, summaryFallbackValue);
			}
		}

		private void PopulateMetricStatList(MetricStatList destination, List<HealthKitStat> source,
			IHKWorkoutWrapper workout, bool transformToCumulativeSum, string statTypeDebugName = "")
		{
			if (destination == null)
				return;

			// Running total for the cumulative case. Samples 5, 3, 2 are recorded as 5, 8, 10;
			// skipped samples add nothing.
			var sourceSum = 0.0;
			foreach (var hkStat in source)
			{
				if (!TimestampIsWithinWorkoutTimeFrame(hkStat.Timestamp, workout.StartDateUtc, workout.EndDateUtc))
				{
					Log.Debug("HealthKit",
						$"Skipping {statTypeDebugName} stat ${hkStat.Timestamp} ${hkStat.Value} when converting HealthKitStat List to MetricStatList - stat is not contained within hkworkout timeframe (start: {workout.StartDateUtc} end: {workout.EndDateUtc})");
					continue;
				}

				// Seconds since workout start; a sample 90 s after StartDateUtc is recorded at 90.
				var timestampInSeconds = (hkStat.Timestamp - workout.StartDateUtc).TotalSeconds;
				var value = transformToCumulativeSum ? hkStat.Value + sourceSum : hkStat.Value;
				sourceSum = value;

				destination.RecordStat(timestampInSeconds, value);
			}

			//Add a stat for the end of the workout (duration) with the last value if we haven't already
			if (destination.Count > 0 && destination.Last.Timestamp != workout.DurationInSeconds)
				destination.RecordStat(workout.DurationInSeconds, destination.Last.Value);
		}

		//During our testing with Apple Watch we've observed an HKWorkout that have a sample that may be beyond the timeframe of the HKWorkout, so we'll filter those out
		private bool TimestampIsWithinWorkoutTimeFrame(DateTime timestamp, DateTime startDate, DateTime endDate)
		{
			// Both ends are inclusive, so samples exactly at start or end are kept.
			return startDate <= timestamp && timestamp <= endDate;
		}
	}
}
