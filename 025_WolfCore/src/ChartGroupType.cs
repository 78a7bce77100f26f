/*
 * The metrics a chart group can stand for, numbered 0 to 7 in order.
 */
namespace Wolf.Core
{
    public enum ChartGroupType
    {
        HeartRate,
        Speed,
        Incline,
        Elevation,
        Rpm,
        Resistance,
        Gear,
        FiveHundredSplit
    }
}
