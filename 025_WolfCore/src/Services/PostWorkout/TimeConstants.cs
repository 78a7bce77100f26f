/*
 * Milliseconds in one minute, 60 × 1000 = 60000, kept as a double.
 */
namespace Wolf.Core.Services.PostWorkout
{
    public static class TimeConstants
    {
        public const double MillisecondsInAMinute = 60 * 1000;
    }
}
