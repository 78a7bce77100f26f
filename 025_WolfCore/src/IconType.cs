/*
 * Icon kinds for workout metrics, numbered by position starting from AverageHeartRate = 0.
 */
namespace Wolf.Core
{
    /// <summary>
    /// None is 36, not 0, so default(IconType) is AverageHeartRate. Adding or moving a member
    /// renumbers every member after it, which matters wherever these values are stored or compared
    /// as numbers. setup_2 and setup are the last two members, with values 49 and 50.
    /// </summary>
    public enum IconType
    {
        AverageHeartRate,
        AverageIncline,
        AveragePace,
        AverageResistance,
        AverageRPM,
        AverageSpeed,
        AverageWatts,
        CaloriesBurned,
        CaloriesPerHour,
        CaloriesRemaining,
        Distance,
        DistanceRemaining,
        FanLevel,
        Gear,
        HeartRate,
        Incline,
        Interval,
        IntervalAverageHeartRate,
        IntervalAverageIncline,
        IntervalAveragePace,
        IntervalAverageResistance,
        IntervalAverageSpeed,
        IntervalCountAndTotal,
        IntervalCount,
        IntervalDistance,
        IntervalDistanceRemaining,
        IntervalTime,
        IntervalProgress,
        IntervalTimeRemainingMetric,
        MaxHeartRate,
        MaxIncline,
        MaxPace,
        MaxResistance,
        MaxRPM,
        MaxSpeed,
        MaxWatts,
        None,
        Pace,
        Resistance,
        RPM,
        Speed,
        TimeElapsed,
        TimeRemaining,
        VerticalGain,
        VerticalLoss,
        VerticalNet,
        Volume,
        Watts,
        WorkoutProgress,
        setup_2,
        setup
    }
}
