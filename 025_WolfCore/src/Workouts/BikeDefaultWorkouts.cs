/*
 * Returns the shared cyclical default workout, passing the duration and the optional starting
 * incline, resistance and gear through unchanged.
 */
using fenreVio.Api.DataObjects;

namespace Wolf.Core.Workouts
{
    public static class BikeDefaultWorkouts
    {
        public static Workout BasicBikeWorkout(int seconds, double? initialIncline = null, double? initialResistance = null, double? initialGear = null)
        {
            return BaseCyclicalDefaultWorkouts.BasicCyclicalWorkout(seconds, initialIncline, initialResistance, initialGear);
        }
    }
}
