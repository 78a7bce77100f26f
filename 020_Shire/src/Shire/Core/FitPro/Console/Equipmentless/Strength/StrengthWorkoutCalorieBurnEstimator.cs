using System;
using System.Collections.Generic;
using fenreVio.Api.DataObjects;
using fenreVio.Mathematics;
using Shire.Core.Util.WorkoutSegmentation;
using System.Linq;

namespace Shire.Core.FitPro.Console.Equipmentless.Strength
{
	/// <summary>
	/// Estimates calories from the workout's planned heart-rate segments, scaling each segment by
	/// how much of it has elapsed.
	/// </summary>
	public class StrengthWorkoutCalorieBurnEstimator : IEquipmentlessWorkoutCalorieBurnEstimator
	{
		/// <summary>
		/// The average heart rate to use for workout calculation.
		/// </summary>
		public double AverageWorkoutHeartRate { get; private set; } = 125;

		public IReadOnlyList<WorkoutSegment> WorkoutSegments { get; private set; }

		public double WorkoutDuration { get; private set; }


		/// <summary>
		/// Default user profile; FromWorkout replaces these values.
		/// </summary>
		public double UserWeightKg { get; private set; } = 83.91;
		public double UserAge { get; private set; } = 35;
		public bool UserMale { get; private set; } = true;

		protected StrengthWorkoutCalorieBurnEstimator()
		{
		}

		/// <summary>
		/// Throws if the workout is null, or is not a Strength workout with a Pulse target. When
		/// the workout's metadata has no average heart rate, 125 is used.
		/// </summary>
		public static StrengthWorkoutCalorieBurnEstimator FromWorkout(Workout workout, double userKg, double userAge, bool userMale)
		{
			if (workout == null) throw new ArgumentNullException(nameof(workout));
			if (workout.Type != Workout.WorkoutType.Strength
				|| workout.Target != Workout.TargetType.Pulse)
			{
				throw new ArgumentException("Provided workout was not a Strength type workout.", nameof(workout));
			}

			List<WorkoutSegment> segments = WorkoutSegmentationUtil.SegmentWorkout(workout).ToList();

			var calculator = new StrengthWorkoutCalorieBurnEstimator
			{
				AverageWorkoutHeartRate = workout.Metadata?.AverageHeartRate ?? 125,
				WorkoutSegments = segments,
				WorkoutDuration = segments.Sum(x => x.Seconds),

				UserWeightKg = userKg,
				UserAge = userAge,
				UserMale = userMale,
			};

			return calculator;
		}

		/// <summary>
		/// From the workout's segments (as the equipment-free console service gets them): throws if
		/// the segments are null or the workout is not a Strength workout. Without an average heart
		/// rate, 125 is used. isTimeGoal is taken as the caller gives it; the segments' seconds are
		/// the duration either way.
		/// </summary>
		public static StrengthWorkoutCalorieBurnEstimator FromWorkout(bool isStrength, bool isTimeGoal, IList<WorkoutSegment> segments,
			double userKg, double userAge, bool userMale, double? averageHeartRate)
		{
			if (segments == null) throw new ArgumentNullException(nameof(segments));
			if (!isStrength)
			{
				throw new ArgumentException("Provided workout was not a Strength type workout.", nameof(isStrength));
			}

			return new StrengthWorkoutCalorieBurnEstimator
			{
				AverageWorkoutHeartRate = averageHeartRate ?? 125,
				WorkoutSegments = segments.ToList(),
				WorkoutDuration = segments.Sum(x => x.Seconds),

				UserWeightKg = userKg,
				UserAge = userAge,
				UserMale = userMale,
			};
		}

		/// <summary>
		/// Gets the calories burned at the given number of seconds into the workout.  If seconds is
		/// greater than the total workout time, this returns the total number of calories burned for
		/// the workout.  If the number of seconds is less than or equal to zero, this returns zero.
		/// </summary>
		/// <param name="seconds">The number of seconds into the workout to get the calories burned</param>
		/// <returns>The calories burned up to the given time of the workout</returns>
		public double CaloriesBurnedAt(double seconds)
		{
			// After disposal the segments are null, so this returns zero instead of enumerating
			// them.
			if (this.isDisposed) return 0;

			if (seconds <= 0) return 0;
			// Past the end, this returns the full total, with no partial scaling.
			if (seconds >= this.WorkoutDuration) return this.WorkoutSegments.Sum(x => WorkoutSegmentationUtil.EstimateCaloriesByEstimatedHeartRate(x, UserWeightKg, UserAge, UserMale));

			double accumulatedTime = 0;
			double accumulatedCalories = 0;
			foreach (var segment in this.WorkoutSegments)
			{
				// Stops once the later segments all start after the requested time.
				if (seconds < accumulatedTime)
				{
					break;
				}

				double segmentEndTime = accumulatedTime + segment.Seconds;
				if (segmentEndTime <= accumulatedTime)
				{
					// Segment has no duration; skip it
					continue;
				}

				double totalCalories = WorkoutSegmentationUtil.EstimateCaloriesByEstimatedHeartRate(segment, UserWeightKg, UserAge, UserMale);
				double pct = 1;
				// Only the segment containing the requested time is partial. For example, 30 s
				// into a 60 s segment worth 10 kcal adds 5. Earlier segments count in full.
				if (seconds >= accumulatedTime && seconds <= segmentEndTime)
				{
					double overlapTime = seconds - accumulatedTime;
					pct = MathUtils.Clamp(overlapTime / segment.Seconds, 0.0, 1.0);
				}
				accumulatedCalories += pct * totalCalories;
				accumulatedTime = segmentEndTime;
			}
			return accumulatedCalories;
		}

		#region -- IDisposable --
		private bool isDisposed = false;
		protected virtual void Dispose(bool disposing)
		{
			if (!isDisposed)
			{
				this.WorkoutSegments = null;
				this.isDisposed = true;
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
		}
		#endregion
	}
}
