/*
 * Fetches a user-standings leaderboard for a time window and category, and caches it per user and
 * per query in the secure cache. Get can drop the cached entry first, then lets the cache emit any
 * stored copy while FetchStandings calls the service; the first value to arrive completes the
 * returned task. The nested enums carry the wire strings used both for JSON and for request
 * parameters.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Runtime.Serialization;
using fenreVio.Api.Util;
using fenreVio.Extensions;
using Newtonsoft.Json.Converters;
using System.Reactive.Linq;
using Akavache;
using fenreVio.Api.DataObjects;
using System.Reactive.Subjects;

namespace fenreVio.Api.DataObjects
{
    public class UserStandings : WebDataObject
    {
        public class Standing
        {
            public string UserId { get; set; }
            public int Rank { get; set; }
            public long LastUpdated { get; set; }
            public string Name { get; set; }
        }

        /// <summary>
        /// StringEnumConverter reads and writes the EnumMember strings, so Daily appears as
        /// "daily"; the property is nullable, so an absent window stays null.
        /// </summary>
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

        public enum Categories
        {
            [EnumMember(Value = "steps")]
            Steps,
            [EnumMember(Value = "meters")]
            Meters,
            [EnumMember(Value = "calories_consumed")]
            CaloriesConsumed,
            [EnumMember(Value = "calories_burned")]
            CaloriesBurned,
        }

        public enum WindowType
        {
            [EnumMember(Value = "alltime")]
            AllTime,
            [EnumMember(Value = "daily")]
            Daily,
        }

        /// <summary>
        /// Both properties are non-nullable, so a new Query with nothing set asks for AllTime and
        /// Steps, the zero members.
        /// </summary>
        public class Query
        {
            public WindowType Window { get; set; }
            public Categories Category { get; set; }
        }

        /// <summary>
        /// For user "u1" with a Daily/Steps query the key is "u1-my-standings-Daily-Steps"; with no
        /// query both parts are empty, giving "u1-my-standings--".
        /// </summary>
        public async static Task<UserStandings> Get(IFenrevioApiService api, Query query = null, bool force = false)
        {
            // The key holds the user id, window and category, so each query has its own cached entry.
            var cacheKey = string.Format("{0}-my-standings-{1}-{2}", api.CurrentlyAuthenticatedUserId, query?.Window, query?.Category);
            if (force)
                await api.SecureCache.InvalidateObject<UserStandings>(cacheKey);

            UserStandings result = null;
            // The predicate always returns true, so the service is called even when a cached copy
            // exists; that copy, if any, is emitted first, and the fetched value replaces it for
            // seven days.
            var observable = api.SecureCache.GetAndFetchLatest(
                cacheKey,
                async () => await FetchStandings(api, query),
                (x) => true,
                DateTime.Now.AddDays(7));

            var tcs = new TaskCompletionSource<UserStandings>();

            observable.Subscribe((x) =>
            {
                // Only the first emission completes the task, so callers get a cached copy without
                // waiting for the network.
                if (result == null)
                {
                    result = x;
                    tcs.SetResult(result);
                }
                else
                {
                    result = x;
                }
            }, (ex) =>
            {
                if (result == null)
                    tcs.TrySetException(ex);
            });

            // If the sequence errors before anything is emitted, the error is passed to the caller.
            return await tcs.Task;
        }

        public async static Task<UserStandings> FetchStandings(IFenrevioApiService api, Query query = null)
        {
            // With a null query both arguments short-circuit to null; otherwise each enum's
            // EnumMember Value is sent instead of the member name.
            return await WebDataObject.DefaultPolicy.ExecuteAsync<UserStandings>(
                async () => await api.Service.GetUserStandings(
                                        query?.Window.GetAttribute<EnumMemberAttribute>().Value,
                                        query?.Category.GetAttribute<EnumMemberAttribute>().Value
                                   )
            );
        }
    }
}
