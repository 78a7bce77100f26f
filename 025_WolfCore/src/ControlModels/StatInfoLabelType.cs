/*
 * Label kinds for workout statistics, numbered by position starting from Time = 0.
 */
namespace Wolf.Core.ControlModels
{
    // ReSharper disable once IdentifierTypo
    public enum StatInfoLabelType
    {
        Time,
        Distance,
        Pace,
        Calories,
        Incline,
        HeartRate,
        Speed,
        Watts,
        Elevation,
        Cadence,
        VerticalGain,
        Grade,
        StrokesPerMin,
        FiveHundred,
        DistanceInMeters,
        Resistance,
        XScore,
        TotalReps,
        /// <summary>
        /// Heart is another name for HeartRate, so both have the value 5 and compare equal.
        /// </summary>
        Heart = HeartRate, DurationLowKey, Generic, None, VrEnvironment
    }
}
