/*
 * Models activity-feed entries and loads them for the community, profile or user news-profile
 * group. Get builds a per-user cache key, clears that entry first when forced, then asks the cache
 * to return what it holds and also fetch fresh data through FetchFeeds. The first list to arrive
 * becomes the returned collection, and any later list is merged into that same collection by Id,
 * so callers should keep the instance they receive. FetchFeeds turns the optional Query into Unix
 * times and a comma-separated filter, then calls the endpoint for the group under the shared retry
 * policy.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Akavache;
using fenreVio.Api.Util;
using fenreVio.Collections;
using fenreVio.Extensions;
using Newtonsoft.Json;
using Polly;
using Refit;

namespace fenreVio.Api.DataObjects
{
    public class Feed : WebDataObject
    {
        /// <summary>
        /// The wire names here, not the member names, are appended to the cache key in Get, so
        /// renaming one moves cached lists to a new key.
        /// </summary>
        public enum FeedGroup
        {
            [EnumMember(Value = "community")] Community,
            [EnumMember(Value = "profile")] Profile,
            [EnumMember(Value = "user-news-profile")] UserNewsProfile
        }

        /// <summary>
        /// These wire names are what FetchFeeds sends in the filter parameter.
        /// </summary>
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

        public class Query
        {
            [JsonConverter(typeof(UnixTimeConverter))]
            public DateTime Before { get; set; }
            [JsonConverter(typeof(UnixTimeConverter))]
            public DateTime After { get; set; }
            public FeedType[] Filter { get; set; }
            public bool? ExludeWearableData { get; set; }
        }

        public string Id { get; set; }
        public string User { get; set; }
        public string RelatedModel { get; set; }
        public string RelatedId { get; set; }
        public FeedType Type { get; set; }
        [JsonConverter(typeof(UnixTimeConverter))]
        public DateTime Time { get; set; }

        public static async Task<ObservableCollection<Feed>> Get(IFenrevioApiService api, FeedGroup type, Query query = null, string id = null, bool force = false)
        {
            // The key joins the user id with the group's wire name and the id argument, so each
            // user keeps one cached list per group and requested id.
            var cacheKey = api.CurrentlyAuthenticatedUserId + type.GetAttribute<EnumMemberAttribute>().Value + id;

            if (force)
            {
                await api.SecureCache.InvalidateObject<List<Feed>>(cacheKey);
            }
                        
            // The cache observable can emit more than once, so this source completes the awaited
            // task on the first emission only, whether that emission carries cached or freshly
            // fetched data.
            var tcs = new TaskCompletionSource<ObservableCollection<Feed>>();

            async Task<List<Feed>> fetch() => await FetchFeeds(api, type, id, query);
            ObservableCollection<Feed> result = null;
            void apply(List<Feed> x) 
            {
                
                // result doubles as the first-emission flag, because SetResult may run only once
                // on a task source and throws on a second call.
                if (result == null)
                {
                    result = new ObservableCollection<Feed>(x);
                    tcs.SetResult(result);
                }
                else
                {
                    result.Merge(x, k => k.Id);
                }
            };

            // The predicate treats every cached entry as stale, so a fetch always follows, and its
            // result is stored for one day. TrySetException leaves an already completed task
            // unchanged, so an error after the first emission does not reach the caller.
            api.SecureCache.GetAndFetchLatest(
                cacheKey,
                fetch,
                x => true,
                DateTimeOffset.Now.AddDays(1)).Subscribe(apply, ex => tcs.TrySetException(ex));
            
            return await tcs.Task;
        }

        public static async Task<List<Feed>> FetchFeeds(IFenrevioApiService api, FeedGroup type, string id, Query query)
        {
            var _before = default(long?);
            var _after = default(long?);
            var _filter = default(string);

            // Before and After are non-nullable DateTime, so a bound is only sent when query is
            // given and that date has been set to something other than its default.
            if (query != null && query.Before != default(DateTime))
                _before = DateTimeToUnix((DateTime)query?.Before);

            if (query != null && query.After != default(DateTime))
                _after = DateTimeToUnix((DateTime)query?.After);

            // For a filter of Sleep and Water this yields "sleep,water".
            if (query?.Filter != null)
                _filter = string.Join(",", query.Filter.Select(f => f.GetAttribute<EnumMemberAttribute>().Value));

            switch (type)
            {
                case FeedGroup.Community:
                    return await DefaultPolicy.ExecuteAsync(async () => await api.Service.GetCommunityFeed(_before, _after, _filter, query?.ExludeWearableData));
                case FeedGroup.Profile:
                    return await DefaultPolicy.ExecuteAsync(async () => await api.Service.GetProfileFeed(_before, _after, _filter, query?.ExludeWearableData));
                // Only this branch passes id, so for Community and Profile the id argument affects
                // the cache key alone.
                default: //UserNewsProfile
                    return await DefaultPolicy.ExecuteAsync(async () => await api.Service.GetNewsProfileFeed(id, _before, _after, _filter, query?.ExludeWearableData));
            }
        }
    }
}
