/*
 * Workout type checks. Both Row and Rowing count as rowing, and a null workout is never strength
 * because the null-conditional comparison yields false.
 */
using static fenreVio.Api.DataObjects.Workout;

namespace Shire.Core.Api.FenreVio.DataObjects
{
    public static class WorkoutTypeExtensions
    {
        public static bool IsRowWorkout(this WorkoutType type) { return type == WorkoutType.Row || type == WorkoutType.Rowing; }

        public static bool IsStrengthWorkout(this fenreVio.Api.DataObjects.Workout workout)
        {
            return workout?.Type == WorkoutType.Strength;
        }
    }
}
