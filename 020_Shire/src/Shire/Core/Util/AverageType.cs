/*
 * Two small enums: how an average is taken, and the phases of a live workout.
 */
namespace Shire.Core.Util
{
    public enum AverageType
    {
        Standard,
        Weighted,
        Interpolated
    }

    public enum LiveWorkoutState
    {
        Warmup,
        InWorkout,
        Cooldown
    }
}
