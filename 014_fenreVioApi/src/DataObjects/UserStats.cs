/*
 * Retrieves aggregate activity stats for the authenticated user, optionally filtered by time
 * range, log types and workout flag, and caches each filtered result for an hour in the secure
 * cache. GetMyStats builds a key from the user id and the serialized query, then returns either a
 * cached copy or one fetched by FetchMyStats; ClearStatCache drops all of them.
 */
using System;
using System.Reactive.Linq;
using Akavache;
using System.Threading.Tasks;
using System.Reactive.Subjects;

namespace fenreVio.Api.DataObjects
{
    public class UserStats : WebDataObject
    {
        public class Query
        {
            public DateTime? Before { get; set; }
            public DateTime? After { get; set; }
            public string[] ActivityLogTypes { get; set; }
            public bool? WorkoutBased { get; set; }
        }

        public string UserId { get; set; }
        public float Calories { get; set; }
        public float Meters { get; set; }
        public float ElevationGain { get; set; }
        public int Duration { get; set; }
        public int ActivityLogCount { get; set; }
        public int ActiveTime { get; set; }
        public float ActiveBurn { get; set; }
        public float RestingBurn { get; set; }
        public float AverageHeartRate { get; set; }
        public float MaxHearRate { get; set; }

        /// <summary>
        /// Computed on every read, so each stored entry expires one hour after it is written, not
        /// one hour after the class loads.
        /// </summary>
        static DateTimeOffset UserStatCacheExpirationTime
        {
            get { return DateTimeOffset.Now.AddHours(1); }
        }
        /// <summary>
        /// A null query adds nothing, giving "u1-user-stats", while any Query, even an empty one,
        /// appends its JSON, so those two cases use different entries.
        /// </summary>
        protected static string UserStatCacheKey(IFenrevioApiService api, UserStats.Query query = null)
        {
            // The key holds the query, so differently filtered stats are cached apart.
            return string.Format("{0}-user-stats{1}", api.CurrentlyAuthenticatedUserId, query == null ? "" : Newtonsoft.Json.JsonConvert.SerializeObject(query));
        }

        public async static Task<UserStats> GetMyStats(IFenrevioApiService api, UserStats.Query query = null, bool force = false)
        {
            var cacheKey = UserStats.UserStatCacheKey(api, query);
            if (force)
                await api.SecureCache.InvalidateObject<UserStats>(cacheKey);

            return await api.SecureCache.GetOrFetchObject(cacheKey,
                async () => await FetchMyStats(api, query),
                UserStats.UserStatCacheExpirationTime
            );
        }

        /// <summary>
        /// Removes every cached stats object, so it clears each filtered entry GetMyStats stores.
        /// </summary>
        public async static Task ClearStatCache(IFenrevioApiService api)
        {
            // This covers entries stored under any user id, not just the current user's.
            await api.SecureCache.InvalidateAllObjects<UserStats>();
        }

        protected async static Task<UserStats> FetchMyStats(IFenrevioApiService api, UserStats.Query query = null)
        {
            // A null or empty array sends no filter; ["run","walk"] is sent as "run,walk".
            var logTypes = query?.ActivityLogTypes?.Length > 0 ? string.Join(",", query.ActivityLogTypes) : null;
            // Unset bounds stay null and are passed to the service as null.
            var beforeTime = query?.Before == null ? default(long?) : WebDataObject.DateTimeToUnix(query.Before.Value);
            var afterTime = query?.After == null ? default(long?) : WebDataObject.DateTimeToUnix(query.After.Value);

            return await WebDataObject.DefaultPolicy.ExecuteAsync<UserStats>(
                async () => await api.Service.GetUserStats(
                    beforeTime,
                    afterTime,
                    logTypes,
                    query?.WorkoutBased
                )
            );
        }
    }
}
