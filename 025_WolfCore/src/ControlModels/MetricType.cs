/*
 * A flags set of workout metrics that can be selected together.
 */
using System;

namespace Wolf.Core.ControlModels
{
    /// <summary>
    /// Each member is its own bit, from 1&lt;&lt;0 through 1&lt;&lt;24, so members combine with |.
    /// For example, Pace | Calories = 2 | 16 = 18, and HasFlag tests for one member. No member is
    /// 0, so an empty set has no name.
    /// </summary>
    [Flags]
    public enum MetricType
    {
        ElapsedTime             = 1 << 0,
        Pace                    = 1 << 1,
        LapTime                 = 1 << 2,
        TimeLeft                = 1 << 3,
        Calories                = 1 << 4,
        CaloriesPerHour         = 1 << 5,
        Watts                   = 1 << 6,
        AverageWatts            = 1 << 7,
        RPM                     = 1 << 8,
        LapsCompleted           = 1 << 9,
        Pulse                   = 1 << 10,
        Resistance              = 1 << 11,
        AverageSpeed            = 1 << 12,
        Speed                   = 1 << 13,
        VerticalGain            = 1 << 14,
        Incline                 = 1 << 15,
        Distance                = 1 << 16,
        DistanceLeft            = 1 << 17,
        AverageIncline          = 1 << 18,
        Gear                    = 1 << 19,
        Strokes                 = 1 << 20,
        StrokesPerMin           = 1 << 21,
        FiveHundredSplit        = 1 << 22,
        FiveHundredSplitDecimal = 1 << 23,
        AvgFiveHundredSplit     = 1 << 24
    }
}
