using fenreVio.Api.DataObjects;
using fenreVio.Mathematics;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Util.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using static fenreVio.Api.DataObjects.Workout;
using Pelrenia.Core.Util.Calories;
using Pelrenia.Core;

namespace Shire.Core.Util.WorkoutSegmentation
{
    public static class WorkoutSegmentationUtil
    {
        private static readonly Dictionary<ConsoleType, CalorieFormulas.FormulaDelegate> ConsoleTypeCalorieEstimators = new Dictionary<ConsoleType, CalorieFormulas.FormulaDelegate>
        {
            { ConsoleType.Treadmill, CalorieFormulas.Running },
            { ConsoleType.InclineTrainer, CalorieFormulas.Running },
            { ConsoleType.Bike, CalorieFormulas.Bike },
            { ConsoleType.SpinBike, CalorieFormulas.Bike },
            { ConsoleType.Rower, CalorieFormulas.Rower },
            { ConsoleType.Elliptical, CalorieFormulas.Elliptical },
            { ConsoleType.FreeStrider, CalorieFormulas.Elliptical },
            { ConsoleType.Strider, CalorieFormulas.Elliptical },
            { ConsoleType.VerticalElliptical, CalorieFormulas.VerticalElliptical },
        };

        private const double MetersPerStroke = 9.0;
        private const double SecondsPerMinute = 60.0;

        /// <summary>
        /// Splits a workout into segments, starting a new segment wherever a control changes.
        /// </summary>
        /// <returns>The workout segments in order.</returns>
        /// <param name="controls">Workout controls whose positions are given in the target's unit.</param>
        /// <param name="targetValue">Workout target value in seconds or meters.</param>
        public static IList<WorkoutSegment> SegmentWorkout(IList<Control> controls, TargetType targetType, double initialMps, double targetValue)
        {
            WorkoutSegment.Builder buildSegment = null;
            switch (targetType)
            {
                case TargetType.Seconds:
                case TargetType.Pulse:
                    buildSegment = WorkoutSegment.FromSeconds;
                    break;
                case TargetType.Meters:
                    buildSegment = WorkoutSegment.FromMeters;
                    break;
                default:
                    throw new ArgumentException(string.Format("Unsupported workout target type ({0}).", targetType), "targetType");
            }

            // Null entries are dropped. Controls are taken in list order and are not sorted by At.
            var controlsArr = controls?.Where(c => c != null)?.ToArray() ?? throw new ArgumentException("Workout has null Controls list.", "targetType");
            var segments = new List<WorkoutSegment>();
            var currentMps = initialMps;
            var currentIncline = 0.0;
            var currentRelativeResistance = 0.0;
            var lastAt = 0.0;
            var currentStrokeRate = 0.0;
            var currentEstimatedBpm = 0.0;

            // Accumulate and build segments from list of incline/resistance/speed/spm changes
            for (var i = 0; i < controlsArr.Length; ++i)
            {
                var current = controlsArr[i];
                // Negative positions count as 0, so such controls only set the starting values.
                var fixedAt = MathUtils.Clamp(current.At, 0, double.MaxValue);
                // A control at or before the previous position opens no segment; it only updates
                // the state. Several changes at one position therefore merge into the next
                // segment.
                if (fixedAt > lastAt)
                {
                    var timeOffset = fixedAt - lastAt;
                    // The segment closes with the values in force before this control is applied.
                    // Applying the control first would shift every change one segment early.
                    var workoutSegment = buildSegment(currentIncline, currentRelativeResistance, currentMps, timeOffset, currentStrokeRate);
                    workoutSegment.EstimatedBpm = currentEstimatedBpm;
                    segments.Add(workoutSegment);
                    lastAt = fixedAt;
                }

                switch (current.Type)
                {
                    case Control.ControlType.Incline:
                        currentIncline = current.Value;
                        break;
                    case Control.ControlType.RelativeResistance:
                        currentRelativeResistance = current.Value;
                        break;
                    case Control.ControlType.Mps:
                        currentMps = current.Value;
                        break;
                    case Control.ControlType.SPM:
                        // A stroke rate also sets the speed: 24 spm * 9 / 60 = 3.6 mps. An Mps
                        // control afterwards changes the speed but leaves the stroke rate
                        // unchanged.
                        currentMps = (current.Value * MetersPerStroke) / SecondsPerMinute;
                        currentStrokeRate = current.Value;
                        break;
                    case Control.ControlType.EstimatedBPM:
                        currentEstimatedBpm = current.Value;
                        break;
                    case Control.ControlType.Resistance:
                        // Shire equipment doesn't support absolute resistance
                        throw new ArgumentOutOfRangeException("controls", string.Format("Control {0} is Resistance, remember to convert to RelativeResistance.", i));
                    default:
                        break;
                }
            }

            // With a target of zero or less no trailing segment is added. The result then ends at
            // the last control, and is empty when every control sits at 0.
            if (targetValue > 0)
            {
                // If there are no segments yet OR the last segment end time falls before the target value, build
                // a segment so that every control from the workout is captured.
                //
                // If there are segments then the current value is the last segment's end time 'At'
                if ((targetValue > lastAt) || segments.Count < 1)
                {

                    // Add last workout control to build workout to targetValue
                    var workoutSegment = buildSegment(currentIncline, currentRelativeResistance, currentMps, targetValue - lastAt, currentStrokeRate);
                    workoutSegment.EstimatedBpm = currentEstimatedBpm;
                    segments.Add(workoutSegment);
                    lastAt = targetValue;
                }
            }

            return segments;
        }

        public static IList<WorkoutSegment> SegmentWorkout(this Workout workout)
        {
            if (workout == null)
            {
                throw new ArgumentNullException(nameof(workout));
            }

            // Workout-based segmentation always starts from a speed of 0 until a speed or stroke
            // control appears.
            return SegmentWorkout(workout.Controls, workout.Target, 0, workout.TargetValue);
        }

        public static double EstimateCalories(this WorkoutSegment segment, ConsoleType type, double userKg, double userHeight, AerobicWatts.Table? table = null)
        {
            if (!ConsoleTypeCalorieEstimators.ContainsKey(type))
            {
                throw new ArgumentException(string.Format("Unsupported console type: {0}", type), nameof(type));
            }

            // Rowers pass height, stroke rate and resistance, not weight and speed, so the
            // argument order differs from the other formulas.
            if (type.IsRower())
            {
                return ConsoleTypeCalorieEstimators[type](userHeight, segment.Seconds, segment.Spm, segment.RelativeResistance, null);
            }

            // When a watts table is given, relative resistance drives the formula. Otherwise
            // incline is used in its place.
            var resistance = table.HasValue ? segment.RelativeResistance : segment.Incline;
            return ConsoleTypeCalorieEstimators[type](userKg, segment.Seconds, segment.Mps, resistance, table);
        }

        /// <summary>
        /// Calories of the segment from the heart rate its controls plan (the default heart rate where none is planned),
        /// for the user's weight, age and sex.
        /// </summary>
        public static double EstimateCaloriesByEstimatedHeartRate(this WorkoutSegment segment, double userKg, double userAge, bool userMale)
        {
            var bpm = segment.EstimatedBpm > 0 ? segment.EstimatedBpm : CalorieFormulas.DefaultHeartRate;
            return CalorieFormulas.HeartRate(segment.Seconds, bpm, userKg, userAge, userMale);
        }
    }
}
