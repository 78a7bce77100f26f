/*
 * Records where a workout was started from, for analytics: a WorkoutSource (NA by default) and a
 * dashboard position that stays -1 unless one is given.
 */
namespace Wolf.Core.Analytics{
public class AnalyticsSource
{
    public int DashboardIndex { get; set; } = -1;

    public WorkoutSource Source { get; set; } = WorkoutSource.NA;

    public AnalyticsSource()
    {
    }

    public AnalyticsSource(WorkoutSource source)
    {
        Source = source;
    }

    public AnalyticsSource(WorkoutSource source, int dashboardIndex)
    {
        Source = source;
        DashboardIndex = dashboardIndex;
    }
}
}
