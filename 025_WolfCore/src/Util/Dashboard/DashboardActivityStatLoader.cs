/*
 * Loads the current user's activity totals for the last seven days and wraps them for the
 * dashboard. LoadUserStats works out a start instant, fetches all activity log types from the API,
 * asks for workout-based stats after that instant (passing force on to the fetch) and wraps the
 * result by unit system. ClearUserStatCache clears the stats cache through the same API service.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using Wolf.Core.ViewModels.Dashboard;
using NodaTime;

namespace Wolf.Core.Util.Dashboard
{
    public class DashboardActivityStatLoader : IDashboardActivityStatLoader
    {
        private readonly IFenrevioApiService fenrevioApi;

        public DashboardActivityStatLoader(IFenrevioApiService fenrevioApi)
        {
            this.fenrevioApi = fenrevioApi;
        }

        public async Task<DashboardUserStats> LoadUserStats(bool isMetric, bool force)
        {
            var startDay = GetWebWeeklyStatsStartDate();

            var types = (await ActivityLogType.GetTypes(fenrevioApi)).Select(x => x.Type).ToArray();
            var query = new UserStats.Query { After = startDay, ActivityLogTypes = types, WorkoutBased = true };
            var userStats = await UserStats.GetMyStats(fenrevioApi, query, force);
            return new DashboardUserStats(userStats, isMetric);
        }

        public Task ClearUserStatCache()
        {
            return UserStats.ClearStatCache(fenrevioApi);
        }

        /// <summary>
        /// Takes the current time in the America/Denver zone and subtracts its time of day to reach
        /// local midnight, then six more days, so the window is today plus the six days before it.
        /// For example, Wednesday 15:30 local becomes Wednesday 00:00, then the previous Thursday
        /// 00:00, which is returned in UTC.
        /// </summary>
        private DateTime GetWebWeeklyStatsStartDate()
        {
            var timeZone = DateTimeZoneProviders.Tzdb.GetZoneOrNull("America/Denver");
            var zonedDateTime = new ZonedDateTime(Instant.FromDateTimeUtc(DateTime.UtcNow), timeZone);
            zonedDateTime = zonedDateTime.Minus(Duration.FromTimeSpan(new TimeSpan(0, zonedDateTime.Hour, zonedDateTime.Minute, zonedDateTime.Second, zonedDateTime.Millisecond)));
            return zonedDateTime.Minus(Duration.FromDays(6)).ToDateTimeUtc();
        }
    }
}
