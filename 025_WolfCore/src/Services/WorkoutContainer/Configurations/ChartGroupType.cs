/*
 * Names the kinds of data series that workout charts can be grouped by.
 */
namespace Wolf.Core.Services.WorkoutContainer.Configurations {

    public enum ChartGroupType {
        HeartRate,
        Speed,
        Incline,
        Elevation,
        Rpm,
        Resistance,
        Gear,
        FiveHundredSplit,
        PredictedHR,
    }
}
