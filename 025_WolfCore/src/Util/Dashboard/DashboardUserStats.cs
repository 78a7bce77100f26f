/*
 * Turns the API's user stats into five display models, one each for calories, active time,
 * distance, elevation gain and activity log count, each made by WeeklyStatModel.Create with the
 * same metric flag.
 */
using Wolf.Core.ViewModels.Dashboard;
namespace Wolf.Core.Util.Dashboard
{
    public class DashboardUserStats
    {
        public WeeklyStatModel Calories { get; private set; }
        public WeeklyStatModel ActiveTime { get; private set; }
        public WeeklyStatModel Distance { get; private set; }
        public WeeklyStatModel Elevation { get; private set; }
        public WeeklyStatModel ActivityLogCount { get; private set; }

        /// <summary>
        /// userStats must not be null, since its fields are read directly.
        /// </summary>
        public DashboardUserStats(fenreVio.Api.DataObjects.UserStats userStats, bool isMetric)
        {
            Calories = WeeklyStatModel.Create(WeeklyStatModel.StatType.Calories, userStats.Calories, isMetric);
            ActiveTime = WeeklyStatModel.Create(WeeklyStatModel.StatType.ActiveTime, userStats.ActiveTime, isMetric);
            // Distance is built from the Meters field.
            Distance = WeeklyStatModel.Create(WeeklyStatModel.StatType.Distance, userStats.Meters, isMetric);
            Elevation = WeeklyStatModel.Create(WeeklyStatModel.StatType.ElevationGain, userStats.ElevationGain, isMetric);
            ActivityLogCount = WeeklyStatModel.Create(WeeklyStatModel.StatType.ActivityLogCount, userStats.ActivityLogCount, isMetric);
        }
    }
}
