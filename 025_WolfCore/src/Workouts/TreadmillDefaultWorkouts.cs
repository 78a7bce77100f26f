/*
 * Builds a temporary treadmill workout that ends after the given number of seconds, with a speed
 * control and an incline control both applied at time 0. Callers may override the starting speed
 * and incline; otherwise defaults are used.
 */
using fenreVio.Api.DataObjects;

namespace Wolf.Core.Workouts
{
    public static class TreadmillDefaultWorkouts
    {
        public static Workout BasicRunWorkout(bool isMetric, int seconds, double? initialIncline = null, double? initialMps = null)
        {
            // Default speed is in metres per second: 0.555556 m/s is 2 km/h (2000 / 3600) for
            // metric users, and 0.44704 m/s is exactly 1 mph otherwise.
            double controlInitialMps = initialMps ?? (isMetric ? 0.555556 : 0.44704);
            // Incline starts at 0 unless the caller supplies one.
            double controlInitialIncline = initialIncline ?? 0d;
            return new Workout
            {
                Type = Workout.WorkoutType.Temporary,
                Target = Workout.TargetType.Seconds,
                TargetValue = seconds,
                Controls = new System.Collections.Generic.List<Workout.Control>
                {
                    new Workout.Control
                    {
                        // Both controls use At = 0, so speed and incline are set at the very start
                        // of the workout.
                        Type = Workout.Control.ControlType.Mps,
                        At = 0,
                        Value = controlInitialMps
                    },
                    new Workout.Control
                    {
                        Type = Workout.Control.ControlType.Incline,
                        At = 0,
                        Value = controlInitialIncline
                    }
                }
            };
        }
    }
}
