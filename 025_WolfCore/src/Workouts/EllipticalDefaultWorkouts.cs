/*
 * Returns the shared cyclical default workout for an elliptical. No gear is passed, so its gear
 * control starts at 1.
 */
using fenreVio.Api.DataObjects;
using Shire.Core.FitPro.Equipment.DataObjects;

namespace Wolf.Core.Workouts
{
    public static class EllipticalDefaultWorkouts
    {
        public static Workout BasicEllipticalWorkout(int seconds, double? initialIncline = null, double? initialResistance = null)
        {
            return BaseCyclicalDefaultWorkouts.BasicCyclicalWorkout(seconds, initialIncline, initialResistance);
        }
    }
}
