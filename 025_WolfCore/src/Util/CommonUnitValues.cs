/*
 * Track lap length in meters; for example, 1600 meters is four laps.
 */
namespace Wolf.Core.Util
{
    public static class CommonUnitValues
    {
        public const double MetersPerTrackLap = 400;
    }
}
