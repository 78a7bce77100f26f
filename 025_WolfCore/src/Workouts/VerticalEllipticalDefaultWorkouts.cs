/*
 * Returns the shared cyclical default workout for a vertical elliptical, with optional starting
 * incline and resistance, and gear left at 1.
 */
using fenreVio.Api.DataObjects;

namespace Wolf.Core.Workouts
{
    public static class VerticalEllipticalDefaultWorkouts
    {
        public static Workout BasicVerticalEllipticalWorkout(int seconds, double? initialIncline = null, double? initialResistance = null)
        {
            return BaseCyclicalDefaultWorkouts.BasicCyclicalWorkout(seconds, initialIncline, initialResistance);
        }
    }
}
