/*
 * Builds the default rower workout: a Rower-type workout that runs for the given seconds with a
 * single resistance control set at its start.
 */
using System;
using System.Collections.Generic;
using fenreVio.Api.DataObjects;

namespace Wolf.Core.Workouts
{
    public static class RowerDefaultWorkouts
    {
        public static Workout BasicRowerWorkout(int seconds, double? initialResistance = null)
        {
            return new Workout
            {
                Type = Workout.WorkoutType.Rower,
                Target = Workout.TargetType.Seconds,
                TargetValue = seconds,
                Controls = new List<Workout.Control>
                {
                    new Workout.Control
                    {
                        // Resistance starts at 1 unless a value is given; there are no incline or
                        // gear controls.
                        Type = Workout.Control.ControlType.Resistance,
                        At = 0,
                        Value = initialResistance ?? 1,
                    },
                }
            };
        }
    }
}
