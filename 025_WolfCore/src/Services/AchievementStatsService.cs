/*
 * Captures two server strings before a workout is recorded: the challenges the gateway predicts
 * the workout will complete, and the user's activity stats since the start of the current year.
 * Both are fetched one after the other and stored together in an immutable AchievementStats
 * snapshot. ClearAchievementStats resets the snapshot to empty strings, and the constructor calls
 * it so a fresh service starts with a non-null value.
 */
using System;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using MvvmCross.Platform;
using Wolf.Core.Util;
using System.Linq;

namespace Wolf.Core.Services
{
    public class AchievementStatsService : IAchievementStatsService
    {
        public AchievementStats AchievementStats { get; set; }

        public AchievementStatsService()
        {
            ClearAchievementStats();
        }

        /// <summary>
        /// A null or whitespace workoutId does nothing, and a Refit.ApiException from either call
        /// is only logged; in both cases the previous AchievementStats stays in place. Other
        /// exceptions reach the caller.
        /// </summary>
        public async Task FetchAndStoreAchievementStats(string workoutId)
        {
            if (!StringExtensions.IsNullOrWhitespace(workoutId))
            {
                var fenrevioApi = Mvx.Resolve<IFenrevioApiService>();

                try
                {
                    string challengesThatWillComplete = await fenrevioApi.GatewayService
                       .PredictCompletedChallenges(workoutId);

                    var userStats = await GetUserStats(fenrevioApi);

                    AchievementStats = new AchievementStats(
                        challengesThatWillComplete, userStats);
                }
                catch (Refit.ApiException ex)
                {
                    Log.Error("Api", "Error getting achievement stats", ex);
                }
            }
        }

        private async Task<string> GetUserStats(IFenrevioApiService fenrevioApi)
        {
            // The window starts at 1 January of the local current year, converted to a Unix
            // timestamp. It covers every activity log type joined by commas, so two types A and B
            // become "A,B".
            var currentYear = DateTime.Now.Year;
            var firstDayOfYear = WebDataObject.DateTimeToUnix(new DateTime(currentYear, 1, 1));
            var types = await ActivityLogType.GetTypes(fenrevioApi, false);
            var logTypes = types.Select(x => x.Type).ToArray();
            var userStats = await fenrevioApi.Service.GetUserStatsString(
                default(long?), firstDayOfYear, string.Join(",", logTypes), true);
            return userStats;
        }

        public void ClearAchievementStats()
        {
            AchievementStats = new AchievementStats(String.Empty, String.Empty);
        }
    }

    public class AchievementStats
    {
        public string ChallengesThatWillComplete { get; }
        public string PreWorkoutUserStats { get; }

        public AchievementStats(string challengesThatWillComplete, 
            string userStats)
        {
            ChallengesThatWillComplete = challengesThatWillComplete;
            PreWorkoutUserStats = userStats;
        }
    }
}
