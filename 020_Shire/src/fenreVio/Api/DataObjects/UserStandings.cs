/*
 * Loads the current user's leaderboard standings for a time window and metric category, serving a
 * cached copy first and refreshing it from the service. Get wraps Akavache's GetAndFetchLatest so
 * that it returns a single awaited result. FetchStandings makes the service call under the retry
 * policy from DefaultPolicy. The EnumMember values on the two enums are the strings sent to the
 * service.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Akavache;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using fenreVio.Api;
using fenreVio.Api.Util;
using fenreVio.Extensions;
using Polly;

namespace fenreVio.Api.DataObjects
{
    public class UserStandings : WebDataObject
    {
        public enum WindowType
        {
            [EnumMember(Value = "alltime")]
            AllTime,

            [EnumMember(Value = "daily")]
            Daily
        }

        public enum Categories
        {
            [EnumMember(Value = "steps")]
            Steps,

            [EnumMember(Value = "meters")]
            Meters,

            [EnumMember(Value = "calories_consumed")]
            CaloriesConsumed,

            [EnumMember(Value = "calories_burned")]
            CaloriesBurned
        }

        public class Standing
        {
            public string UserId { get; set; }

            public int Rank { get; set; }

            public long LastUpdated { get; set; }

            public string Name { get; set; }
        }

        public class Query
        {
            public WindowType Window { get; set; }

            public Categories Category { get; set; }
        }

        [JsonConverter(typeof(StringEnumConverter))]
        public WindowType? Window { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public Categories? Category { get; set; }
        public string UserId { get; set; }

        public int UserTotal { get; set; }

        public int UserRank { get; set; }

        [JsonConverter(typeof(UnixTimeConverter))]
        public DateTime UserLastUpdated { get; set; }

        public string UserName { get; set; }

        public List<Standing> Standings { get; set; }

		/// <summary>
		/// Resolves with the first value emitted, which is the cached entry when one exists and
		/// otherwise the fresh fetch. With a null query, the key ends in "-my-standings--".
		/// </summary>
		public static async Task<UserStandings> Get(IFenrevioApiService api, Query query=null, bool force = false)
		{
			// Cache key is per user and per query, so each window and category has its own
			// cached entry.
			var key = api.CurrentlyAuthenticatedUserId+"-my-standings-"+query?.Window+"-"+query?.Category;
			UserStandings result = null;

			// Dropping the entry first means the first emission comes from the network rather than
			// the cache.
			if (force)
			{
                await api.SecureCache.InvalidateObject<UserStandings>(key);
			}

			var tcs = new TaskCompletionSource<UserStandings>();

            async Task<UserStandings> FetchLatest()
            {
                return await FetchStandings(api, query);
            }

			// The predicate x => true makes every call refetch even when a cached entry exists,
			// and the fetched value is stored with a seven-day expiry. TrySetException is used
			// because the task may already hold the cached value when the fetch fails.
			api.SecureCache.GetAndFetchLatest(key, FetchLatest, x => true, DateTime.Now.AddDays(7)).Subscribe(x => {
				if (result == null)
				{
					result = x;
					tcs.SetResult (result);
				}
				else
				{
					// A later emission (the fresh fetch after a cached hit) only updates the cache
					// and this local; the caller has already received the first value.
					result = x;
				}
			}, ex => tcs.TrySetException(ex));

			return await tcs.Task;
		}

		public static async Task<UserStandings> FetchStandings(IFenrevioApiService api, Query query=null)
		{
            var expoonential = DefaultPolicy;

            var data = await expoonential.ExecuteAsync(async () => {
                // A null query sends null for both arguments. Window Daily with Category Steps
                // sends "daily" and "steps".
                var result = await api.Service.GetUserStandings (
                    query?.Window.GetAttribute<EnumMemberAttribute>().Value,
                    query?.Category.GetAttribute<EnumMemberAttribute>().Value);

                return result;
			});
			return data;
		}
    }
}
