using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Akavache;
using fenreVio.Api.Util;
using fenreVio.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Polly;
using System.Reactive.Subjects;
using System.Reactive;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;

namespace fenreVio.Api.DataObjects
{
    public class Challenge : WebDataObject
    {
        public const string DateFormat = "yyyy-MM-dd";
        public string Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// Serialized as the EnumMember strings, e.g. Cycle is sent as "cycle", not 1.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum ChallengeCategory
        {
            [EnumMember(Value = "run")] Run = 0,
            [EnumMember(Value = "cycle")] Cycle = 1,
            [EnumMember(Value = "cardio")] Cardio = 2
        }

        /// <summary> Type of the challenge (run, cycle, cardio) </summary>
        public ChallengeCategory Type { get; set; }
        public string CreatorId { get; set; }
        public string WorkoutId { get; set; }

        public List<ChallengeUser> Users { get; set; }

        /// <summary>
        /// Dates travel as day-only values; DateFormat gives the pattern yyyy-MM-dd.
        /// </summary>
        [JsonConverter(typeof(YearMonthDayConverter))]
        public DateTime Start { get; set; }

        [JsonConverter(typeof(YearMonthDayConverter))]
        public DateTime End { get; set; }
        
        public static async Task<Challenge> Get(IFenrevioApiService api, string id)
        {
            var result = await DefaultPolicy.ExecuteAsync(async () =>
            {
                return await api.Service.GetChallenge(id);
            });
            return result;
        }

        /// <summary>
        /// Retrieves a list of challenges that belong to the authenticated user.
        /// 
        /// Uses the akavache cache as a temporary cache.
        ///  - returns the cached result first if one exists, then merges in the latest fetched result
        ///  - this method may momentarily return outdated results.
        /// </summary>
        /// <param name="query">parameters to fetch challenges from the api</param>
        public static async Task<ObservableCollection<Challenge>> MyChallenges(IFenrevioApiService api, Query query = null, bool force = false)
        {
            // The cache key is per user, so one user's cached challenges are never served to
            // another on the same device.
            var cacheKey = $"{api.CurrentlyAuthenticatedUserId}-challenges";

            // The query is not part of the key, so results cached for one query are returned first
            // for any other query until the fetch replaces them.
            if(force) await api.Cache.InvalidateObject<List<Challenge>>(cacheKey);

            // The cache may emit twice, cached then fresh, but the caller is handed only the first
            // emission; later ones are merged into that same collection.
            var fetchTCS = new TaskCompletionSource<ObservableCollection<Challenge>>();
            ObservableCollection<Challenge> result = null;
            api.Cache
                .GetAndFetchLatest(cacheKey,
                    () => FetchChallenges(api, query),
                    x => true,
                absoluteExpiration: DateTimeOffset.Now.AddDays(14))
                .Subscribe(x =>
                {
                    // The first emission becomes the returned collection; if the fetch fails
                    // before anything is emitted, for example with no cached value, the awaited
                    // task fails with that error.
                    if (result == null)
                    {
                        result = new ObservableCollection<Challenge>(x);
                        fetchTCS.SetResult(result);
                    }
                    else
                    {
                        // Later emissions are merged by Id into the collection already returned,
                        // so bound views update without the caller fetching again.
                        MergeLists.Merge(result, x, k => k.Id);
                    }
                },
                ex =>
                {
                    if (result == null) fetchTCS.TrySetException(ex);
                });
            return await fetchTCS.Task;
        }

        public class Query 
        {
            /// <summary> return only challenges with given ids </summary>
            public List<string> Ids { get; set; } 
            public bool? Created { get; set; }
            /// <summary> returns only public challenges </summary>
            public bool? Public { get; set; }
            public string WorkoutId { get; set; }
            /// <summary> filters by the type of the challenge </summary>
            public ChallengeCategory? Type { get; set; }
        }

        public static async Task<List<Challenge>> FetchChallenges(IFenrevioApiService api, Query query)
        {
            // Null query or null Ids sends no id filter; the other null properties also leave
            // their filters out.
            var ids = query?.Ids == null ? null : string.Join(",", query.Ids);

            var result = await DefaultPolicy.ExecuteAsync(async () =>
            {
                return await api.Service.GetChallenges(ids, query?.Created, query?.Public, query?.WorkoutId, query?.Type);
            });
            return result;
        }

        /// <summary>
        /// Posts this challenge and returns the service's copy, which is a separate object from
        /// this one.
        /// </summary>
        public async Task<Challenge> Create(IFenrevioApiService api)
        {
            var result = await DefaultPolicy.ExecuteAsync(async () =>
            {
                return await api.Service.CreateChallenge(this);
            });
            return result;
        }
    }
}
