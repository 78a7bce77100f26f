/*
 * Loads the list of activity log types from the secure cache, fetching it through DefaultPolicy on
 * a miss or when forced. The cache key starts with the current user's id, so each signed-in user
 * has a separate 90-day cached list.
 */
using Akavache;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Polly;

namespace fenreVio.Api.DataObjects
{
    public class ActivityLogType : WebDataObject
    {
        public string Type { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// The JSON name is fixed as "calorieRate" whatever the serializer naming settings are.
        /// </summary>
        [JsonProperty(PropertyName = "calorieRate")]
        public double CalorieRate { get; set; }

        public static async Task<List<ActivityLogType>> GetTypes(IFenrevioApiService api, bool force = false)
        {
            // For user id "42" the key is "42-activity-log-types".
            var _key = api.CurrentlyAuthenticatedUserId + "-activity-log-types";
            if (force)
                await api.SecureCache.InvalidateObject<List<ActivityLogType>>(_key);

            var types =
                await
                    api.SecureCache.GetOrFetchObject(_key,
                        async () => await FetchTypes(api), DateTimeOffset.Now.AddDays(90));

            return types;
        }

        protected static async Task<List<ActivityLogType>> FetchTypes(IFenrevioApiService api) =>
            await DefaultPolicy.ExecuteAsync(async () =>
            {
                return await api.Service.GetActivityLogTypes();
            });  

    }
}
