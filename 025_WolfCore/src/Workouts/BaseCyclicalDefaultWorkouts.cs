/*
 * Builds the default time-based workout shared by the bike and elliptical builders. It is a
 * Bike-type workout whose target is the given number of seconds, with resistance, incline and gear
 * controls all set at time 0.
 */
using System.Collections.Generic;
using fenreVio.Api.DataObjects;

namespace Wolf.Core.Workouts
{
    public static class BaseCyclicalDefaultWorkouts
    {
        public static Workout BasicCyclicalWorkout(int seconds, double? initialIncline = null, double? initialResistance = null, double? initialGear = null)
        {
            return new Workout
            {
                Type = Workout.WorkoutType.Bike,
                Target = Workout.TargetType.Seconds,
                TargetValue = seconds,
                Controls = new List<Workout.Control>
                {
                    new Workout.Control
                    {
                        // Unset starting values default to resistance 1, incline 0 and gear 1, so
                        // callers that pass no gear always get gear 1.
                        Type = Workout.Control.ControlType.Resistance,
                        At = 0,
                        Value = initialResistance ?? 1,
                    },
                    new Workout.Control
                    {
                        Type = Workout.Control.ControlType.Incline,
                        At = 0,
                        Value = initialIncline ?? 0,
                    },
                    new Workout.Control
                    {
                        Type = Workout.Control.ControlType.Gear,
                        At = 0,
                        Value = initialGear ?? 1,
                    }
                }
            };
        }
    }
}
