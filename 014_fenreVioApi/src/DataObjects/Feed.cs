/*
 * Describes feed items and loads lists of them for one of three feed groups. Get looks in the
 * API's SecureCache under a key built from the user, group, id and query, and also always asks
 * FetchFeeds for a fresh list. The first list to arrive is returned as an ObservableCollection,
 * and any later list is merged into that same collection by Id. FetchFeeds turns the optional
 * Query into Unix-time bounds and a type filter, then picks the endpoint by group.
 */
using Akavache;
using Newtonsoft.Json;
using Refit;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using fenreVio.Api.Util;
using fenreVio.Extensions;
using fenreVio.Collections;

namespace fenreVio.Api.DataObjects
{
    public class Feed : WebDataObject
    {
        /// <summary>
        /// The EnumMember values are the wire names, and Get puts the group's value into the cache
        /// key.
        /// </summary>
        public enum FeedGroup
        {
            [EnumMember(Value = "community")] Community,
            [EnumMember(Value = "profile")] Profile,
            [EnumMember(Value = "user-news-profile")] UserNewsProfile
        }

        public enum FeedType
        {
            [EnumMember(Value = "sleep")] Sleep,
            [EnumMember(Value = "caloriesConsumed")] CaloriesConsumed,
            [EnumMember(Value = "post")] Post,
            [EnumMember(Value = "activity")] Activity,
            [EnumMember(Value = "weight")] Weight,
            [EnumMember(Value = "active")] Active,
            [EnumMember(Value = "water")] Water
        }

        /// <summary>
        /// Optional bounds and filter for a request; Get serializes the whole object into the cache
        /// key, so queries that differ in any property use separate cache entries.
        /// </summary>
        public class Query
        {
            [JsonConverter(typeof(UnixTimeConverter))]
            public DateTime Before { get; set; }

            [JsonConverter( typeof(UnixTimeConverter))]
            public DateTime After { get; set; }

            public FeedType[] Filter { get; set; }

            public bool? ExludeWearableData { get; set; } 
        }

        public string Id { get; set; }
        public string User { get; set; }
        public string RelatedModel { get; set; }
        public string RelatedId { get; set; }
        public FeedType Type { get; set; }

        [JsonConverter( typeof(UnixTimeConverter) )]
        public DateTime Time { get; set; }

        /// <summary>
        /// Gets the user's feed.
        /// </summary>
        /// <returns>A collection of news feed items.</returns>
        public static async Task<ObservableCollection<Feed>> Get( IFenrevioApiService api, FeedGroup type, Query query = null, string id = null, bool force = false )
        {
            // The cache key is the user id plus the group's wire name, the id and the query, so
            // calls with a different id or query for the same group keep separate cached lists.
            var key = api.CurrentlyAuthenticatedUserId + type.GetAttribute<EnumMemberAttribute>().Value + id + JsonConvert.SerializeObject( query );

            // Dropping the cached list first leaves GetAndFetchLatest nothing stale to emit, so
            // the result comes from the network.
            if( force )
                await api.SecureCache.InvalidateObject<List<Feed>>(key);

            var tcs = new TaskCompletionSource<ObservableCollection<Feed>>();
            ObservableCollection<Feed> result = null;

            // GetAndFetchLatest can emit twice, first the cached list if one exists and then the
            // fetched one; x => true makes it fetch every time, and the fetched list is stored for
            // one day.
            api.SecureCache.GetAndFetchLatest(
                key,
                async () => await FetchFeeds(api,type, id, query),
                x => true,
                DateTimeOffset.Now.AddDays(1.0) ).Subscribe( x => {
                // Merge the lists if neccessary
                if( result == null )
                {
                    // The first emission, cached or fetched, completes the task, so a cached list
                    // is returned without waiting for the network.
                    result = new ObservableCollection<Feed>( x );
                    tcs.SetResult( result );
                }
                else
                {
                    // A later emission is merged, keyed on Id, into the collection already handed
                    // to the caller, so that collection updates in place.
                    result.Merge( x, k => k.Id );
                }
            }, ex => {
                // An error fails the task only if nothing has been returned yet; an error from the
                // refresh after a cached list was delivered is dropped.
                if( result == null )
                    tcs.TrySetException( ex );
            });

            return await tcs.Task;
        }

        /// <summary>
        /// Fetches the feed and returns a list of Feed objects.
        /// </summary>
        /// <param name="api">Api.</param>
        /// <param name="type">Type.</param>
        /// <param name="id">Identifier.</param>
        /// <param name="query">Query.</param>
        public static async Task<List<Feed>> FetchFeeds( IFenrevioApiService api, FeedGroup type, string id, Query query )
        {
            // DateTime is never null, so a bound left at its default value is not sent.
            var before = query != null && query.Before != default(DateTime) ? DateTimeToUnix( query.Before ) : null;
            var after = query != null && query.After != default(DateTime) ? DateTimeToUnix( query.After ) : null;
            // Types are joined by wire name, e.g. Sleep and Water become "sleep,water"; a null
            // Filter sends no filter, while an empty array sends an empty string.
            var filter = query?.Filter == null ? null : string.Join( ",", query.Filter.Select( f => f.GetAttribute<EnumMemberAttribute>().Value ) );

            // Profile and Community ignore id; any other group, here only UserNewsProfile, passes
            // id to the news profile endpoint.
            switch( type )
            {
                case FeedGroup.Profile:
                    return await DefaultPolicy.ExecuteAsync(async () => await api.Service.GetProfileFeed(before, after, filter, query?.ExludeWearableData ) );
                case FeedGroup.Community:
                    return await DefaultPolicy.ExecuteAsync(async () => await api.Service.GetCommunityFeed(before, after, filter, query?.ExludeWearableData ) );
                default:
                    return await DefaultPolicy.ExecuteAsync(async () => await api.Service.GetNewsProfileFeed(id, before, after, filter, query?.ExludeWearableData ) );
            }
        }


    }
}
